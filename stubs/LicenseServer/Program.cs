// Stand-in for Tao's licence server, which can't be had here: it listens on the prefix given as
// its argument (default http://localhost:8765/, Tao's LicenseServer setting) and refuses every
// key by answering INVALID. It never accepts one.
using System;
using System.Net;
using System.Text;

string prefix = args.Length > 0 ? args[0] : "http://localhost:8765/";
using HttpListener listener = new HttpListener();
listener.Prefixes.Add(prefix);
listener.Start();
Console.WriteLine("Licence server stand-in refusing every key on " + prefix);
while (true)
{
    HttpListenerContext context = listener.GetContext();
    byte[] body = Encoding.UTF8.GetBytes("INVALID");
    context.Response.ContentLength64 = body.Length;
    context.Response.OutputStream.Write(body, 0, body.Length);
    context.Response.Close();
}
