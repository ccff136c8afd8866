/*
 * Pairs each *On action type with its *Off action type. GetOffEffect maps the seven types listed
 * in SpecialCardEffects to their counterparts, e.g. StunOn to StunOff. It returns Undefined for
 * every other value, including the *Off types themselves.
 */
using System;

namespace UI.UIActions
{
    [Obsolete("Use EffectTypes")]
    public static class UIActionTypeExtension
    {
        public static UIActionType GetOffEffect(
            this UIActionType actionType
        )
        {
            switch (actionType)
            {
                case UIActionType.PoisonOn:
                    return UIActionType.PoisonOff;
                case UIActionType.StunOn:
                    return UIActionType.StunOff;
                case UIActionType.ArmorOn:
                    return UIActionType.ArmorOff;
                case UIActionType.BuffOn:
                    return UIActionType.BuffOff;
                case UIActionType.VeteranOn:
                    return UIActionType.VeteranOff;
                case UIActionType.HideOn:
                    return UIActionType.HideOff;
                case UIActionType.ShieldHolyOn:
                    return UIActionType.ShieldHolyOff;
                // Every value outside the seven pairs lands here, so callers must handle Undefined
                // as "no off effect".
                default:
                    return UIActionType.Undefined;
            }
        }

        public static readonly UIActionType[] SpecialCardEffects =
        {
            UIActionType.PoisonOn,
            UIActionType.StunOn,
            UIActionType.ArmorOn,
            UIActionType.BuffOn,
            UIActionType.VeteranOn,
            UIActionType.HideOn,
            UIActionType.ShieldHolyOn
        };
    }
}
