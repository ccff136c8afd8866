/*
 * Lets IsNullOrEmpty be called as an extension on a string, including on a null reference.
 */
using JetBrains.Annotations;

namespace System
{
    public static class Extension {

        [ContractAnnotation("null => true")]
        public static bool IsNullOrEmpty(this String text) {
            return String.IsNullOrEmpty (text);
        }
    }
}
