/*
 * Raises the static QuestSystemActivated event for its subscribers; with none subscribed, sending
 * does nothing.
 */
namespace Quests
{
    public class QuestEvents
    {
        public delegate void QuestEvent();

        public static event QuestEvent QuestSystemActivated;

        public static void SendQuestSystemActivatedEvent()
        {
            if (QuestSystemActivated != null)
            {
                QuestSystemActivated();
            }
        }
    }
}
