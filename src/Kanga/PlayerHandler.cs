using System;
using Core.Utils;
using UnityEngine;

namespace Kanga
{
    /// <summary>
    /// The player's id: made on the first launch and kept in the save.
    /// </summary>
    public class PlayerHandler : MonoSingleton<PlayerHandler>
    {
        private const string PLAYER_ID_KEY = "kanga_player_id";

        public string GetPlayerID()
        {
            if (!PlayerPrefs.HasKey(PLAYER_ID_KEY))
            {
                PlayerPrefs.SetString(PLAYER_ID_KEY, Guid.NewGuid().ToString("N"));
                PlayerPrefs.Save();
            }
            return PlayerPrefs.GetString(PLAYER_ID_KEY);
        }
    }
}
