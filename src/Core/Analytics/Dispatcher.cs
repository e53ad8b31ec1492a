/*
 * Sends a named analytics event with named parameters. SendEvent copies each Param into a
 * key/value list for AnalyticsBackEnd.LogEvent, then raises EventSent with the same name and the
 * original array. The single-parameter overload wraps its pair in one Param and takes the same
 * path, so listeners see every event the back end gets.
 */
using System;
using System.Collections.Generic;
using Services;

namespace Core.Analytics
{
    /// <summary>
    /// Sends analytics events to the back end, and tells game code (EventSent) what was sent.
    /// </summary>
    public static class Dispatcher
    {
        public class Param
        {
            public string name;
            public object value;

            public Param(string name, object value)
            {
                this.name = name;
                this.value = value;
            }
        }

        public static event Action<string, Param[]> EventSent;

        public static void SendEvent(string name, params Param[] ps)
        {
            List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
            foreach (Param param in ps)
            {
                parameters.Add(new KeyValuePair<string, object>(param.name, param.value));
            }
            // The back end is called before listeners run, so a listener that throws cannot stop
            // the event from reaching it.
            AnalyticsBackEnd.LogEvent(name, parameters);

            if (EventSent != null)
            {
                EventSent(name, ps);
            }
        }

        public static void SendEvent(string name, string paramName, object value)
        {
            SendEvent(name, new Param(paramName, value));
        }
    }
}
