using System;

namespace Kanga
{
    /// <summary>
    /// Which cached objects a request takes from the cache: every cached object of the type. With
    /// includeInServerResponse they are also added to the server's answer.
    /// </summary>
    public class CacheSearchCriteria
    {
        public Type type;
        public bool includeInServerResponse = true;
    }
}
