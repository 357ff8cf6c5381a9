// Stand-in for Facebook's app requests: carried between the users of one run in the file GOLF_FB_REQUESTS names (in memory if unset), one request a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Mit_Facebook
{
    // A line: id <tab> kind <tab> from <tab> to <tab> object id <tab> message. The id is "<request id>_<recipient id>".
    internal static class FacebookAppRequests
    {
        public const string Invite = "invite";
        public const string Gift = "gift";
        public const string GiftRequest = "gift_request";

        static readonly List<string> memory = new List<string>();

        static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("GOLF_FB_REQUESTS"); }
        }

        public static string Send(string kind, string fromUserId, List<string> recipients, string objectId, string message)
        {
            string requestId = Guid.NewGuid().ToString("N");
            List<string> lines = recipients.ConvertAll(to => string.Join("\t", requestId + "_" + to, kind, fromUserId, to,
                Clean(objectId), Clean(message)));
            Access(all => all.AddRange(lines));
            return requestId;
        }

        // Each request sent to the user, as [id, kind, from, to, object id, message].
        public static List<string[]> PendingFor(string userId)
        {
            List<string[]> pending = new List<string[]>();
            Access(all =>
            {
                foreach (string line in all)
                {
                    string[] fields = line.Split('\t');
                    if (fields.Length >= 6 && fields[3] == userId)
                    {
                        pending.Add(fields);
                    }
                }
            });
            return pending;
        }

        static string Clean(string text)
        {
            return (text ?? string.Empty).Replace('\t', ' ').Replace('\n', ' ').Replace('\r', ' ');
        }

        // Reads the requests, lets the action change them and writes them back, locked against the other users' processes.
        static void Access(Action<List<string>> action)
        {
            string path = FilePath;
            if (string.IsNullOrEmpty(path))
            {
                lock (memory)
                {
                    action(memory);
                }
                return;
            }
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    using (FileStream stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
                    {
                        List<string> all = new List<string>();
                        StreamReader reader = new StreamReader(stream);
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            if (line.Length > 0)
                            {
                                all.Add(line);
                            }
                        }
                        int count = all.Count;
                        action(all);
                        if (all.Count != count)
                        {
                            stream.SetLength(0);
                            stream.Position = 0;
                            StreamWriter writer = new StreamWriter(stream);
                            foreach (string kept in all)
                            {
                                writer.WriteLine(kept);
                            }
                            writer.Flush();
                        }
                    }
                    return;
                }
                catch (IOException) when (attempt < 100)
                {
                    Thread.Sleep(20);
                }
            }
        }
    }
}
