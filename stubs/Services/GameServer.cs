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
        public const string DATA_FOLDER_ENV = "LOOPER_SERVER_DATA";
        private const string STATUS_FILE = "server.json";

        /// <summary>
        /// Each POST as "endpoint key=value ..." with the keys in order.
        /// </summary>
        public static readonly List<string> Posts = new List<string>();

        public static string GetDataFolder()
        {
            string folder = Environment.GetEnvironmentVariable(DATA_FOLDER_ENV);
            return string.IsNullOrEmpty(folder) ? Path.Combine(AppContext.BaseDirectory, "ServerData") : folder;
        }

        public static GameServerReply Send(string method, string endpoint, Hashtable args)
        {
            string folder = GetDataFolder();
            string documents = "[]";
            if (method == "POST")
            {
                List<string> keys = new List<string>();
                foreach (object key in args.Keys)
                {
                    keys.Add((string)key);
                }
                keys.Sort(StringComparer.Ordinal);
                string record = endpoint;
                foreach (string key in keys)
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

            string statusFile = Path.Combine(folder, STATUS_FILE);
            string status = File.Exists(statusFile) ? File.ReadAllText(statusFile) : "{}";
            return new GameServerReply { status = 200, body = "{\"status\":" + status + ",\"documents\":" + documents + "}" };
        }
    }
}
