/*
 * String constants for analytics event names, so every tracker call spells an event the same way.
 */
namespace NorleTia.Analytics
{
    /// <summary>
    /// Имена событий.
    /// </summary>
    public static class EventNames
    {
        /// <summary>
        /// These are compile-time constants, so their values are copied into the calling assemblies
        /// at build time, and changing one requires rebuilding those assemblies.
        /// </summary>
        public const string ECOMMERCE_PURCHASE = "ecommerce_purchase";
        public const string LEVEL_UP = "level_up";
        public const string LOGIN = "login";
        public const string TUTORIAL_COMPLETE = "tutorial_complete";
        public const string SHOW_SCREEN = "show_screen";
        public const string SHOW_WINDOW = "show_window";
        
        /// <summary>
        /// Each value becomes the eventName passed to the tracker, so changing a value changes the
        /// event name that gets reported; keep values stable once they are in use.
        /// </summary>
        public const string APP_OPEN = "app_open";
        public const string TARGET_LEVEL_REACHED = "target_level_reached";
        public const string EARN_VIRTUAL_CURRENCY = "earn_virtual_currency";
        public const string SPEND_VIRTUAL_CURRENCY = "spend_virtual_currency";
        public const string JOIN_GROUP = "join_group";
        public const string POST_SCORE = "post_score";
        public const string PRESENT_OFFER = "present_offer";
        public const string SHARE = "share";
        public const string TUTORIAL_BEGIN = "tutorial_begin";
        public const string UNLOCK_ACHIEVEMENT = "unlock_achievement";


        /// <summary>
        /// Game-specific events that follow the same lower snake case naming as the standard ones
        /// above.
        /// </summary>
        public const string SECOND_SESSION = "second_session";
        public const string FIRST_USERS_REWARD = "first_users_reward";
        public const string ADDITIONAL_TUTORIAL_START = "additional_tutorial_start";
        public const string ADDITIONAL_TUTORIAL_FINISH = "additional_tutorial_finish";

    }
}
