using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Core.Analytics;
using Core.Utils;
using UnityEngine;

namespace Quests
{
    /// <summary>
    /// Runs the quests defined in Resources/Quests/Quests.json. Quests wait in a queue until started;
    /// a started quest is active and counts the analytics events the game sends until it is complete;
    /// a reset quest goes back into the queue with no progress. Lists, order and progress are saved.
    /// </summary>
    public class QuestSystem : MonoSingleton<QuestSystem>
    {
        private const string QUESTS_FILE = "Quests/Quests";

        private enum QuestState
        {
            QUEUED,
            ACTIVE,
            COMPLETED
        }

        private List<Quest> m_queuedQuests = new List<Quest>();
        private List<Quest> m_activeQuests = new List<Quest>();
        private List<Quest> m_completedQuests = new List<Quest>();

        public bool Active { get; private set; }

        #region MonoBehaviour methods

        protected override void Init()
        {
            base.Init();

            LoadQuests();
            Dispatcher.EventSent += HandleEventSent;
        }

        /// <summary>
        /// Activates a frame after creation, so a listener that created the system by asking
        /// whether it is active is told once, through the event.
        /// </summary>
        private void Start()
        {
            Active = true;
            QuestEvents.SendQuestSystemActivatedEvent();
        }

        private void OnDestroy()
        {
            Dispatcher.EventSent -= HandleEventSent;
        }

        #endregion

        #region Public

        public int GetActiveQuestCount()
        {
            return m_activeQuests.Count;
        }

        public int GetCompletedQuestCount()
        {
            return m_completedQuests.Count;
        }

        public int GetQueuedQuestListCount()
        {
            return m_queuedQuests.Count;
        }

        public Quest GetActiveQuest(int index)
        {
            return m_activeQuests[index];
        }

        public Quest GetCompletedQuest(int index)
        {
            return m_completedQuests[index];
        }

        /// <summary>
        /// Takes the quest at that queue index out of the queue and makes it active; null when the
        /// index is past the queue.
        /// </summary>
        public Quest StartQuestByIndex(int index)
        {
            if (index >= m_queuedQuests.Count)
            {
                return null;
            }

            Quest quest = m_queuedQuests[index];
            m_queuedQuests.RemoveAt(index);
            m_activeQuests.Add(quest);
            SaveQuestStates();
            return quest;
        }

        public Quest StartRandomQuest()
        {
            return StartQuestByIndex(UnityEngine.Random.Range(0, m_queuedQuests.Count));
        }

        /// <summary>
        /// Clears the quest's progress and puts it back at the end of the queue.
        /// </summary>
        public void ResetQuest(Quest quest)
        {
            ResetQuest(quest, int.MaxValue);
        }

        /// <summary>
        /// Clears the quest's progress and puts it back into the queue at that index.
        /// </summary>
        public void ResetQuest(Quest quest, int index)
        {
            m_activeQuests.Remove(quest);
            m_completedQuests.Remove(quest);
            m_queuedQuests.Remove(quest);

            quest.Reset();
            m_queuedQuests.Insert(Mathf.Clamp(index, 0, m_queuedQuests.Count), quest);

            SaveProgress(quest);
            SaveQuestStates();
        }

        #endregion

        #region Private

        private void HandleEventSent(string eventName, Dispatcher.Param[] parameters)
        {
            // A quest that completes leaves the active list, so the loop walks a copy.
            foreach (Quest quest in m_activeQuests.ToArray())
            {
                if (quest.HandleEvent(eventName, parameters))
                {
                    SaveProgress(quest);

                    if (quest.IsComplete)
                    {
                        m_activeQuests.Remove(quest);
                        m_completedQuests.Add(quest);
                        SaveQuestStates();
                    }
                }
            }
        }

