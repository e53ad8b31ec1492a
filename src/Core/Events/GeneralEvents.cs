namespace Core.Events
{
    public static class GeneralEvents
    {
        public delegate void EventDelegate();

        /// <summary>
        /// The system back key (Android back button).
        /// </summary>
        public static event EventDelegate SystemBackPressed;

        public static void SendSystemBackPressed()
        {
            if (SystemBackPressed != null)
            {
                SystemBackPressed();
            }
        }
    }
}
