using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using Core.GDPR;
using Core.Utils;
using Kanga.Save;
using KangaObjects;
using Services;
using UI.Popups;

namespace Kanga
{
    /// <summary>
    /// The game server's client: sends requests, turns the answers into server objects and caches
    /// them. At start it fetches the game settings and then checks what the server's status asks
    /// for: an upgrade, a message, the consent popup.
    /// </summary>
    public class Server : MonoSingleton<Server>
    {
        public class AuthData
        {
            public string authGameId;
            public string playerID;
        }

        private class CacheEntry
        {
            public long time;
            public List<string> documents;
        }

        public const string GAME_SETTINGS_ENDPOINT = "game/settings";
        private const string DEFAULT_GAME_ID = "kanga";

        protected AuthData AuthDetails;

        private Dictionary<string, CacheEntry> m_cache = new Dictionary<string, CacheEntry>();
        private string m_minimumVersion;
        private string m_messageTitle;
        private string m_messageBody;

        #region Unity

        protected override void Init()
        {
            NewAuthPlayer();
            RegisterServerObjects();

            // The answer's game document fills the settings manager's object, so the settings are
            // there before anything else starts.
            Request request = new Request { method = "GET", endpoint = GAME_SETTINGS_ENDPOINT };
            QueueRequest(request, 0, null, null, null, 0);
        }

        /// <summary>
        /// The popups wait for the first frame, when the boot has set up the screens.
        /// </summary>
        private void Start()
        {
            if (IsProjectVersion() && CompareVersions(Core.Utils.Application.GetApplicationVersion(), m_minimumVersion) < 0)
            {
                ProcessUpdateAvailable();
                return;
            }

            if (m_messageBody != null)
            {
                PopupBase.ShowPopup<GodMessagePopup>(GodMessagePopup.PREFAB_NAME).Init(m_messageTitle, m_messageBody);
            }

            // A version the player has agreed to or declined is not asked again.
            GDPRData gdpr = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings().gdpr;
            if (gdpr != null && SaveDataManager.GetInt(BucketCore.GDPR_AGREED, gdpr.version, -1) < 0)
            {
                PopupBase.ShowPopup<PopUpGDPR>(PopUpGDPR.PREFAB_NAME).Configure(gdpr);
            }
        }

        #endregion

        #region Virtual

        public virtual void RegisterServerObjects()
        {
            ServerObjectFactory.RegisterType<GameSettings>("game");
            ServerObjectFactory.RegisterType<LevelOrder>("level_order");
            ServerObjectFactory.RegisterType<Product>("product");
            ServerObjectFactory.RegisterType<InventoryItem>("inventory_item");
        }

        protected virtual void NewAuthPlayer()
        {
            AuthDetails = new AuthData();
            AuthDetails.authGameId = DEFAULT_GAME_ID;
            AuthDetails.playerID = MonoSingleton<PlayerHandler>.Instance.GetPlayerID();
        }

        protected virtual void ProcessUpdateAvailable()
        {
        }

        /// <summary>
        /// Only a game's own project checks its version against the server's minimum.
        /// </summary>
        protected virtual bool IsProjectVersion()
        {
            return false;
        }

        #endregion

        #region Requests

        /// <summary>
        /// A cached answer goes to onCache first. The cache answers onSuccess too while it is
        /// younger than cacheTimeOut (ms); otherwise the server is asked and its answer, with the
        /// cached objects the searches include, goes to onSuccess, or its error to onError.
        /// </summary>
        public void QueueRequest(Request request, int requestGroupId, Action<Hashtable> onError, Action<ResponseObjectHandler> onSuccess, Action<ResponseObjectHandler> onCache, int cacheTimeOut)
        {
            string cacheKey = request.method + ":" + request.endpoint;
            CacheEntry entry = GetCacheEntry(cacheKey, request.cacheToDisk);

            List<string> cached = SearchCache(request, entry, false);
            if (cached.Count > 0 && onCache != null)
            {
                onCache(new ResponseObjectHandler(CreateObjects(cached)));
            }

            if (entry != null && Date.GetEpochTimeMills() - entry.time < cacheTimeOut)
            {
                if (onSuccess != null)
                {
                    onSuccess(new ResponseObjectHandler(CreateObjects(cached)));
                }
                return;
            }

            request.requestData.args["game_id"] = AuthDetails.authGameId;
            request.requestData.args["player_id"] = AuthDetails.playerID;
            GameServerReply reply = GameServer.Send(request.method, request.endpoint, request.requestData.args);

            using (JsonDocument answer = JsonDocument.Parse(reply.body))
            {
                if (reply.status != 200)
                {
                    if (onError != null)
                    {
                        onError(new Hashtable { { "status", reply.status }, { "error", answer.RootElement.GetProperty("error").GetString() } });
                    }
                    return;
                }

                ReadStatus(answer.RootElement.GetProperty("status"));

                List<string> documents = ReadDocuments(answer.RootElement);
                AddMissing(documents, SearchCache(request, entry, true));

                StoreCacheEntry(cacheKey, documents, request.cacheToDisk);
                ResponseObjectHandler handler = new ResponseObjectHandler(CreateObjects(documents));
                if (onSuccess != null)
                {
                    onSuccess(handler);
                }
            }
        }

