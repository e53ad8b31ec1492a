using System.Collections.Generic;
using System.Linq;

namespace Kanga
{
    /// <summary>
    /// The objects of one answer, from the server or from the cache, in answer order.
    /// </summary>
    public class ResponseObjectHandler
    {
        private List<ServerObjectBase> m_objects;

        public ResponseObjectHandler(List<ServerObjectBase> objects)
        {
            m_objects = objects;
        }

        public List<T> GetObjects<T>() where T : ServerObjectBase
        {
            return m_objects.OfType<T>().ToList();
        }
    }
}
