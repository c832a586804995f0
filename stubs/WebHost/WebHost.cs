// Stand-in for IIS, the web server that runs DNN: serves a site root on 127.0.0.1 with ASP.NET hosted in-process
// (ApplicationHost + HttpListener + a worker request that passes method, headers and body). Not IIS's code.
namespace WebHost
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Web;
    using System.Web.Hosting;

    /// <summary>A request as it crossed the wire, and the response to it.</summary>
    [Serializable]
    public class Exchange
    {
        public string Method;
        public string RawUrl;
        public string[][] Headers;
        public byte[] Body;
        public string RemoteAddress;
        public int LocalPort;

        public int Status = 200;
        public string StatusText = "OK";
        public List<string[]> ResponseHeaders = new List<string[]>();
        public byte[] ResponseBody;
    }

    /// <summary>Lives in the site's application domain and runs requests there.</summary>
    public class AspNetHost : MarshalByRefObject
    {
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public Exchange Process(Exchange exchange)
        {
            var request = new WorkerRequest(exchange);
            HttpRuntime.ProcessRequest(request);
            request.Done.WaitOne();
            return exchange;
        }
    }

    public class WorkerRequest : SimpleWorkerRequest
    {
        private readonly Exchange exchange;
        private readonly MemoryStream output = new MemoryStream();
        public readonly ManualResetEvent Done = new ManualResetEvent(false);

        public WorkerRequest(Exchange exchange)
            : base(PathOf(exchange.RawUrl), QueryOf(exchange.RawUrl), TextWriter.Null)
        {
            this.exchange = exchange;
        }

        private static string PathOf(string rawUrl)
        {
            int q = rawUrl.IndexOf('?');
            return Uri.UnescapeDataString(q < 0 ? rawUrl : rawUrl.Substring(0, q)).TrimStart('/');
        }

        private static string QueryOf(string rawUrl)
        {
            int q = rawUrl.IndexOf('?');
            return q < 0 ? "" : rawUrl.Substring(q + 1);
        }

        public override string GetUriPath() { return "/" + PathOf(exchange.RawUrl); }
        public override string GetFilePath() { return GetUriPath(); }
        public override string GetPathInfo() { return ""; }
        public override string GetFilePathTranslated() { return Path.Combine(HttpRuntime.AppDomainAppPath, PathOf(exchange.RawUrl)); }
        public override string GetHttpVerbName() { return exchange.Method; }
        public override string GetRawUrl() { return exchange.RawUrl; }
        public override string GetRemoteAddress() { return exchange.RemoteAddress; }
        public override string GetLocalAddress() { return "127.0.0.1"; }
        public override int GetLocalPort() { return exchange.LocalPort; }
        public override string GetServerName() { return "127.0.0.1"; }

        private string Header(string name)
        {
            return exchange.Headers.Where(h => string.Equals(h[0], name, StringComparison.OrdinalIgnoreCase)).Select(h => h[1]).FirstOrDefault();
        }

        public override string GetKnownRequestHeader(int index) { return Header(GetKnownRequestHeaderName(index)); }
        public override string GetUnknownRequestHeader(string name) { return Header(name); }

        public override string[][] GetUnknownRequestHeaders()
        {
            return exchange.Headers.Where(h => GetKnownRequestHeaderIndex(h[0]) < 0).ToArray();
        }

        public override byte[] GetPreloadedEntityBody() { return exchange.Body; }
        public override int GetPreloadedEntityBodyLength() { return exchange.Body.Length; }
        public override int GetTotalEntityBodyLength() { return exchange.Body.Length; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            exchange.Status = statusCode;
            exchange.StatusText = statusDescription;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            exchange.ResponseHeaders.Add(new[] { GetKnownResponseHeaderName(index), value });
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            exchange.ResponseHeaders.Add(new[] { name, value });
        }

        public override void SendResponseFromMemory(byte[] data, int length) { output.Write(data, 0, length); }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var file = File.OpenRead(filename))
            {
                SendResponseFromFile(file.SafeFileHandle.DangerousGetHandle(), offset, length);
            }
        }

        public override void SendResponseFromFile(IntPtr handle, long offset, long length)
        {
            using (var file = new FileStream(new Microsoft.Win32.SafeHandles.SafeFileHandle(handle, false), FileAccess.Read))
            {
                file.Position = offset;
                var buffer = new byte[length < 0 ? file.Length - offset : length];
                int read = 0;
                while (read < buffer.Length)
                {
                    read += file.Read(buffer, read, buffer.Length - read);
                }
                output.Write(buffer, 0, buffer.Length);
            }
        }

        public override void FlushResponse(bool finalFlush) { }

        public override void EndOfRequest()
        {
            exchange.ResponseBody = output.ToArray();
            Done.Set();
        }
    }

    /// <summary>Serves one site root on 127.0.0.1:port until stopped.</summary>
    public class Server : IDisposable
    {
        private readonly string siteRoot;
        private readonly HttpListener listener = new HttpListener();
        private AspNetHost host;

        public Server(string siteRoot, int port)
        {
            this.siteRoot = Path.GetFullPath(siteRoot);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            host = (AspNetHost)ApplicationHost.CreateApplicationHost(typeof(AspNetHost), "/", siteRoot);
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            var body = new MemoryStream();
            context.Request.InputStream.CopyTo(body);
            var exchange = new Exchange
            {
                Method = context.Request.HttpMethod,
                RawUrl = context.Request.RawUrl,
                Headers = context.Request.Headers.AllKeys.Select(k => new[] { k, context.Request.Headers[k] }).ToArray(),
                Body = body.ToArray(),
                RemoteAddress = context.Request.RemoteEndPoint.Address.ToString(),
                LocalPort = context.Request.LocalEndPoint.Port
            };
            Exchange result;
            try
            {
                result = host.Process(exchange);
            }
            catch (AppDomainUnloadedException)
            {
                // the site restarted (web.config or bin changed): start it again and run the request there
                host = (AspNetHost)ApplicationHost.CreateApplicationHost(typeof(AspNetHost), "/", siteRoot);
                result = host.Process(exchange);
            }
            var response = context.Response;
            response.StatusCode = result.Status;
            response.StatusDescription = result.StatusText;
            foreach (var header in result.ResponseHeaders)
            {
                if (string.Equals(header[0], "Content-Length", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                if (string.Equals(header[0], "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    response.ContentType = header[1];
                }
                else
                {
                    response.Headers.Add(header[0], header[1]);
                }
            }
            byte[] bytes = result.ResponseBody ?? new byte[0];
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        public void Dispose()
        {
            listener.Stop();
        }

        /// <summary>WebHost.exe SITE_ROOT PORT</summary>
        public static void Main(string[] args)
        {
            using (var server = new Server(args[0], int.Parse(args[1])))
            {
                server.Start();
                Console.WriteLine("Serving " + Path.GetFullPath(args[0]) + " on http://127.0.0.1:" + args[1] + "/");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