        /// <summary>
        /// Compares dotted versions part by part as numbers; a missing part counts as 0.
        /// </summary>
        private static int CompareVersions(string a, string b)
        {
            string[] partsA = a.Split('.');
            string[] partsB = b.Split('.');
            for (int i = 0; i < Math.Max(partsA.Length, partsB.Length); i++)
            {
                int partA = i < partsA.Length ? int.Parse(partsA[i]) : 0;
                int partB = i < partsB.Length ? int.Parse(partsB[i]) : 0;
                if (partA != partB)
                {
                    return partA < partB ? -1 : 1;
                }
            }
            return 0;
        }

        private void ReadStatus(JsonElement status)
        {
            m_minimumVersion = status.GetProperty("minimumVersion").GetString();
            JsonElement value;
            if (status.TryGetProperty("message", out value))
            {
                m_messageTitle = value.GetProperty("title").GetString();
                m_messageBody = value.GetProperty("body").GetString();
            }
        }

        /// <summary>
        /// Documents of a registered type become their objects; the game settings document fills
        /// the settings manager's own object.
        /// </summary>
        private List<ServerObjectBase> CreateObjects(List<string> documents)
        {
            List<ServerObjectBase> objects = new List<ServerObjectBase>();
            foreach (string json in documents)
            {
                using (JsonDocument document = JsonDocument.Parse(json))
                {
                    Type type = ServerObjectFactory.GetRegisteredType(document.RootElement.GetProperty(ServerObjectDocument.KEY_TYPE).GetString());
                    ServerObjectBase obj;
                    if (typeof(GameSettings).IsAssignableFrom(type))
                    {
                        obj = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();
                    }
                    else
                    {
                        obj = (ServerObjectBase)Activator.CreateInstance(type);
                    }
                    obj.Fill(document.RootElement);
                    objects.Add(obj);
                }
            }
            return objects;
        }

        #endregion

        #region Cache

        private CacheEntry GetCacheEntry(string cacheKey, bool fromDisk)
        {
            CacheEntry entry;
            string saved = fromDisk ? SaveDataManager.GetString(BucketKanga.SERVER_CACHE, cacheKey, null) : null;
            if (!m_cache.TryGetValue(cacheKey, out entry) && saved != null)
            {
                using (JsonDocument document = JsonDocument.Parse(saved))
                {
                    entry = new CacheEntry();
                    entry.time = document.RootElement.GetProperty("time").GetInt64();
                    entry.documents = ReadDocuments(document.RootElement);
                }
                m_cache[cacheKey] = entry;
            }
            return entry;
        }

        private void StoreCacheEntry(string cacheKey, List<string> documents, bool toDisk)
        {
            CacheEntry entry = new CacheEntry();
            entry.time = Date.GetEpochTimeMills();
            entry.documents = documents;
            m_cache[cacheKey] = entry;

            if (toDisk)
            {
                SaveDataManager.SetString(BucketKanga.SERVER_CACHE, cacheKey, "{\"time\":" + entry.time + ",\"documents\":[" + string.Join(",", documents) + "]}");
            }
        }

        /// <summary>
        /// The cached documents a request's searches find: the hit search's type and the helpers'
        /// types (only those included in the server answer when forServer). Without a hit search
        /// the request's own cached answer is the hit; with one that finds nothing, the cache holds
        /// no answer.
        /// </summary>
        private List<string> SearchCache(Request request, CacheEntry entry, bool forServer)
        {
            List<string> found = new List<string>();
            if (request.hitCacheSearch == null)
            {
                if (entry != null && !forServer)
                {
                    found.AddRange(entry.documents);
                }
                return found;
            }

            List<CacheSearchCriteria> searches = new List<CacheSearchCriteria>();
            searches.Add(request.hitCacheSearch);
            if (request.helperCacheSearch != null)
            {
                searches.AddRange(request.helperCacheSearch);
            }

            for (int i = 0; i < searches.Count; i++)
            {
                if (!forServer || searches[i].includeInServerResponse)
                {
                    AddMissing(found, FindCachedDocuments(searches[i].type));
                }
                if (i == 0 && found.Count == 0 && !forServer)
                {
                    return found;
                }
            }
            return found;
        }

        private List<string> FindCachedDocuments(Type type)
        {
            List<string> found = new List<string>();
            foreach (CacheEntry entry in m_cache.Values)
            {
                foreach (string json in entry.documents)
                {
                    using (JsonDocument document = JsonDocument.Parse(json))
                    {
                        Type docType = ServerObjectFactory.GetRegisteredType(document.RootElement.GetProperty(ServerObjectDocument.KEY_TYPE).GetString());
                        if (type.IsAssignableFrom(docType))
                        {
                            found.Add(json);
                        }
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// The raw JSON of each document in the object's "documents" array, as the server's answer
        /// and a saved cache entry hold them.
        /// </summary>
        private static List<string> ReadDocuments(JsonElement holder)
        {
            List<string> documents = new List<string>();
            foreach (JsonElement document in holder.GetProperty("documents").EnumerateArray())
            {
                documents.Add(document.GetRawText());
            }
            return documents;
        }

        /// <summary>
        /// Adds the documents whose objectID the list does not hold yet.
        /// </summary>
        private static void AddMissing(List<string> documents, List<string> more)
        {
            HashSet<string> ids = new HashSet<string>();
            foreach (string json in documents)
            {
                ids.Add(GetObjectID(json));
            }
            foreach (string json in more)
            {
                if (ids.Add(GetObjectID(json)))
                {
                    documents.Add(json);
                }
            }
        }

        private static string GetObjectID(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return document.RootElement.GetProperty(ServerObjectDocument.KEY_OBJECT_ID).GetString();
            }
        }

        #endregion
    }
}
