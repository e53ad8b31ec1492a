using System;

namespace Kanga
{
    /// <summary>
    /// A top-level server object: a document with its own id, sent under a registered type name.
    /// </summary>
    [Serializable]
    public class ServerObjectDocument : ServerObjectBase
    {
        public const string KEY_TYPE = "type";
        public const string KEY_OBJECT_ID = "objectID";

        public string objectID;

        protected override void AddMappings()
        {
            base.AddMappings();

            AddMapping<string>(KEY_OBJECT_ID, () => objectID);
        }
    }
}
