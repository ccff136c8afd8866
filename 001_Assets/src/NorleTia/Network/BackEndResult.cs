/*
 * Wraps a backend reply dictionary and gives typed, cached access to its commands list and fatal
 * error; the second constructor builds a reply holding only a fatal error, which request code uses
 * to report failures detected on the client.
 */
using System;
using System.Collections;
using NorleTia.JSON;
using System.Globalization;

namespace NorleTia.Network
{
    public class BackEndResult : JsonObject
    {
        CommandsResult mResult;
        CommandResult  mFatal;

        public BackEndResult(IDictionary data) : base(data)
        {}
        
        /// <summary>
        /// Starts from an empty dictionary and stores a new fatal error CommandResult with the
        /// given status, code and message.
        /// </summary>
        public BackEndResult(CommandStatus status, CommandCode code, String message) : this(new Hashtable(1))
        {
            fatalError = new CommandResult(status, code, message);
        }
        
        /// <summary>
        /// Returns the value when stored as a double, parses it with invariant culture when it is a
        /// string ("0.25" gives 0.25), and returns 0 for a missing key or any other type.
        /// </summary>
        public double timeExecTotal {
            get {
                if (!Contains("timeExecTotal")) {
                    return 0;
                }
            
                var val = this["timeExecTotal"];
                if (val is double) {
                    return (double)val;
                }
            
                double result;
                if (val is string && 
                    Double.TryParse(val.ToString(), NumberStyles.Float, NumberFormatInfo.InvariantInfo, out result)) {
                    return result;
                }
            
                return 0;
            }
        }
        
        /// <summary>
        /// The commands list is wrapped once and cached; the setter updates both the cache and the
        /// dictionary, removing the key when set to null.
        /// </summary>
        public CommandsResult result
        {
            get {
                if (mResult != null) {
                    return mResult;
                }
                if (!Contains("commands")) {
                    return null;
                }
                mResult = new CommandsResult ((IList)this["commands"]);
                return mResult;
            }
            set {
                mResult = value;
                this["commands"] = value;
                if (value == null) {
                    Remove("commands");
                }
            }
        }
        
        /// <summary>
        /// Read and cached the same way as result, from the fatalError key.
        /// </summary>
        public CommandResult fatalError
        {
            get {
                if (mFatal != null) {
                    return mFatal;
                }
                if (!Contains("fatalError")) {
                    return null;
                }
                mFatal = new CommandResult ((IDictionary)this["fatalError"]);
                return mFatal;
            }
            set {
                mFatal = value;
                this["fatalError"] = value;
                if (value == null) {
                    Remove("fatalError");
                }
            }
        }
    }
}
