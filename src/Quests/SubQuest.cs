/*
 * Groups one stage's objectives: the stage is complete once every objective is, and each event is
 * offered to all of them.
 */
using System.Linq;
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
            // All is true for an empty array, so a stage with no objectives counts as complete.
            get { return m_objectives.All(objective => objective.IsComplete); }
        }

        public T GetFirstObjectiveOfType<T>() where T : Objective
        {
            return m_objectives.OfType<T>().FirstOrDefault();
        }

        public bool HandleEvent(string eventName, Dispatcher.Param[] parameters)
        {
            bool changed = false;
            foreach (Objective objective in m_objectives)
            {
                // The non-short-circuit |= makes every objective see the event, even after an
                // earlier one reported a change.
                changed |= objective.HandleEvent(eventName, parameters);
            }
            return changed;
        }
    }
}
