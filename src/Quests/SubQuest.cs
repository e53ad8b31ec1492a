using Core.Analytics;

namespace Quests
{
    /// <summary>
    /// A stage of a quest, complete when all its objectives are.
    /// </summary>
    public class SubQuest
    {
        private readonly Objective[] m_objectives;

        public SubQuest(Objective[] objectives)
        {
            m_objectives = objectives;
        }

        public Objective[] Objectives
        {
            get { return m_objectives; }
        }

        public bool IsComplete
        {
            get
            {
                foreach (Objective objective in m_objectives)
                {
                    if (!objective.IsComplete)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public T GetFirstObjectiveOfType<T>() where T : Objective
        {
            foreach (Objective objective in m_objectives)
            {
                T typed = objective as T;
                if (typed != null)
                {
                    return typed;
                }
            }
            return null;
        }

        public bool HandleEvent(string eventName, Dispatcher.Param[] parameters)
        {
            bool changed = false;
            foreach (Objective objective in m_objectives)
            {
                changed |= objective.HandleEvent(eventName, parameters);
            }
            return changed;
        }
    }
}
