using System.Collections.Generic;
using UnityEngine;

namespace Core.Utils
{
    /// <summary>
    /// Save data in PlayerPrefs, under keys that the buckets register. A value with a sub-key is its
    /// own entry, "key.subKey". The static calls work through the live instance, so the game's
    /// manager (created first) holds the keys of every bucket.
    /// </summary>
    public class SaveDataManager : MonoSingleton<SaveDataManager>
    {
        private Dictionary<string, BucketBase> m_keyBucketDict = new Dictionary<string, BucketBase>();

        protected override void Init()
        {
            CreateBuckets();
        }

        protected virtual void CreateBuckets()
        {
        }

        /// <summary>
        /// Registers the bucket's keys; a key already registered by any bucket throws. The flag is
        /// passed as false by every caller and changes nothing here.
        /// </summary>
        protected void AddBucket(BucketBase bucket, bool flag)
        {
            bucket.AddKeys(m_keyBucketDict);
        }

        public void Save()
        {
            PlayerPrefs.Save();
        }

        #region Static access

        public static int GetInt(string key, int def)
        {
            return GetInt(key, null, def);
        }

        public static int GetInt(string key, string subKey, int def = 0)
        {
            string entry = Entry(key, subKey);
            return entry == null ? def : PlayerPrefs.GetInt(entry, def);
        }

        public static void SetInt(string key, int value)
        {
            SetInt(key, null, value);
        }

        public static void SetInt(string key, string subKey, int value)
        {
            string entry = Entry(key, subKey);
            if (entry != null)
            {
                PlayerPrefs.SetInt(entry, value);
                PlayerPrefs.Save();
            }
        }

        public static float GetFloat(string key, float def)
        {
            string entry = Entry(key, null);
            return entry == null ? def : PlayerPrefs.GetFloat(entry, def);
        }

        public static void SetFloat(string key, float value)
        {
            string entry = Entry(key, null);
            if (entry != null)
            {
                PlayerPrefs.SetFloat(entry, value);
                PlayerPrefs.Save();
            }
        }

        public static bool GetBool(string key, bool def = false)
        {
            return GetInt(key, null, def ? 1 : 0) != 0;
        }

        public static bool GetBool(string key, string subKey)
        {
            return GetInt(key, subKey, 0) != 0;
        }

        public static void SetBool(string key, bool value)
        {
            SetInt(key, null, value ? 1 : 0);
        }

        public static void SetBool(string key, string subKey, bool value)
        {
            SetInt(key, subKey, value ? 1 : 0);
        }

        /// <summary>
        /// PlayerPrefs holds no long, so a long is kept as its text.
        /// </summary>
        public static long GetLong(string key, long def)
        {
            return long.Parse(GetString(key, null, def.ToString()));
        }

        public static void SetLong(string key, long value)
        {
            SetLong(key, null, value);
        }

        public static void SetLong(string key, string subKey, long value)
        {
            SetString(key, subKey, value.ToString());
        }

        public static string GetString(string key, string subKey, string def)
        {
            string entry = Entry(key, subKey);
            return entry == null ? def : PlayerPrefs.GetString(entry, def);
        }

        public static void SetString(string key, string subKey, string value)
        {
            string entry = Entry(key, subKey);
            if (entry != null)
            {
                PlayerPrefs.SetString(entry, value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// The PlayerPrefs name of a registered key, or null (logged) when no bucket registered it.
        /// </summary>
        private static string Entry(string key, string subKey)
        {
            if (!Instance.m_keyBucketDict.ContainsKey(key))
            {
                Debug.LogError("[Save] key not registered in any bucket: " + key);
                return null;
            }
            return subKey == null ? key : key + "." + subKey;
        }

        #endregion
    }
}
