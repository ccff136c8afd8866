/*
 * Represents one outgoing command as a JSON object with cmd, id, time and data fields. Ids come
 * from a static generator shared by all commands, by default a counter starting at 1, which
 * SetupIdGenerator can replace.
 */
using System;
using NorleTia.JSON;

namespace NorleTia.Network
{
    public class Command : JsonObject
    {
        class DefaultSequentalIdGenerator : ISequentalIdGenerator
        {
            long mId;

            public DefaultSequentalIdGenerator()
            {
            }

            public long GetNextId()
            {
                // Increments before returning, so the first id is 1; checked arithmetic throws
                // OverflowException past long.MaxValue instead of wrapping.
                return checked(++mId);
            }
        }
        
        const String FIELD_CMD  = "cmd";
        const String FIELD_ID   = "id";
        const String FIELD_TIME = "time";
        const String FIELD_DATA = "data";
        const String FIELD_SIGN = "sign";
        
        static ISequentalIdGenerator _idSequence = new DefaultSequentalIdGenerator();

        protected Command(JsonObject data)
        {
            if (data == null) {
                throw new ArgumentNullException();
            }
            
            // Time is stored here, before the public constructor reads it for the signature.
            Id   = _idSequence.GetNextId();
            Time = DateTime.Now;
            Data = data;
        }

        public Command(String command, JsonObject data = null) : this(data ?? new JsonObject())
        {
            Name = command;
            
            // When the data carries a sign field, it is replaced by the MD5 digest of that value
            // followed by this command's time string, so the signature covers the stored time.
            if (Data.Contains(FIELD_SIGN)) {
                var sign = (string)Data[FIELD_SIGN] + (string)this[FIELD_TIME];
                Data[FIELD_SIGN] = Digest.MD5(sign);
            }
        }

        public Command(String command, Object data) : this(command, FromObject(data))
        {
        }

        /// <summary>
        /// Affects only commands created afterwards; ids already assigned stay as they are.
        /// </summary>
        public static void SetupIdGenerator(ISequentalIdGenerator generator)
        {
            if (generator == null) {
                throw new ArgumentNullException("generator");
            }
            
            _idSequence = generator;
        }

        public String Name
        {
            get {return (String)this[FIELD_CMD];}
            private set {this[FIELD_CMD] = value;}
        }

        public Int64 Id
        {
            get {return (Int64)this[FIELD_ID];}
            private set {this[FIELD_ID] = value;}
        }

        /// <summary>
        /// The getter is private; the value is stored as the server date string.
        /// </summary>
        public DateTime Time
        {
            private get {
                var val_time = (String)this[FIELD_TIME];
                return StringConverter.ServerDateFromString (val_time);
            }
            set {this[FIELD_TIME] = StringConverter.ServerDateToString (value);}
        }

        public JsonObject Data
        {
            get {return (JsonObject)this[FIELD_DATA];}
            set {this[FIELD_DATA] = value;}
        }
    }
}
