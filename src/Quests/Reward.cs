namespace Quests
{
    /// <summary>
    /// What a completed quest gives the player.
    /// </summary>
    public class Reward
    {
        public int Ammount { get; private set; }

        public Reward(int ammount)
        {
            Ammount = ammount;
        }
    }
}
