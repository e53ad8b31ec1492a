using System;
using Kanga;

namespace KangaObjects
{
    /// <summary>
    /// An item the player can own. xpToUnlock is the total XP at which the XP bar unlocks it (0:
    /// not unlocked through XP).
    /// </summary>
    [Serializable]
    public class InventoryItem : ServerObjectDocument
    {
        public string code;
        public string clientID;
        public string category;
        public string rarity;
        public int xpToUnlock;

        protected override void AddMappings()
        {
            base.AddMappings();

            AddMapping<string>("code", () => code);
            AddMapping<string>("client_id", () => clientID);
            AddMapping<string>("category", () => category);
            AddMapping<string>("rarity", () => rarity);
            AddMapping<int>("xp_to_unlock", () => xpToUnlock);
        }
    }
}
