using System.Collections;

namespace KangaRequests
{
    /// <summary>
    /// Options of a request: how long (ms) a cached answer stands in for the server, and the group
    /// of the request.
    /// </summary>
    public class BaseOptions
    {
        public int cacheTimeOut { get; set; }
        public int requestGroupId { get; set; }

        public void UpdateArgs(Hashtable args)
        {
            args["cache_time_out"] = cacheTimeOut;
            args["request_group_id"] = requestGroupId;
        }
    }
}
