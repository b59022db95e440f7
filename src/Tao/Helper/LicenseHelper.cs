using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace Tao.Helper
{
    public static class LicenseHelper
    {
        /// <summary>
        /// Asks the licence server about a name, e-mail and key. True only when it answers "OK";
        /// throws when the server cannot be reached.
        /// </summary>
        public static bool Verify(string serverUrl, string name, string email, string key)
        {
            using (WebClient client = new WebClient())
            {
                byte[] answer = client.UploadValues(serverUrl, "POST", new NameValueCollection
                {
                    { "name", name },
                    { "email", email },
                    { "key", key }
                });
                return Encoding.UTF8.GetString(answer).Trim() == "OK";
            }
        }
    }
}
