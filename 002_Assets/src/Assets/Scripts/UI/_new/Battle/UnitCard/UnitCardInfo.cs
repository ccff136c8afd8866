/*
 * Fills the card's description label. Setup takes the selection unit's parameters as the source of
 * numbers when present, else the unit info; the description itself always comes from the unit
 * info. When that description is the string "0", the text is built from ability titles. Their
 * placeholders are replaced by numbers, coloured when the current value differs from the base.
 */
using System.Text;
using Model;
using Model.Impl.BattleEventArgs;
using UnityEngine;

namespace UI.Battle.UnitCard {
    public class UnitCardInfo : UnitCardElement {
        /// <summary>
        /// Colour markup for the label: green when the current value is above the base, red when
        /// below.
        /// </summary>
        private const string RED_TEMPLATE = "[FF0000]*{0}*[-]";
        private const string GREEN_TEMPLATE = "[00FF00]*{0}*[-]";

        private const string DOUBLE_ATTACK_TEMPLATE = "{double_attack}";
        private const string ATTACK_BASE_TEMPLATE = "{attack_base}";
        private const string ATTACK_TEMPLATE = "{attack}";
        private const string HEAL_TEMPLATE = "{heal}";

        public UILabel Label;

        private IUnitCoreParameters _info;

        private UnitParameters _selectionUnitParameters;

        public override void Setup(UnitCardData cardData) {
            _info = (IUnitCoreParameters)cardData.selectionUnitData ?? cardData.info;
            _selectionUnitParameters = cardData.selectionUnitData;
            FillDescription(cardData.info);
        }

        private void FillDescription(IUnitInfo info) {
            if (info.description == "0") {
                var stringBuilder = new StringBuilder();
                foreach (var ability in info.abilities) {
                    // Each ability title gets its own line, and every title after the first is
                    // prefixed with a space, so abilities "A" and "B" become "A", newline, " B",
                    // newline.
                    if (stringBuilder.Length != 0) {
                        stringBuilder.Append(" ");
                    }
                    stringBuilder.AppendLine(FindAndColorParams(ability.title));
                }
                Label.text = stringBuilder.ToString();
            } else {
                Label.text = info.description;
            }
        }

        /// <summary>
        /// Placeholders are handled in a fixed order: attack, double attack, heal, base attack.
        /// "{attack}" is not a substring of "{attack_base}", so the two do not clash.
        /// </summary>
        private string FindAndColorParams(string abilityTitle) {
            var outputString = abilityTitle;
            if (outputString.Contains(ATTACK_TEMPLATE)) {
                outputString = ProcessFormatting(ParamType.Attack, outputString.Split(new[] { ATTACK_TEMPLATE }, System.StringSplitOptions.None));
            }
            if (outputString.Contains(DOUBLE_ATTACK_TEMPLATE)) {
                outputString = ProcessFormatting(ParamType.DoubleAttack, outputString.Split(new[] { DOUBLE_ATTACK_TEMPLATE }, System.StringSplitOptions.None));
            }
            if (outputString.Contains(HEAL_TEMPLATE)) {
                outputString = ProcessFormatting(ParamType.Heal, outputString.Split(new[] { HEAL_TEMPLATE }, System.StringSplitOptions.None));
            }
            if (outputString.Contains(ATTACK_BASE_TEMPLATE)) {
                outputString = ProcessFormatting(ParamType.AttackBase, outputString.Split(new[] { ATTACK_BASE_TEMPLATE }, System.StringSplitOptions.None));
            }
            return outputString;
        }

        private string ProcessFormatting(ParamType type, string[] splitted) {
            var stringBuilder = new StringBuilder();
            // Rebuilds the title from the first two pieces of the split, the text before the
            // placeholder and the text after it, with the value between. Example: "Deals {attack}
            // damage" with base 5 and current 7 gives "Deals [00FF00]*7*[-] damage"; equal values
            // give plain "Deals 5 damage".
            stringBuilder.Append(splitted[0]);
            switch (type) {
                case ParamType.DoubleAttack:
                    // Double attack is twice the source's base attack and is never coloured.
                    stringBuilder.Append(_info.attackBase * 2);
                    break;
                case ParamType.Attack:
                    stringBuilder.Append(ColorizeValue(_selectionUnitParameters == null ? _info.attackBase : _selectionUnitParameters.attackBase,
                                                       _selectionUnitParameters == null ? _info.attack : _selectionUnitParameters.attack));
                    break;
                case ParamType.AttackBase:
                    stringBuilder.Append(_info.attackBase);
                    break;
                case ParamType.Heal:
                    stringBuilder.Append(ColorizeValue(_selectionUnitParameters == null ? _info.healBase : _selectionUnitParameters.healBase,
                                                       _selectionUnitParameters == null ? _info.heal : _selectionUnitParameters.heal));
                    break;
            }
            stringBuilder.Append(splitted[1]);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Equal values print the base as plain text; otherwise the current value is wrapped in
        /// green or red.
        /// </summary>
        private string ColorizeValue(int baseValue, int currentValue) {
            if (baseValue == currentValue) {
                return baseValue.ToString();
            }
            return string.Format(currentValue > baseValue ? GREEN_TEMPLATE : RED_TEMPLATE, currentValue);
        }

        private enum ParamType {
            Heal,
            Attack,
            AttackBase,
            DoubleAttack
        }
    }
}
