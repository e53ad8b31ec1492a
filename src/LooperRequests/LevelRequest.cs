using EvrarioObjects;
using System;
using System.Collections;

namespace LooperRequests
{
	public static class LevelRequest
	{
        public static void GetLevels(EvrarioRequests.BaseOptions options, Evrario.CacheSearchCriteria cacheSearch, Evrario.CacheSearchCriteria[] helperCacheSearch, Action<Hashtable> errorCallback, Action<Evrario.ResponseObjectHandler> successCallback, Action<Evrario.ResponseObjectHandler> cacheCallback)
		{
			Evrario.Request request = new Evrario.Request
			{
				method = "GET",
				endpoint = "harmony/levels",
				cacheToDisk = true,
                hitCacheSearch = cacheSearch,
                helperCacheSearch = helperCacheSearch
			};

			// Options add their arguments before queueing, so the cache timeout and group from
			// options apply.
			options.UpdateArgs(request.requestData.args);
			var groupId = options.requestGroupId;

			LooperServer.Instance.QueueRequest(request, groupId, errorCallback, successCallback, cacheCallback, options.cacheTimeOut);
		}
	}
}
