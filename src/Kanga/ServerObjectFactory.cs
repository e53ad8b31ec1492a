using System;
using System.Collections.Generic;

namespace Kanga
{
    /// <summary>
    /// Maps the server's document type names to the classes their documents are read into.
    /// </summary>
    public static class ServerObjectFactory
    {
        private static Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        /// <summary>
        /// A later registration of the same name replaces the earlier one, so a game can put its
        /// own subclass in place of a framework type.
        /// </summary>
        public static void RegisterType<T>(string docType) where T : ServerObjectDocument, new()
        {
            s_types[docType] = typeof(T);
        }

        public static Type GetRegisteredType(string docType)
        {
            return s_types[docType];
        }
    }
}
