/*
 * Serves a queue of preset colors first and defers to a fallback generator once the queue is
 * empty. The reported state is the fallback's alone, so queued colors are not part of it.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace M3
{
    public class ColorGeneratorWithNextColors : INewColorGenerator
    {
        private readonly INewColorGenerator _colorGenerator;
        private Queue<Colors> _colors;

        public ColorGeneratorWithNextColors([NotNull] Colors[] colors, [NotNull] INewColorGenerator fallbackColorGenerator)
        {
            if (colors == null) throw new ArgumentNullException("colors");
            if (fallbackColorGenerator == null) throw new ArgumentNullException("fallbackColorGenerator");
            if (colors.Length == 0) throw new ArgumentException("Value cannot be an empty collection.", "colors");
            _colors = new Queue<Colors>(colors);
            _colorGenerator = fallbackColorGenerator;
        }

        public Colors GetNextColor()
        {
            if (_colors.Count != 0) return _colors.Dequeue();
            return _colorGenerator.GetNextColor();
        }

        public int GetCurrentState()
        {
            return _colorGenerator.GetCurrentState();
        }

        public INewColorGenerator Clone()
        {
            // SetNextColors then sets the clone's queue to the colors still queued here, in
            // dequeue order, and the fallback is cloned as well, so both serve the same upcoming
            // colors independently.
            var clone = new ColorGeneratorWithNextColors(new Colors[1], _colorGenerator.Clone());
            clone.SetNextColors(_colors.ToArray());
            return clone;
        }

        public void SetNextColors(Colors[] nextColors)
        {
            _colors = new Queue<Colors>(nextColors);
        }
    }
}
