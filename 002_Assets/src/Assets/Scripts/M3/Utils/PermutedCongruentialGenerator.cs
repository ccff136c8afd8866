using System;

namespace M3.Utils
{
    /// <summary>
    /// A permuted congruential generator with a 32-bit state (PCG RXS-M-XS 32/32): the state is the seed that the
    /// server and the client share, so both draw the same numbers.
    /// </summary>
    public sealed class PermutedCongruentialGenerator
    {
        private const uint MULTIPLIER = 747796405u;
        private const uint INCREMENT = 2891336453u;

        private uint _state;

        public PermutedCongruentialGenerator(int seed)
        {
            _state = unchecked((uint)seed);
        }

        /// <summary> A number in [min, max], both ends included. </summary>
        public int Next(int min, int max)
        {
            if (max < min)
                throw new ArgumentOutOfRangeException("max");
            uint range = unchecked((uint)(max - min) + 1u);
            return min + (int)(NextUInt() % range);
        }

        public int GetCurrentState()
        {
            return unchecked((int)_state);
        }

        public void SetCurrentState(int state)
        {
            _state = unchecked((uint)state);
        }

        private uint NextUInt()
        {
            _state = unchecked(_state * MULTIPLIER + INCREMENT);
            uint word = unchecked(((_state >> (int)((_state >> 28) + 4u)) ^ _state) * 277803737u);
            return (word >> 22) ^ word;
        }
    }
}
