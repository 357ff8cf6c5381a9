// Stand-in for the game's server: create_session answered with the session state of a new or returning user, or refused for an unknown token.
using System;
using System.IO;
using System.Linq;
using golf;

namespace GameServer
{
    public partial class Server
    {
        [Reply(req.type_enum.CREATE_SESSION)]
        void CreateSession(Session session, req request)
        {
            create_session data = request.create_session_data ?? new create_session();
            User user = string.IsNullOrEmpty(data.authentication_token)
                ? users.CreateGuest(data.realm.ToString())
                : IsFacebookToken(data.authentication_token) ? FacebookUser(data.authentication_token) : users.FindByToken(data.authentication_token);

            if (user == null)
            {
                Console.WriteLine("session " + session.Id + ": refused token");
                Send(session, new req { type = req.type_enum.INCORRECT_LOGIN });
                return;
            }

            session.User = user;
            Console.WriteLine("session " + session.Id + ": user " + user.Id + " (" + user.DisplayName + ")");
            Send(session, new req
            {
                type = req.type_enum.SESSION_STATE,
                session_state_data = FillSessionState(new session_state
                {
                    user_id = user.Id,
                    user_display_name = user.DisplayName,
                    authentication_token = user.Token,
                    server_props = "{\"server_id\":\"local\"}",
                    session_id = session.Id,
                    latest_configuration = ReadConfiguration()
                }, session, user)
            });
            OnUserOnline(session);
        }

        // The game's configuration data: the file GOLF_CONFIG_FILE names, else the file in the repository's src/Data
        static string ReadConfiguration()
        {
            string file = Environment.GetEnvironmentVariable("GOLF_CONFIG_FILE");
            if (string.IsNullOrEmpty(file))
            {
                file = DefaultConfigurationFile();
            }
            return file != null && File.Exists(file) ? File.ReadAllText(file) : "";
        }

        static string DefaultConfigurationFile()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string data = Path.Combine(dir.FullName, "src", "Data");
                    if (Directory.Exists(data))
                    {
                        return Directory.GetFiles(data).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
                    }
                }
            }
            return null;
        }
    }
}
