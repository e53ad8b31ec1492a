/*
 * One consent text set from the server. Each class registers every field in AddMappings under a
 * name identical to the field, with a getter for it, and the nested BodyLink does the same for its
 * own fields.
 */
using System;
using Kanga;

namespace Core.GDPR
{
    /// <summary>
    /// One version of the consent texts: text keys for TextManager, and the body texts each with
    /// its link.
    /// </summary>
    [Serializable]
    public class GDPRData : ServerObjectBase
    {
        [Serializable]
        public class BodyLink : ServerObjectBase
        {
            public string bodyKey;
            public string linkKey;
            public string link;

            protected override void AddMappings()
            {
                AddMapping<string>("bodyKey", () => bodyKey);
                AddMapping<string>("linkKey", () => linkKey);
                AddMapping<string>("link", () => link);
            }
        }

        public string version;
        public string titleKey;
        public string revokeConsentIosKey;
        public string revokeConsentAndroidKey;
        /// <summary>
        /// Each entry pairs a body text key with a link text key and its link.
        /// </summary>
        public BodyLink[] bodyLinks;

        protected override void AddMappings()
        {
            AddMapping<string>("version", () => version);
            AddMapping<string>("titleKey", () => titleKey);
            AddMapping<string>("revokeConsentIosKey", () => revokeConsentIosKey);
            AddMapping<string>("revokeConsentAndroidKey", () => revokeConsentAndroidKey);
            // The array is mapped as BodyLink[], and each element's own AddMappings covers
            // bodyKey, linkKey and link.
            AddMapping<BodyLink[]>("bodyLinks", () => bodyLinks);
        }
    }
}
