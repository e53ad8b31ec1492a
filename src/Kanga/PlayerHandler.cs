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
            string id = SaveDataManager.GetString(BucketKanga.PLAYER_ID, null, null);
            if (id == null)
            {
                id = Guid.NewGuid().ToString("N");
                SaveDataManager.SetString(BucketKanga.PLAYER_ID, null, id);
            }
            return id;
        }
    }
}
