/*
 * Builds a disk-cached GET request for the levels endpoint using the given cache searches. It lets
 * the options add their arguments, then queues the request on the game server with the caller's
 * callbacks and cache timeout.
 */
using KangaObjects;
using System;
using System.Collections;

namespace LooperRequests
{
	public static class LevelRequest
	{
        public static void GetLevels(KangaRequests.BaseOptions options, Kanga.CacheSearchCriteria cacheSearch, Kanga.CacheSearchCriteria[] helperCacheSearch, Action<Hashtable> errorCallback, Action<Kanga.ResponseObjectHandler> successCallback, Action<Kanga.ResponseObjectHandler> cacheCallback)
		{
			Kanga.Request request = new Kanga.Request
			{
				method = "GET",
				endpoint = "harmony/levels",
				cacheToDisk = true,
                hitCacheSearch = cacheSearch,
                helperCacheSearch = helperCacheSearch
			};

			// The options write into the request's argument table, so this must run before
			// queueing.
			options.UpdateArgs(request.requestData.args);
			var groupId = options.requestGroupId;

			LooperServer.Instance.QueueRequest(request, groupId, errorCallback, successCallback, cacheCallback, options.cacheTimeOut);
		}
	}
}
