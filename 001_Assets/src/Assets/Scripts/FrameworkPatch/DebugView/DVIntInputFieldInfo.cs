/*
 * Integer-only input field description. intInput reads the typed text as an int, giving 0 for
 * empty text and for anything int.TryParse rejects, such as a lone "-".
 */
using UnityEngine;
using UnityEngine.UI;

namespace DebugView
{
    public class DVIntInputFieldInfo : DVInputFieldInfo
    {
        public DVIntInputFieldInfo(int fontSize, Color textColor, string placeholderText = null) :
            base(fontSize, textColor, InputField.ContentType.IntegerNumber, placeholderText) {}

        public int intInput => InputToInt(inputText);

        public static int InputToInt(string str)
        {
            if (string.IsNullOrEmpty(str))
                return 0;
            
            if (int.TryParse(str, out int result))
                return result;

            return 0;
        }
    }
}
