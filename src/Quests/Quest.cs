using System.Collections.Generic;
using System.Linq;
using Core.Analytics;

namespace Quests
{
    /// <summary>
    /// A quest of one or more sub-quests done in order, with the rewards it gives when all are done.
    /// </summary>
    public class Quest
    {
        private readonly SubQuest[] m_subQuests;

        public string Id { get; private set; }
        public string Name { get; private set; }
        public Reward[] Rewards { get; private set; }
        /// <summary>
        /// Set for a freshly started quest, so its card plays the intro; not saved.
        /// </summary>
        public bool IsNew { get; set; }

        public Quest(string id, string name, SubQuest[] subQuests, Reward[] rewards)
        {
            Id = id;
            Name = name;
            m_subQuests = subQuests;
            Rewards = rewards;
        }

        public bool IsComplete
        {
            get { return GetCurrentSubQuest() == null; }
        }

        public SubQuest GetSubQuest(int index)
        {
            return m_subQuests[index];
        }

        public List<Objective> GetObjectives()
        {
            return m_subQuests.SelectMany(subQuest => subQuest.Objectives).ToList();
        }

        /// <summary>
        /// Only the first unfinished sub-quest counts events.
        /// </summary>
        public bool HandleEvent(string eventName, Dispatcher.Param[] parameters)
        {
            SubQuest current = GetCurrentSubQuest();
            return current != null && current.HandleEvent(eventName, parameters);
        }

        public void Reset()
        {
            foreach (Objective objective in GetObjectives())
            {
                objective.Progress = 0;
            }
        }

        private SubQuest GetCurrentSubQuest()
        {
            return m_subQuests.FirstOrDefault(subQuest => !subQuest.IsComplete);
        }
    }
}
