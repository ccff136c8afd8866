/*
 * Turns one serialized journey action object into its typed action instance. ParseAction reads the
 * "actionType" string, maps it onto JourneyActionType and hands off to a per-type parser.
 * Dialogue-style types read their fields from the nested "data" object. ChooseFaction and
 * JourneyFinishReward carry no payload and are built directly. JourneyCollection calls ParseAction
 * once for each entry in a step's "actions" array.
 */
using NorleTia;

namespace Model.Impl.Journey
{
    public class JourneyAcionFactory
    {
        public static BaseJourneyAction ParseAction(IObject obj)
        {
            string type = obj.GetString("actionType");
            // A string that matches no enum member yields Undefined, which falls through to the
            // default branch.
            JourneyActionType actionType = type.GetValueByLowerCaseString(JourneyActionType.Undefined);

            switch (actionType)
            {
                case JourneyActionType.Dialogue:
                    return ParseDialogue(obj);

                case JourneyActionType.ChooseFaction:
                    return new JourneyChooseFactionAction();

                case JourneyActionType.BattleFinish:
                    return ParseBattleFinish(obj);

                case JourneyActionType.BattleDialogue:
                    return ParseBattleDialogue(obj);

                case JourneyActionType.JourneyFinishReward:
                    return new JourneyFinishRewardAction();

                case JourneyActionType.FinalDialogue:
                    return ParseFinalDialogue(obj);

                // Unknown and Undefined types produce null rather than an exception, so the
                // returned action may be null.
                default:
                    return null;
            }
        }

        private static JourneyBattleDialogueAction ParseBattleDialogue(IObject obj)
        {
            IObject data = obj.GetObjectOrArray("data");
            // int.Parse throws FormatException for anything that is not a whole number; for
            // example "12" becomes 12, but "12a" throws.
            int stepId = int.Parse(data.GetString("battleStepId")); // Попадает строка а не int, парсим сами
            string charName = data.GetString("character");
            string text = data.GetString("text");
            return new JourneyBattleDialogueAction(charName, text, stepId);
        }

        private static JourneyDialogueAction ParseDialogue(IObject obj)
        {
            IObject data = obj.GetObjectOrArray("data");
            string charName = data.GetString("character");
            string text = data.GetString("text");
            return new JourneyDialogueAction(charName, text);
        }

        private static JourneyFinalDialogueAction ParseFinalDialogue(IObject obj)
        {
            IObject data = obj.GetObjectOrArray("data");
            string charName = data.GetString("character");
            string text = data.GetString("text");
            return new JourneyFinalDialogueAction(charName, text);
        }

        private static JourneyBattleFinishAction ParseBattleFinish(IObject obj)
        {
            // The win and lose outcomes are separate objects under "data", each with its own
            // "character" and "text". They are passed on in win-then-lose order.
            IObject data = obj.GetObjectOrArray("data").GetObject("win");
            IObject loseData = obj.GetObjectOrArray("data").GetObject("lose");
            string charName = data.GetString("character");
            string text = data.GetString("text");
            string loseCharName = loseData.GetString("character");
            string loseText = loseData.GetString("text");
            return new JourneyBattleFinishAction(charName, text, loseCharName, loseText);
        }
        

        public JourneyAcionFactory() { }
    }
}
