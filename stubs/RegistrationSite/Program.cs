// STAND-IN: not the maker's registration site (a server that can't be had here), but a small HTTP listener
// on 127.0.0.1 for the registration check of Lorrenia.BizComponents.Dialogs. It refuses every check:
//   GET /registration/check?email=<address>&product=<program name>
//   -> 403, text/plain UTF-8: a message naming that address and program.
// Any other path gets 404. Start: RegistrationSite.exe <port>  (App.config's WebsiteBaseAddress points here).
using System;
using System.Net;
using System.Text;

namespace RegistrationSite
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Console.WriteLine($"registration site stand-in listening on http://127.0.0.1:{port}/");

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                HttpListenerRequest request = context.Request;
                string message;
                if (request.Url.AbsolutePath == "/registration/check")
                {
                    context.Response.StatusCode = 403;
                    message = $"电子邮箱 {request.QueryString["email"]} 尚未注册 {request.QueryString["product"]}，请先购买注册。";
                }
                else
                {
                    context.Response.StatusCode = 404;
                    message = "404 Not Found";
                }

                byte[] body = Encoding.UTF8.GetBytes(message);
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
