using System;

namespace jsonrpc.v2
{
    public interface IJsonFormatter
    {
        NorleTia.IObject CreateEmptyJsonObject();
        NorleTia.IArray CreateEmptyJsonArray();

        /// <summary> Может выбросить исключение </summary>
        NorleTia.IObject ToJsonObject(object obj);

        /// <summary>
        /// Может выбросить исключения Newtonsoft.Json.JsonReaderException или System.Exception
        /// </summary>
        NorleTia.ObjectOrArray Deserialize(string jsonString);

        /// <summary>
        /// Accepts only objects, so a top-level array cannot be serialized here, though Deserialize
        /// may return one.
        /// </summary>
        string Serialize(NorleTia.IObject obj);
    }
}
