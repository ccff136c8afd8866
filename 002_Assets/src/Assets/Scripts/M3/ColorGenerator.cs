/*
 * Produces random colors from a fixed palette using a seeded generator, and exposes that
 * generator's state so a sequence can be saved, restored or forked through Clone.
 */
using System;
using JetBrains.Annotations;

namespace M3
{
    public class ColorGenerator : INewColorGenerator
    {
        private readonly Colors[] _colors;
        private readonly Utils.PermutedCongruentialGenerator _rand;

        public ColorGenerator(int seed, [NotNull] params Colors[] colors)
        {
            if (colors == null) throw new ArgumentNullException("colors");
            // Palettes of fewer than two colors are rejected.
            if (colors.Length == 0) throw new ArgumentException("Value cannot be an empty collection.", "colors");
            if (colors.Length == 1) throw new ArgumentException("Value cannot be collection with one element.", "colors");
            _rand = new Utils.PermutedCongruentialGenerator(seed);;
            _colors = colors;
        }

        public Colors[] colors
        {
            get { return _colors; }
        }

        public Colors GetNextColor()
        {
            return _colors[_rand.Next(0, _colors.Length-1)];
        }

        public int GetCurrentState()
        {
            return _rand.GetCurrentState();
        }

        public INewColorGenerator Clone()
        {
            // The clone gets a copy of the palette and is seeded with this generator's current
            // state, so later draws on either one leave the other's state unchanged.
            return new ColorGenerator(_rand.GetCurrentState(), (Colors[]) _colors.Clone());
        }

        public void SetCurrentState(int state)
        {
            _rand.SetCurrentState(state);
        }
    }
}
