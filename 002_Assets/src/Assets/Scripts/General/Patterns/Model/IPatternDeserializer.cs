/*
 * Reads a pattern's width, height, entry point, a given number of cells and its moves.
 */
using System.Collections.Generic;

namespace M3.AI
{
    public interface IPatternDeserializer
    {
        int ReadWidth();

        int ReadHeight();

        int ReadEntryPoint();

        PatternCell[] ReadCells(int cellsCount);

        IList<Move> ReadMoves();
    }
}
