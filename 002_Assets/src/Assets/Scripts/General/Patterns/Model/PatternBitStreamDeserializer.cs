/*
 * Reads patterns from a BitStream as fixed-width fields: a 32-bit count, 3-bit width and height, a
 * 6-bit entry point, 2 bits per cell, a 4-bit move count and 2 bits per move. The Pattern
 * deserializing constructor fixes the order in which these are called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BKSystem.IO;

namespace M3.AI
{
    public class PatternBitStreamDeserializer : IPatternDeserializer
    {
        private readonly BitStream _bitStream;

        public PatternBitStreamDeserializer(BitStream bitStream) {
            _bitStream = bitStream;
        }
        
        public int ReadCount() {
            return Read(32);
        }

        public int ReadWidth() {
            return Read(3);
        }

        public int ReadHeight() {
            return Read(3);
        }

        public int ReadEntryPoint() {
            return Read(6);
        }
        
        public PatternCell[] ReadCells(int cellsCount) {
            PatternCell[] result = new PatternCell[cellsCount];
            
            for (int i = 0; i != cellsCount; ++i) { 
                result[i] = (PatternCell)Read(2);
            }
            
            return result;
        }

        public IList<Move> ReadMoves() {
            var count = Read(4);
            Move[] result = new Move[count];
            
            for (int i = 0; i != count; ++i) { 
                result[i] = Move.fromDirection(ByteToDirection(Read(2)));
            }
            
            return result;
        }

        /// <summary>
        /// The inverse of the serializer's DirectionToByte: 0 Up, 1 Down, 2 Left, 3 Rigth.
        /// </summary>
        private static Direction ByteToDirection(int value) {
            switch (value) {
                case 0 : return Direction.Up;
                case 1 : return Direction.Down;
                case 2 : return Direction.Left;
                case 3 : return Direction.Rigth;
                default:
                    throw new ArgumentOutOfRangeException("value");
            }
        }

        /// <summary>
        /// A short read means the stream ran out mid-field, so it throws EndOfStreamException
        /// instead of returning a partial value.
        /// </summary>
        private int Read(int bitsToRead) {
            var returnReaded = _bitStream.Read(out var result, 0, bitsToRead);
            if(returnReaded != bitsToRead) throw new EndOfStreamException();
            
            return result;
        }
    }
}
