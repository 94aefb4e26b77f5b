/*
 * Holds three static events with no initializer here, so each starts null.
 */
using TordaTra;

namespace TordaTra 
{
    public class Events
    {
        public static Event ApplicationPaused;
        public static Event ApplicationResumed;

        public static Event SceneLoaded;
    }
}
