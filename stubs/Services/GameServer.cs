// Stand-in for the game's back-end server (reached over the network in the real game): answers each
// request from JSON files in a data folder (env LOOPER_SERVER_DATA, default
// <AppContext.BaseDirectory>/ServerData). A GET of endpoint "a/b" answers the documents (a JSON array)
// of "a_b.json", or status 404 when there is no such file; a POST is recorded, logged and answered
// without documents. Every answer carries the server's status from "server.json" (minimumVersion and
// an optional message with title and body). No network is used.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Services
{
    public class GameServerReply
    {
        public int status;
        public string body;
    }

    public static class GameServer
    {
        /// <summary>
        /// Each POST as "endpoint key=value ..." with the keys in order.
        /// </summary>
        public static readonly List<string> Posts = new List<string>();

        public static GameServerReply Send(string method, string endpoint, Hashtable args)
        {
            string folder = Environment.GetEnvironmentVariable("LOOPER_SERVER_DATA") ?? Path.Combine(AppContext.BaseDirectory, "ServerData");
            string documents = "[]";
            if (method == "POST")
            {
                string record = endpoint;
                foreach (string key in args.Keys.Cast<string>().OrderBy(key => key, StringComparer.Ordinal))
                {
                    record += " " + key + "=" + args[key];
                }
                Posts.Add(record);
                Debug.Log("[GameServer] POST " + record);
            }
            else
            {
                Debug.Log("[GameServer] " + method + " " + endpoint);
                string file = Path.Combine(folder, endpoint.Replace('/', '_') + ".json");
                if (!File.Exists(file))
                {
                    return new GameServerReply { status = 404, body = "{\"error\":\"no data for " + endpoint + "\"}" };
                }
                documents = File.ReadAllText(file);
            }

            string status = File.ReadAllText(Path.Combine(folder, "server.json"));
            return new GameServerReply { status = 200, body = "{\"status\":" + status + ",\"documents\":" + documents + "}" };
        }
    }
}
