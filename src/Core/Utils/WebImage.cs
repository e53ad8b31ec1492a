using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Core.Utils
{
    /// <summary>
    /// Image requests by tag, and the hash that names a downloaded image's file.
    /// </summary>
    public class WebImage
    {
        public class ServerImage
        {
            public Texture2D texture;
        }

        public class RequestHandle
        {
            public string tag;
        }

        private static Dictionary<string, RequestHandle> s_requests = new Dictionary<string, RequestHandle>();

        /// <summary>
        /// FNV-1a over the UTF-8 bytes: the same string gives the same value on every run.
        /// </summary>
        public static long GetHashCodeInt64(string text)
        {
            ulong hash = 14695981039346656037UL;
            foreach (byte b in Encoding.UTF8.GetBytes(text))
            {
                hash ^= b;
                hash *= 1099511628211UL;
            }
            return (long)hash;
        }

        public static void CancelRequest(string tag)
        {
            s_requests.Remove(tag);
        }

        public static RequestHandle StartRequest(string tag)
        {
            RequestHandle handle = new RequestHandle();
            handle.tag = tag;
            s_requests[tag] = handle;
            return handle;
        }

        /// <summary>
        /// Returns false when the request was cancelled or replaced by a newer one of its tag.
        /// </summary>
        public static bool EndRequest(RequestHandle handle)
        {
            RequestHandle current;
            if (!s_requests.TryGetValue(handle.tag, out current) || current != handle)
            {
                return false;
            }
            s_requests.Remove(handle.tag);
            return true;
        }
    }
}
