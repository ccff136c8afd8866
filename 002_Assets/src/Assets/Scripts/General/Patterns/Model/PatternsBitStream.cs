/*
 * Stores a whole list of patterns on one BitStream as a 32-bit count followed by each pattern's
 * fields back to back. Reading starts at the stream's current position and consumes exactly the
 * fields written, in the same order.
 */
using System.Collections.Generic;
using BKSystem.IO;

namespace M3.AI
{
    public class PatternsBitStream
    {
        private readonly BitStream _bitStream;

        public PatternsBitStream(BitStream bitStream) {
            _bitStream = bitStream;
        }
        
        public void SerializeAll(IList<Pattern> patterns) {
            var patternSerializer = new PatternBitStreamSerializer(_bitStream);
            patternSerializer.WriteCount(patterns.Count);
            
            foreach (var pattern in patterns) {
                pattern.SerializeTo(patternSerializer);
            }
        }
        
        /// <summary>
        /// A count larger than the number of stored patterns ends in EndOfStreamException from the
        /// deserializer.
        /// </summary>
        public List<Pattern> DeserializeAll() {
            var patternDeserializer = new PatternBitStreamDeserializer(_bitStream);
            var count = patternDeserializer.ReadCount();
            var result = new List<Pattern>(count);
            
            for (int i = 0; i < count; ++i)
                result.Add(new Pattern(patternDeserializer));

            return result;
        }
    }
}
