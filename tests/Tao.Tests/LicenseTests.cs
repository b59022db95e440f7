/*
 * Checks LicenseHelper.Verify against a short-lived HTTP listener on a free loopback port: the
 * form it posts, that only an OK answer counts as accepted, and that an unreachable server raises
 * WebException instead of returning false.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Tao.Helper;
using Xunit;

namespace Tao.Tests
{
    public class LicenseTests
    {
        /// <summary>
        /// Binding to port 0 lets the OS choose an unused port; the probe is stopped at once so the
        /// listener or the refused-connection test can use that port.
        /// </summary>
        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Answers one request with the given body and returns what was posted.</summary>
        private static (bool accepted, string posted) VerifyAgainst(string answer)
        {
            string url = string.Format("http://localhost:{0}/", FreePort());
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add(url);
                listener.Start();
                // The listener starts before Verify is called, and the handler runs on a pool
                // thread because GetContext blocks until the single request arrives.
                Task<string> server = Task.Run(() =>
                {
                    HttpListenerContext context = listener.GetContext();
                    string posted = new StreamReader(context.Request.InputStream).ReadToEnd();
                    byte[] body = Encoding.UTF8.GetBytes(answer);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                    // Method and body are joined so one string shows both that Verify used POST
                    // and which form it sent.
                    return context.Request.HttpMethod + " " + posted;
                });
                bool accepted = LicenseHelper.Verify(url, "Ann Lee", "ann@example.com", "KEY-1");
                // server.Result blocks until the handler has answered and returned what it
                // received.
                return (accepted, server.Result);
            }
        }

        [Fact]
        public void OnlyAnOkAnswerActivates()
        {
            (bool accepted, string posted) = VerifyAgainst("OK");
            Assert.True(accepted);
            // The fields are URL-encoded in name, email, key order: a space becomes "+" and "@"
            // becomes "%40".
            Assert.Equal("POST name=Ann+Lee&email=ann%40example.com&key=KEY-1", posted);
            // A second listener on a new port answers INVALID, which Verify reports as not
            // accepted.
            Assert.False(VerifyAgainst("INVALID").accepted);
        }

        [Fact]
        public void AServerThatCannotBeReachedThrows()
        {
            // Nothing listens on the freed port, so the connection is refused and the WebException
            // propagates out of Verify.
            string url = string.Format("http://localhost:{0}/", FreePort());
            Assert.Throws<WebException>(() => LicenseHelper.Verify(url, "Ann Lee", "ann@example.com", "KEY-1"));
        }
    }
}
