using System;

namespace NorleTia
{
    /// <summary> The integers strictly between min and max (a serialized setting). </summary>
    [Serializable]
    public struct IntOpenInterval
    {
        public int min;
        public int max;

        public bool IsInRange(int value)
        {
            return value > min && value < max;
        }
    }
}
