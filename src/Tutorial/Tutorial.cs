namespace Tutorial
{
    /// <summary>
    /// Guide trigger conditions raised by the track.
    /// </summary>
    public class Tutorial
    {
        public class TriggerAction
        {
            public const int EVENT_PLATFORM = 1;
        }
    }
}
