using Core.Analytics;

namespace Quests
{
    /// <summary>
    /// One goal of a sub-quest, advanced by the analytics events the game sends: an event counts
    /// when its name matches and, if a parameter filter is set, that parameter has the given value.
    /// </summary>
    public abstract class Objective
    {
        private readonly string m_eventName;
        private readonly string m_filterParam;
        private readonly string m_filterValue;

        protected Objective(string eventName, string filterParam, string filterValue)
        {
            m_eventName = eventName;
            m_filterParam = filterParam;
            m_filterValue = filterValue;
        }

        public abstract bool IsComplete { get; }

        /// <summary>
        /// The progress that is saved and restored; 0 is a fresh objective.
        /// </summary>
        public abstract int Progress { get; set; }

        /// <summary>
        /// Returns true when the event changed the progress.
        /// </summary>
        public bool HandleEvent(string eventName, Dispatcher.Param[] parameters)
        {
            if (IsComplete || eventName != m_eventName)
            {
                return false;
            }

            if (m_filterParam != null)
            {
                Dispatcher.Param param = FindParam(parameters, m_filterParam);
                if (param == null || System.Convert.ToString(param.value, System.Globalization.CultureInfo.InvariantCulture) != m_filterValue)
                {
                    return false;
                }
            }

            return Advance(parameters);
        }

        protected abstract bool Advance(Dispatcher.Param[] parameters);

        protected static Dispatcher.Param FindParam(Dispatcher.Param[] parameters, string name)
        {
            return System.Array.Find(parameters, param => param.name == name);
        }
    }
}
