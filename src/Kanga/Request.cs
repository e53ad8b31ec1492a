using System.Collections;

namespace Kanga
{
    /// <summary>
    /// One call to the server: its method and endpoint, the arguments it sends, and how its answer
    /// is cached.
    /// </summary>
    public class Request
    {
        public class RequestData
        {
            public Hashtable args = new Hashtable();
        }

        public string method;
        public string endpoint;
        public bool cacheToDisk;
        public CacheSearchCriteria hitCacheSearch;
        public CacheSearchCriteria[] helperCacheSearch;
        public RequestData requestData = new RequestData();
    }
}
