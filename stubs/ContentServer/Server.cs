// Stand-in for the game's content server (CDN): plain HTTP on loopback, serving the blank placeholder bundles and images of its content folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace ContentServer
{
    /// <summary>
    /// Answers GET requests from the content folder. The bundles of a set are in &lt;root&gt;/&lt;set&gt;/ (sets: tiers, tiers_ai,
    /// tiers_img) and asked as /&lt;platform&gt;_&lt;set&gt;/&lt;bundle&gt;, the same for every platform; /&lt;platform&gt;_&lt;set&gt;/&lt;platform&gt;_&lt;set&gt;
    /// is the set's manifest, made from the folder: one "bundle hash" a line. Other paths are files of the folder.
    /// Anything not there answers 404.
    /// </summary>
    public class Server
    {
        readonly List<TcpListener> listeners = new List<TcpListener>();
        volatile bool running;

        public Server(string root)
        {
            Root = Path.GetFullPath(root);
        }

        /// <summary>The content folder copied beside the program.</summary>
        public static string DefaultRoot
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Content"); }
        }

        public string Root { get; private set; }
        public int Port { get; private set; }

        /// <summary>Listens on 127.0.0.1 (and ::1 where it can); answers the bound port (a free one when 0 is given).</summary>
        public int Start(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            listeners.Add(listener);
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            try
            {
                TcpListener listener6 = new TcpListener(IPAddress.IPv6Loopback, Port);
                listener6.Start();
                listeners.Add(listener6);
            }
            catch (SocketException)
            {
            }

            running = true;
            foreach (TcpListener l in listeners)
            {
                TcpListener accepting = l;
                Task.Run(() => Accept(accepting));
            }
            return Port;
        }

        public void Stop()
        {
            running = false;
            foreach (TcpListener listener in listeners)
            {
                listener.Stop();
            }
            listeners.Clear();
        }

        async Task Accept(TcpListener listener)
        {
            while (running)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Answer(client));
            }
        }

        void Answer(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    string requestLine = ReadHead(stream);
                    string[] parts = requestLine.Split(' ');
                    byte[] body = parts.Length >= 2 && parts[0] == "GET" ? Find(Uri.UnescapeDataString(parts[1].Split('?')[0])) : null;
                    string status = body != null ? "200 OK" : "404 Not Found";
                    if (body == null)
                    {
                        body = Encoding.UTF8.GetBytes("not found\n");
                    }
                    string head = "HTTP/1.1 " + status + "\r\nContent-Type: application/octet-stream\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    stream.Write(body, 0, body.Length);
                }
                catch (IOException)
                {
                }
            }
        }

        // The request line; the headers up to the empty line are read and left.
        static string ReadHead(Stream stream)
        {
            StringBuilder text = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                text.Append((char)b);
                if (text.Length >= 4 && text.ToString(text.Length - 4, 4) == "\r\n\r\n")
                {
                    break;
                }
            }
            string head = text.ToString();
            int end = head.IndexOf("\r\n", StringComparison.Ordinal);
            return end >= 0 ? head.Substring(0, end) : head;
        }

        /// <summary>What a path answers; null for 404.</summary>
        public byte[] Find(string path)
        {
            string[] segments = path.Trim('/').Split('/');
            if (segments.Any(s => s.Length == 0 || s == "." || s == ".."))
            {
                return null;
            }

            int platformEnd = segments[0].IndexOf('_');
            if (platformEnd > 0 && Directory.Exists(Path.Combine(Root, segments[0].Substring(platformEnd + 1))))
            {
                string set = Path.Combine(Root, segments[0].Substring(platformEnd + 1));
                if (segments.Length == 2 && segments[1] == segments[0])
                {
                    return Manifest(set);
                }
                return Read(Path.Combine(set, Path.Combine(segments.Skip(1).ToArray())));
            }
            return Read(Path.Combine(Root, Path.Combine(segments)));
        }

        static byte[] Read(string file)
        {
            return File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        static byte[] Manifest(string set)
        {
            StringBuilder manifest = new StringBuilder();
            foreach (string file in Directory.GetFiles(set, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                string name = Path.GetRelativePath(set, file).Replace(Path.DirectorySeparatorChar, '/');
                manifest.Append(name).Append(' ').Append(Convert.ToHexString(SHA1.HashData(File.ReadAllBytes(file))).ToLowerInvariant()).Append('\n');
            }
            return Encoding.UTF8.GetBytes(manifest.ToString());
        }
    }
}
