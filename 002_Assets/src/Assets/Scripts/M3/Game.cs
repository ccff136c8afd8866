/*
 * Owns a private copy of the field plus a color generator and applies moves to them. Collapse runs
 * the cascade: find runs of three, clear them to Undefined, let colors fall, and refill the gaps
 * from the generator. Each pass is recorded as a GameTurn, repeating until no runs remain. Clone
 * copies the field and clones the generator, so the copy plays on without touching this game.
 */
using System;
using JetBrains.Annotations;

namespace M3
{
    public class Game
    {
        /// <summary>
        /// Caps the cascade passes; if runs still remain after this many, Collapse throws.
        /// </summary>
        const int MAX_ITERATIONS = 50;

        public Game([NotNull] Field field, [NotNull] INewColorGenerator colorGenerator)
        {
            if (field == null) throw new ArgumentNullException("field");
            if (colorGenerator == null) throw new ArgumentNullException("colorGenerator");
            this.field = new Field(field);
            this.colorGenerator = colorGenerator;
        }

        public INewColorGenerator colorGenerator { get; private set; }

        public Field field { get; private set; }

        public void Move(M3.Move move)
        {
            move.ApplyTo(field);
        }

        public GameTurns MoveAndCollapse(M3.Move move)
        {
            move.ApplyTo(field);
            return Collapse();
        }

        public GameTurns Collapse()
        {
            GameTurns turns = null;
            for (var i = 0; i!=MAX_ITERATIONS; i++)
            {
                var matches = MatchFinder.FindMatches(field, 3);
                // Returns null when the first pass finds nothing, so a move that makes no match
                // yields no turns.
                if (matches == null) return turns;
                field.ClearSomePoints(matches.ContainsPoint, Colors.Undefined);
                var collapse = Collapser.CollapseUpToDown(field);
                var createdColors = field.Fill(colorGenerator);
                if (turns == null) turns = new GameTurns();
                turns.AddTurn(matches, collapse, createdColors);
            }
            if (MatchFinder.FindMatches(field, 3)!=null)
                throw new InvalidOperationException("Can't complete move, may be to fiew colors.");
            return turns;
        }

        public void ChangeColors(Fill colorChangeInfo)
        {
            foreach (var element in colorChangeInfo)
            {
                field[element.point] = element.color;
            }
        }

        public Game Clone()
        {
            return new Game(field, colorGenerator.Clone());
        }

        public void SetNextGeneratedColors(Colors[] nextColors)
        {
            // Queued colors go in front of the current generator; calling again replaces the queue
            // instead of stacking wrappers.
            var nextColorGenerator = colorGenerator as ColorGeneratorWithNextColors;
            if (nextColorGenerator != null)
            {
                nextColorGenerator.SetNextColors(nextColors);
                return;
            }
            colorGenerator = new ColorGeneratorWithNextColors(nextColors, colorGenerator);
        }
    }
}
