// Stand-in for the analytics back end (the SDK that uploads the game's events): every event is
// recorded in memory and written to the log as "[Analytics] name k=v ...".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Services
{
    public static class AnalyticsBackEnd
    {
        public class SentEvent
        {
            public string name;
            public List<KeyValuePair<string, object>> parameters;
        }

        public static readonly List<SentEvent> Sent = new List<SentEvent>();

        public static void LogEvent(string name, List<KeyValuePair<string, object>> parameters)
        {
            SentEvent sent = new SentEvent();
            sent.name = name;
            sent.parameters = parameters;
            Sent.Add(sent);

            StringBuilder line = new StringBuilder("[Analytics] ").Append(name);
            foreach (KeyValuePair<string, object> parameter in parameters)
            {
                line.Append(' ').Append(parameter.Key).Append('=').Append(Convert.ToString(parameter.Value, CultureInfo.InvariantCulture));
            }
            Debug.Log(line.ToString());
        }
    }
}
