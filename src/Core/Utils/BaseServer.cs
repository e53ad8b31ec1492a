namespace Core.Utils
{
    /// <summary>
    /// Base of a behaviour's server calls: its requests form the group of their owner.
    /// </summary>
    public class BaseServer
    {
        private RequestBaseBehaviour m_owner;

        public BaseServer(RequestBaseBehaviour owner)
        {
            m_owner = owner;
        }

        /// <summary>
        /// The owner's instance id, or 0 for a server without an owner.
        /// </summary>
        protected int GetRequestGroup()
        {
            return m_owner != null ? m_owner.GetInstanceID() : 0;
        }
    }
}
