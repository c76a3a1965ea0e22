/*
 * Stand-in for the log service that ServiceInterceptor posts to: an HttpListener on
 * http://localhost:2022/ that takes POST /Log/Savelog, appends each record it receives to the file
 * it is given, prints it, and answers OK. Any other request gets 404.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Stubs
{
    public class LogServiceStub : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string file;

        public LogServiceStub(string file)
        {
            this.file = file;
            listener.Prefixes.Add("http://localhost:2022/");
        }

        /// <summary>
        /// Starts listening and answers requests in the background until disposed.
        /// </summary>
        public void Start()
        {
            listener.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                HttpListenerRequest request = context.Request;
                if (request.HttpMethod == "POST" && request.Url.AbsolutePath == "/Log/Savelog")
                {
                    string record;
                    using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    {
                        record = reader.ReadToEnd();
                    }
                    lock (listener)
                    {
                        File.AppendAllText(file, record + Environment.NewLine);
                    }
                    Console.WriteLine("log service saved " + record);
                    byte[] answer = Encoding.UTF8.GetBytes("OK");
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
