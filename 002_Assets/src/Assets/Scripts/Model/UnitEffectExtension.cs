/*
 * Reads the integer "value" parameter of an effect. GetValue throws when it cannot, while
 * ContainsValue reports the same conditions as false, so a true result means GetValue will
 * succeed.
 */
using System;

namespace Model
{
    public static class UnitEffectExtension
    {
        public static int GetValue(this IEffect effect)
        {
            if (effect == null) 
                throw new ArgumentNullException ("effect");

            if (effect.type == EffectTypes.Undefined) 
                throw new ArgumentException ("Unefined effect: " + effect.typeString);

            if (effect.parameters == null) 
                throw new ArgumentException ("Parameters is null in effect: " + effect.type);

            // int.MinValue marks a missing key, so an actual value of int.MinValue is reported as
            // missing too.
            var value = effect.parameters.GetInt ("value", int.MinValue);
            if (value == int.MinValue) 
                throw new ArgumentException ("Effect does not have params.value");

            return value;
        }

        public static bool ContainsValue(this IEffect effect)
        {
            // A null effect still throws here rather than returning false.
            if (effect == null)
                throw new System.ArgumentNullException("effect");

            if (effect.type == EffectTypes.Undefined)
                return false;

            if (effect.parameters == null)
                return false;

            var value = effect.parameters.GetInt("value", int.MinValue);

            return value != int.MinValue;
        }
    }
}
