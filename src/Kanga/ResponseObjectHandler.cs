using System.Collections.Generic;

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
            List<T> objects = new List<T>();
            foreach (ServerObjectBase obj in m_objects)
            {
                if (obj is T)
                {
                    objects.Add((T)obj);
                }
            }
            return objects;
        }
    }
}
