// Stand-in for the game's server: its HTTPS user API's avatar address (/v1/user/avatar/<id>[/size/<n>]), a blank placeholder image for each user it holds.
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;

namespace GameServer
{
    public partial class Server
    {
        TcpListener avatarListener;

        // On the port the client's UserAvatar names (443) unless GOLF_SERVER_AVATAR_PORT says another; a taken port leaves avatars unserved
        void StartAvatars()
        {
            int port;
            if (!int.TryParse(Setting("GOLF_SERVER_AVATAR_PORT", "443"), out port))
            {
                port = 443;
            }
            try
            {
                avatarListener = new TcpListener(IPAddress.Loopback, port);
                avatarListener.Start();
            }
            catch (SocketException e)
            {
                avatarListener = null;
                Console.WriteLine("avatars not served: port " + port + " " + e.SocketErrorCode);
                return;
            }
            TcpListener listener = avatarListener;
            StartThread(() => AcceptLoop(listener, ServeAvatar));
        }

        void StopAvatars()
        {
            if (avatarListener != null)
            {
                avatarListener.Stop();
                avatarListener = null;
            }
        }

        // One GET a connection: 200 with the image for a user of the store, else 404
        void ServeAvatar(TcpClient client)
        {
            try
            {
                using (client)
                using (SslStream stream = new SslStream(client.GetStream(), false))
                {
                    stream.AuthenticateAsServer(ServerCertificate.Get());
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string[] requestLine = (reader.ReadLine() ?? string.Empty).Split(' ');
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }
                    string[] path = requestLine.Length > 1 ? requestLine[1].Split('/') : new string[0];
                    bool known = path.Length >= 5 && path[1] == "v1" && path[2] == "user" && path[3] == "avatar" && FindUser(path[4]) != null;
                    byte[] body = known ? File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "avatar.png")) : new byte[0];
                    string head = "HTTP/1.1 " + (known ? "200 OK" : "404 Not Found") + "\r\nContent-Type: image/png\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
                    stream.Write(Encoding.ASCII.GetBytes(head));
                    stream.Write(body);
                }
            }
            catch (Exception e) when (e is IOException || e is System.Security.Authentication.AuthenticationException)
            {
            }
        }
    }
}
