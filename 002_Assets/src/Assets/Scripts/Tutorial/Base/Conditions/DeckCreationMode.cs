/*
 * Tutorial condition tied to a deck-creation flag that all instances share through a static field
 * set by SetMode. An instance passes when the flag is set, or when it is clear if built with
 * false.
 */
namespace Tutorial.Base.Conditions
{
    public class DeckCreationModeCondition : ITutorialCondition
    {
        private static bool _isCreationMode;

        private readonly bool _isCreationNeeded;

        public DeckCreationModeCondition(bool isCreationNeeded = true)
        {
            _isCreationNeeded = isCreationNeeded;
        }

        public static void SetMode(bool isCreation)
        {
            _isCreationMode = isCreation;
        }

        public bool canStarted
        {
            get { return _isCreationNeeded ? _isCreationMode : !_isCreationMode; }
        }
    }
}
