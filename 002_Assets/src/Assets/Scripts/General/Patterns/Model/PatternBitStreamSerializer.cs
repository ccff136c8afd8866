/*
 * Writes pattern fields into a BitStream at the widths the bit-stream deserializer expects: 3 bits
 * per dimension, 6 for the entry point, 2 per cell, 4 for the move count and 2 per move. Range
 * checks throw ArgumentOutOfRangeException for values that would not fit their field.
 */
using System;
using System.Collections.Generic;
using BKSystem.IO;

namespace M3.AI
{
    public class PatternBitStreamSerializer : IPatternSerializer
    {
        private readonly BitStream _bitStream;

        public PatternBitStreamSerializer(BitStream bitStream) {
            _bitStream = bitStream;
        }

        /// <summary>
        /// Paired with ReadCount, which reads the value back as 32 bits.
        /// </summary>
        public void WriteCount(int value) {
            _bitStream.Write(value);
        }

        public void WriteWidth(int value) {
            WriteDimension(value);
        }

        public void WriteHeight(int value) {
            WriteDimension(value);
        }

        public void WriteEntryPoint(int value) {
            if (value > 0b_111_111) throw new ArgumentOutOfRangeException("value","Value needed more than 6 bits.");
            if (value < 0) throw new ArgumentOutOfRangeException("value","Value too small.");
            _bitStream.Write(value,0,6);
        }

        /// <summary>
        /// Each cell is cast to byte and only 2 bits are written, so just the low two bits of the
        /// enum value survive.
        /// </summary>
        public void WriteCells(IList<PatternCell> cells) {
            foreach (var cell in cells) _bitStream.Write((byte)cell,0,2);
        }

        public void WriteMoves(IList<Move> moves) {
            // Up to 15 moves fit in 4 bits; a 16th would not fit.
            if (moves.Count > 0b_1111) throw new ArgumentOutOfRangeException("moves","Count of moves not fitted in 4 bits");
            
            _bitStream.Write(moves.Count,0,4);
            moves.ForEach(move => 
                _bitStream.Write(DirectionToByte(move.direction), 0,2)
            );
        }
        private static  byte DirectionToByte(Direction dir) {
            if (dir == Direction.Up   ) return 0;
            if (dir == Direction.Down ) return 1;
            if (dir == Direction.Left ) return 2;
            if (dir == Direction.Rigth) return 3;
            throw new ArgumentOutOfRangeException("dir",dir,null);
        }
        
        /// <summary>
        /// Allows 1..7, the range that fits in 3 bits without using 0.
        /// </summary>
        private void WriteDimension(int value) {
            if (value > 0b_111) throw new ArgumentOutOfRangeException("value","Value needed more than 3 bits.");
            if (value < 1) throw new ArgumentOutOfRangeException("value","Value too small.");
            _bitStream.Write(value,0, 3);
        }
    }
}
