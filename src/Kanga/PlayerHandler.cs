using System;
using Core.Utils;
using Kanga.Save;

namespace Kanga
{
    /// <summary>
    /// The player's id: made on the first launch and kept in the save.
    /// </summary>
    public class PlayerHandler : MonoSingleton<PlayerHandler>
    {
        public string GetPlayerID()
        {
            if (SaveDataManager.GetString(BucketKanga.PLAYER_ID, null, null) == null)
            {
                SaveDataManager.SetString(BucketKanga.PLAYER_ID, null, Guid.NewGuid().ToString("N"));
            }
            return SaveDataManager.GetString(BucketKanga.PLAYER_ID, null, null);
        }
    }
}
