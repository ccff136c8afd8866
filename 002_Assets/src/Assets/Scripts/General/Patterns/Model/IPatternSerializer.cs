/*
 * Writes a pattern's width, height, entry point, cells and moves, the same parts
 * IPatternDeserializer reads.
 */
using System.Collections.Generic;

namespace M3.AI
{
    public interface IPatternSerializer
    {
        void WriteWidth(int value);

        void WriteHeight(int value);

        void WriteEntryPoint(int value);

        void WriteCells(IList<PatternCell> cells);

        void WriteMoves(IList<Move> moves);
    }
}
