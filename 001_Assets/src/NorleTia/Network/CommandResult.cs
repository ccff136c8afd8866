/*
 * Reads one command's outcome from a reply dictionary: its id, status, error code, message,
 * warnings and data. Code and Message fall back to the nested data object when the top level lacks
 * them, and warnings and data are wrapped once and cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NorleTia.JSON;

namespace NorleTia.Network
{
    public class CommandResult : JsonObject
    {
        IList<CommandWarning> mWarnings;
        JsonObject mData;
        
        public CommandResult(IDictionary data) : base(data)
        {}

        /// <summary>
        /// Builds a result from scratch; the message is stored only when given, so otherwise
        /// Message falls back to data, which is absent here.
        /// </summary>
        public CommandResult(CommandStatus status, CommandCode code, String message = null) : this(new Hashtable(4))
        {
            Status = status;
            Code = code;
            if (message != null) {
                Message = message;
            }
        }

        /// <summary>
        /// Throws when the id is missing or not stored as a 64-bit integer.
        /// </summary>
        public Int64 Id
        {
            get {return (Int64)this["id"];}
        }

        /// <summary>
        /// Only the strings ok and error are recognised; anything else, including a missing status,
        /// reads as Undefined. Setting Undefined writes nothing, leaving any stored status
        /// unchanged.
        /// </summary>
        public CommandStatus Status
        {
            get {
                string mStatus = (String)this["status"];
                switch (mStatus) {
                    case "ok": return CommandStatus.Ok;
                    case "error": return CommandStatus.Error;
                }
                return CommandStatus.Undefined;
            }
            set {
                switch (value) {
                    case CommandStatus.Ok:
                        this["status"] = "ok";
                        break;
                    case CommandStatus.Error:
                        this["status"] = "error";
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the top-level value for key, otherwise the value from data when data has a code
        /// entry, otherwise null.
        /// </summary>
        object getByKey(object key)
        {
            if (Contains(key)) {
                return this[key];
            }
            if (data != null && data.Contains("code")) {
                return data[key];
            }
            return null;
        }
        
        /// <summary>
        /// An Ok status reads as ERR_SUCCESS whatever code is stored; otherwise a missing code
        /// reads as ERR_UNDEFINED. The setter stores the code as Int64.
        /// </summary>
        public CommandCode Code
        {
            get {
                var st = Status;
                if (st == CommandStatus.Ok) {
                    return CommandCode.ERR_SUCCESS;
                }
                var val = getByKey("code");
                if (val == null) {
                    return CommandCode.ERR_UNDEFINED;
                }
                return (CommandCode)val;
            }
            set {this["code"] = (Int64)value;}
        }

        /// <summary>
        /// Looks for the text at the top level, then in data under message, then under msg; null
        /// when none is present.
        /// </summary>
        public String Message
        {
            get {
                if (Contains("message")) {
                    return (String)this["message"];
                }
                if (data == null) {
                    return null;
                }
                if (data.Contains("message")) {
                    return (string)data["message"];
                }
                if (data.Contains("msg")) {
                    return (string)data["msg"];
                }
                return null;
            }
            set {this["message"] = value;}
        }
        
        /// <summary>
        /// A missing or empty warnings list returns null, so callers test for null rather than for
        /// an empty list; the converted list is cached after the first read.
        /// </summary>
        public IList<CommandWarning> warnings
        {
            get
            {
                if (mWarnings != null) {
                    return mWarnings;
                }
                if (!Contains("warnings")) {
                    return null;
                }
                var lst = (IList)this["warnings"];
                if (lst == null || lst.Count == 0) {
                    return null;
                }
                mWarnings = new List<CommandWarning>();
                foreach (IDictionary e in lst) {
                    mWarnings.Add(new CommandWarning(e));
                }
                return mWarnings;
            }
        }
        
        /// <summary>
        /// Wraps the raw data dictionary in a new JsonObject on first read and caches it; setting
        /// null clears both the cache and the key.
        /// </summary>
        public JsonObject data
        {
            get
            {
                if (mData != null) {
                    return mData;
                }
                if (Contains("data")) {
                    mData = new JsonObject ((IDictionary)this["data"]);
                    return mData;
                }
                return null;
            }
            set
            {
                mData = value;
                this["data"] = value;
                if (value == null) {
                    Remove("data");
                }
            }
        }
    }
}
