/*
 * Drives the running site over HTTP for the tests. One HttpClient shares a cookie container, so
 * once SignedIn has posted the login form, every later Get or Post on the same Site carries that
 * session. Requests run synchronously, and any answer other than 200 becomes an exception, so a
 * test fails at the call that went wrong.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace Manage.Tests
{
    /// <summary>
    /// A browser on the running site (.ci/start: nginx on 127.0.0.1:8080): keeps the cookies, posts forms.
    /// </summary>
    public class Site : IDisposable
    {
        public const string SystemPassword = "123456";
        /// <summary>
        /// MANAGE_WEB_PORT overrides the port; without it, 8080 is used.
        /// </summary>
        public static readonly Uri Address = new Uri("http://127.0.0.1:" + (Environment.GetEnvironmentVariable("MANAGE_WEB_PORT") ?? "8080") + "/");
        public readonly CookieContainer Cookies = new CookieContainer();
        private readonly HttpClient client;

        public Site()
        {
            // Redirects are not followed, so a redirect reaches Body as a non-200 answer and
            // throws with its Location.
            client = new HttpClient(new HttpClientHandler { CookieContainer = Cookies, AllowAutoRedirect = false })
            {
                BaseAddress = Address,
                Timeout = TimeSpan.FromMinutes(3)
            };
        }

        public static Site SignedIn(string account = "System", string password = SystemPassword)
        {
            var site = new Site();
            var answer = site.Post("Account/Login", "Username", account, "Password", password);
            // The login must answer 200 with a body naming /home/Index; anything else stops here
            // with the body in the message.
            if (!answer.Contains("/home/Index")) throw new InvalidOperationException("sign-in failed: " + answer);
            return site;
        }

        public HttpResponseMessage Send(HttpMethod method, string path, params string[] form)
        {
            var request = new HttpRequestMessage(method, path);
            if (method == HttpMethod.Post)
            {
                var fields = new List<KeyValuePair<string, string>>();
                // The form is read as name, value pairs, and a last name without a value is
                // dropped: five strings give two fields.
                for (int i = 0; i + 1 < form.Length; i += 2) fields.Add(new KeyValuePair<string, string>(form[i], form[i + 1]));
                request.Content = new FormUrlEncodedContent(fields);
            }
            // Result blocks until the answer arrives, up to the three-minute timeout.
            return client.SendAsync(request).Result;
        }

        public string Get(string path)
        {
            return Body(Send(HttpMethod.Get, path));
        }

        public string Post(string path, params string[] form)
        {
            return Body(Send(HttpMethod.Post, path, form));
        }

        private static string Body(HttpResponseMessage response)
        {
            var body = response.Content.ReadAsStringAsync().Result;
            if (response.StatusCode != HttpStatusCode.OK)
                throw new HttpRequestException((int)response.StatusCode + " " + response.Headers.Location + " " + body);
            return body;
        }

        public void Dispose()
        {
            client.Dispose();
        }
    }
}
