using System;
using Kanga;

namespace KangaObjects
{
    /// <summary>
    /// The level objectIDs in play order.
    /// </summary>
    [Serializable]
    public class LevelOrder : ServerObjectDocument
    {
        public string[] order;

        protected override void AddMappings()
        {
            base.AddMappings();

            AddMapping<string[]>("order", () => order);
        }
    }
}