        /// <summary>
        /// Reads the quest definitions and puts each quest into its saved list at its saved place
        /// (the queue in file order when nothing is saved), with its saved progress.
        /// </summary>
        private void LoadQuests()
        {
            List<Quest> quests = new List<Quest>();
            using (JsonDocument document = JsonDocument.Parse(Resources.Load<TextAsset>(QUESTS_FILE).text))
            {
                foreach (JsonElement questData in document.RootElement.EnumerateArray())
                {
                    quests.Add(ParseQuest(questData));
                }
            }

            Dictionary<Quest, int> order = new Dictionary<Quest, int>();
            for (int i = 0; i < quests.Count; i++)
            {
                Quest quest = quests[i];
                order[quest] = SaveDataManager.GetInt(BucketQuests.QUEST_ORDER, quest.Id, i);

                List<Objective> objectives = quest.GetObjectives();
                for (int j = 0; j < objectives.Count; j++)
                {
                    objectives[j].Progress = SaveDataManager.GetInt(BucketQuests.QUEST_PROGRESS, GetProgressSubKey(quest, j), 0);
                }
            }

            foreach (Quest quest in quests.OrderBy(q => order[q]))
            {
                switch ((QuestState)SaveDataManager.GetInt(BucketQuests.QUEST_STATE, quest.Id, (int)QuestState.QUEUED))
                {
                    case QuestState.ACTIVE:
                        m_activeQuests.Add(quest);
                        break;
                    case QuestState.COMPLETED:
                        m_completedQuests.Add(quest);
                        break;
                    default:
                        m_queuedQuests.Add(quest);
                        break;
                }
            }
        }

        private static Quest ParseQuest(JsonElement questData)
        {
            List<SubQuest> subQuests = new List<SubQuest>();
            foreach (JsonElement subQuestData in questData.GetProperty("subQuests").EnumerateArray())
            {
                List<Objective> objectives = new List<Objective>();
                foreach (JsonElement objectiveData in subQuestData.GetProperty("objectives").EnumerateArray())
                {
                    objectives.Add(new ObjectiveTargetValue(
                        objectiveData.GetProperty("event").GetString(),
                        GetOptionalString(objectiveData, "param"),
                        GetOptionalString(objectiveData, "equals"),
                        GetOptionalString(objectiveData, "valueParam"),
                        objectiveData.GetProperty("target").GetInt32(),
                        objectiveData.GetProperty("accumulative").GetBoolean()));
                }
                subQuests.Add(new SubQuest(objectives.ToArray()));
            }

            List<Reward> rewards = new List<Reward>();
            foreach (JsonElement rewardData in questData.GetProperty("rewards").EnumerateArray())
            {
                rewards.Add(new Reward(rewardData.GetProperty("amount").GetInt32()));
            }

            return new Quest(questData.GetProperty("id").GetString(), questData.GetProperty("name").GetString(), subQuests.ToArray(), rewards.ToArray());
        }

        private static string GetOptionalString(JsonElement data, string property)
        {
            JsonElement value;
            return data.TryGetProperty(property, out value) ? value.GetString() : null;
        }

        private static string GetProgressSubKey(Quest quest, int objectiveIndex)
        {
            return quest.Id + "." + objectiveIndex;
        }

        private static void SaveProgress(Quest quest)
        {
            List<Objective> objectives = quest.GetObjectives();
            for (int j = 0; j < objectives.Count; j++)
            {
                SaveDataManager.SetInt(BucketQuests.QUEST_PROGRESS, GetProgressSubKey(quest, j), objectives[j].Progress);
            }
        }

        private void SaveQuestStates()
        {
            SaveQuestList(m_queuedQuests, QuestState.QUEUED);
            SaveQuestList(m_activeQuests, QuestState.ACTIVE);
            SaveQuestList(m_completedQuests, QuestState.COMPLETED);
        }

        private static void SaveQuestList(List<Quest> quests, QuestState state)
        {
            for (int i = 0; i < quests.Count; i++)
            {
                SaveDataManager.SetInt(BucketQuests.QUEST_STATE, quests[i].Id, (int)state);
                SaveDataManager.SetInt(BucketQuests.QUEST_ORDER, quests[i].Id, i);
            }
        }

        #endregion
    }
}
