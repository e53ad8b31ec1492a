/*
 * Fetches the level list for a delegate. GetLevels builds cache criteria for Level documents plus
 * helper searches for curve and level-order documents, then sends the request through
 * LevelRequest. Each callback forwards its result to the matching delegate method. Cached data
 * arrives through GetLevelsCache, and server results arrive through the success or fail methods.
 */
using System.Collections;
using Kanga.Market;
using KangaObjects;
using KangaRequests;
using UnityEngine;
using Core.Utils;
using Core.Analytics;

namespace LooperServers
{
	public class LevelServer : Core.Utils.BaseServer
	{
        private IDelegate   m_delegate; 

        /// <summary>
        /// The delegate is also passed to the base as a RequestBaseBehaviour; a delegate that is
        /// not one gives the base null.
        /// </summary>
        public LevelServer(IDelegate myDelegate) : base(myDelegate as RequestBaseBehaviour)
        {
            // Kept as the interface type so the callbacks can call its three methods.
            m_delegate = myDelegate;
        }

        public void GetLevels(bool force)
        {
            BaseOptions options = new BaseOptions();
            // Forcing sets the cache timeout to 0; otherwise 5000 is passed on to the queued
            // request.
            options.cacheTimeOut = force ? 0 : 5000;// Never request every time you come to this screen
			options.requestGroupId = GetRequestGroup();

            Kanga.CacheSearchCriteria levelCacheSearch = new Kanga.CacheSearchCriteria();
            levelCacheSearch.type = typeof(LooperServerObject.Level);
			levelCacheSearch.includeInServerResponse = false;

            // The two helper searches cover curve documents and level ordering.
            Kanga.CacheSearchCriteria[] helperCacheSearch = new Kanga.CacheSearchCriteria[2];
            helperCacheSearch[0] = new Kanga.CacheSearchCriteria();
            helperCacheSearch[0].type = typeof(LooperServerObject.LevelBezierInfo);

            helperCacheSearch[1] = new Kanga.CacheSearchCriteria();
            helperCacheSearch[1].type = typeof(KangaObjects.LevelOrder);
            
            LooperRequests.LevelRequest.GetLevels(options, levelCacheSearch, helperCacheSearch, GetLevelsFailedCallback, GetLevelsSuccessCallback, CacheCallBack);
        }

        #region Callbacks

        public void GetLevelsSuccessCallback(Kanga.ResponseObjectHandler objHandler)
        {
            m_delegate.GetLevelsSuccess(objHandler);
        }

        public void GetLevelsFailedCallback(Hashtable error)
        {
            m_delegate.GetLevelsFail(error);
        }

        public void CacheCallBack(Kanga.ResponseObjectHandler objHandler)
        {
            m_delegate.GetLevelsCache(objHandler);
        }

        public interface IDelegate
        {
            void GetLevelsSuccess(Kanga.ResponseObjectHandler objHandler);
            void GetLevelsCache(Kanga.ResponseObjectHandler objHandler);
            void GetLevelsFail(Hashtable error);
        }

        #endregion
    }
}
