// Stand-in for Wistia's upload server (upload.wistia.com), written from what the gallery module sends and reads;
// not Wistia's code. It takes a multipart post with api_password and file, refuses one without a key, stores the file,
// and answers the media's JSON (type, id, hashed_id, name, thumbnail.url) with ids made from the file's bytes;
// it serves the thumbnail it names, and answers CORS so a page of another origin can post to it.
namespace WistiaStandIn
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;

    public class Server : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string storage;
        private readonly string address;

        public Server(int port, string storage)
        {
            address = "http://127.0.0.1:" + port + "/";
            this.storage = storage;
            listener.Prefixes.Add(address);
        }

        public void Start()
        {
            Directory.CreateDirectory(storage);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        HttpListenerContext context = listener.GetContext();
                        ThreadPool.QueueUserWorkItem(_ => Serve(context));
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
            }) { IsBackground = true }.Start();
        }

        private void Serve(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            response.AddHeader("Access-Control-Allow-Origin", context.Request.Headers["Origin"] ?? "*");
            response.AddHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS");
            response.AddHeader("Access-Control-Allow-Headers", context.Request.Headers["Access-Control-Request-Headers"] ?? "*");
            string path = context.Request.Url.AbsolutePath;
            try
            {
                if (context.Request.HttpMethod == "OPTIONS")
                {
                    Answer(response, 200, "text/plain", new byte[0]);
                }
                else if (context.Request.HttpMethod == "GET" && path.StartsWith("/thumbnails/") && File.Exists(Path.Combine(storage, Path.GetFileName(path))))
                {
                    Answer(response, 200, "image/jpeg", File.ReadAllBytes(Path.Combine(storage, Path.GetFileName(path))));
                }
                else if (context.Request.HttpMethod == "POST")
                {
                    Upload(context);
                }
                else
                {
                    Answer(response, 404, "application/json", Encoding.UTF8.GetBytes("{\"error\":\"Not found.\"}"));
                }
            }
            catch (Exception ex)
            {
                Answer(response, 400, "application/json", Encoding.UTF8.GetBytes("{\"error\":\"" + ex.Message.Replace("\"", "'") + "\"}"));
            }
        }

        private void Upload(HttpListenerContext context)
        {
            var body = new MemoryStream();
            context.Request.InputStream.CopyTo(body);
            Dictionary<string, Part> parts = Parts(context.Request.ContentType, body.ToArray());
            Part key, file;
            if (!parts.TryGetValue("api_password", out key) || key.Content.Length == 0)
            {
                Answer(context.Response, 401, "application/json", Encoding.UTF8.GetBytes("{\"error\":\"Missing api_password.\"}"));
                return;
            }
            if (!parts.TryGetValue("file", out file) || file.FileName == null)
            {
                Answer(context.Response, 400, "application/json", Encoding.UTF8.GetBytes("{\"error\":\"Missing file.\"}"));
                return;
            }
            byte[] hash;
            using (var sha = SHA1.Create())
            {
                hash = sha.ComputeHash(Encoding.UTF8.GetBytes(file.FileName).Concat(file.Content).ToArray());
            }
            long id = BitConverter.ToUInt32(hash, 0) % 100000000;
            string hashedId = string.Concat(hash.Skip(4).Take(5).Select(b => b.ToString("x2")));
            string name = Path.GetFileName(file.FileName);
            File.WriteAllBytes(Path.Combine(storage, hashedId + "-" + name), file.Content);
            using (var thumbnail = new Bitmap(200, 120))
            {
                using (Graphics g = Graphics.FromImage(thumbnail))
                {
                    g.Clear(Color.FromArgb(hash[10], hash[11], hash[12]));
                }
                thumbnail.Save(Path.Combine(storage, hashedId + ".jpg"), ImageFormat.Jpeg);
            }
            string json = "{\"type\":\"upload\",\"id\":" + id + ",\"hashed_id\":\"" + hashedId + "\",\"name\":\"" + name.Replace("\"", "'") +
                "\",\"created\":\"" + DateTime.UtcNow.ToString("s") + "Z\",\"thumbnail\":{\"url\":\"" + address + "thumbnails/" + hashedId + ".jpg\",\"width\":200,\"height\":120}}";
            Answer(context.Response, 200, "application/json", Encoding.UTF8.GetBytes(json));
        }

        private class Part
        {
            public string FileName;
            public byte[] Content;
        }

        /// <summary>The named parts of a multipart/form-data body.</summary>
        private static Dictionary<string, Part> Parts(string contentType, byte[] body)
        {
            var parts = new Dictionary<string, Part>();
            string boundary = Regex.Match(contentType ?? "", "boundary=\"?([^\";]+)").Groups[1].Value;
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            int start = IndexOf(body, delimiter, 0);
            while (start >= 0 && boundary.Length > 0)
            {
                int headersStart = start + delimiter.Length + 2;
                int next = IndexOf(body, delimiter, headersStart);
                int headersEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), headersStart);
                if (next < 0 || headersEnd < 0 || headersEnd > next)
                {
                    break;
                }
                string headers = Encoding.UTF8.GetString(body, headersStart, headersEnd - headersStart);
                int contentStart = headersEnd + 4;
                var content = new byte[Math.Max(0, next - 2 - contentStart)];
                Array.Copy(body, contentStart, content, 0, content.Length);
                Match name = Regex.Match(headers, "name=\"([^\"]*)\"");
                Match fileName = Regex.Match(headers, "filename=\"([^\"]*)\"");
                parts[name.Groups[1].Value] = new Part { FileName = fileName.Success ? fileName.Groups[1].Value : null, Content = content };
                start = next;
            }
            return parts;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                {
                    j++;
                }
                if (j == pattern.Length)
                {
                    return i;
                }
            }
            return -1;
        }

        private static void Answer(HttpListenerResponse response, int status, string contentType, byte[] body)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        public void Dispose()
        {
            listener.Stop();
        }

        /// <summary>WistiaStandIn.exe PORT STORAGE_FOLDER</summary>
        public static void Main(string[] args)
        {
            using (var server = new Server(int.Parse(args[0]), args[1]))
            {
                server.Start();
                Console.WriteLine("Wistia stand-in on http://127.0.0.1:" + args[0] + "/, files in " + Path.GetFullPath(args[1]));
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
