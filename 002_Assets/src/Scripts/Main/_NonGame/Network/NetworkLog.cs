/*
 * Traces JSON-RPC traffic through Log.Trace as a timestamp, a direction and the method names, with
 * a hint from the builder registered for that method in SetupHints. A request is parsed as one
 * object and a response as an array of objects, so a batch response lists every method, separated
 * by commas. Messages containing "ping" or "countOnline" are skipped, as is everything while
 * enable is false. The constructor moves the previous log file aside.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using NorleTia;
using NorleTia.JSON;
using MiniJSON;

namespace Networking
{
    public class NetworkLog
    {
        private const string LOG_FILE_NAME = "network_log.txt";
        /// <summary>
        /// The {0} placeholder is filled with the previous log's last-access time, converted to a
        /// long by TimeUtils.
        /// </summary>
        private const string OLD_LOG_FILE_NAME = "network_log_old_{0}.txt";

        private readonly string _file;
        private readonly Dictionary<string, INetworkLogHintBuilder> _hintBuilders = new Dictionary<string, INetworkLogHintBuilder>();
        public bool enable { get; set; }

        public NetworkLog()
        {
            _file = Platform.TryGetPathInPersistentDataPath(LOG_FILE_NAME);
            var oldFile = Platform.TryGetPathInPersistentDataPath(OLD_LOG_FILE_NAME);

            if (File.Exists(_file))
            {
                // The old copy is named after the previous file's last access time. Because
                // File.Copy is called with overwrite set, two logs with the same timestamp end up
                // as one file.
                var toFile = string.Format(oldFile, TimeUtils.ToTimeStampAsLong(File.GetLastAccessTime(_file)));
                try
                {
                    File.Copy(_file, toFile, true);
                    // The file is copied and then truncated. An IOException at either step is
                    // ignored, which leaves the log either untouched or copied but not emptied.
                    File.WriteAllText(_file, string.Empty, Encoding.UTF8);
                }
                catch (IOException)
                {
                }
            }
        }

        public void SetupHints(params INetworkLogHintBuilder[] builders)
        {
            _hintBuilders.Clear();
            // Builders are keyed by their method, so two builders for the same method make
            // Dictionary.Add throw.
            builders.ForEach(x => _hintBuilders.Add(x.method, x));
        }

        private IEnumerable<string> ExtractMethodNamesFromRequest(string jsonFormattedText)
        {
            var obj = new JsonObject(jsonFormattedText);
            yield return ExtractMethodInfo(obj);
        }

        private string TryGetHint(string method, JsonObject jsonObject)
        {
            var methodParams = jsonObject.GetObject("params");
            // A message without a params object gets no hint, and the log shows its bare method
            // name.
            if (methodParams == null)
                return null;
            var methodHint = _hintBuilders.GetValue<string, INetworkLogHintBuilder>(method, null);
            return methodHint == null ? null : methodHint.BuildHint(methodParams);
        }

        private string ExtractMethodInfo(JsonObject obj)
        {
            var method = obj.GetString("method");
            var hint = TryGetHint(method, obj);

            // For example, "client.battle.doAction" with action "move" is logged as
            // client.battle.doAction(move).
            if (hint.IsNullOrEmpty())
                return method;

            return method + "(" + hint + ")";
        }

        private IEnumerable<string> ExtractMethodNamesFromResponse(string jsonFormattedText)
        {
            // The text is parsed with MiniJSON and converted to a JsonArray, and each object in it
            // adds one method entry.
            var obj = JsonArray.FromObject(MiniJSON.Json.Deserialize(jsonFormattedText));
            foreach (var jsonObject in obj.AsObjects())
                yield return ExtractMethodInfo(jsonObject);
        }

        private static string GetCurrentTime()
        {
            return DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        public void LogConnect(System.Uri uri)
        {
            var builder = new StringBuilder();
            builder.AppendFormat(GetCurrentTime());
            builder.AppendLine();
            builder.AppendFormat("connect:  {0}", uri);
            var stringToSave = builder.ToString();
            Log.Trace(stringToSave);
        }

        /// <summary>
        /// Calls to this method are compiled only when UNITY_EDITOR is defined.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        private void AppendAllText(string text)
        {
            try
            {
                File.AppendAllText(_file, text, Encoding.UTF8);
            }
            catch (IOException)
            {
            }
        }


        public void LogRequest(string jsonFormattedText)
        {
            if (!NeedTrace(jsonFormattedText))
                return;
            var methodNames = StringUtils.Join(ExtractMethodNamesFromRequest(jsonFormattedText).ToList(), ", ");
            LogData("request", methodNames, jsonFormattedText);
        }

        public void LogResponse(string jsonFormattedText)
        {
            if (!NeedTrace(jsonFormattedText))
                return;
            var methodNames = StringUtils.Join(ExtractMethodNamesFromResponse(jsonFormattedText).ToList(), ", ");
            LogData("response", methodNames, jsonFormattedText);
        }

        private void LogData(string type, string names, string logData)
        {
            var builder = new StringBuilder(128);
            builder.AppendFormat(GetCurrentTime());
            builder.AppendLine();
            builder.AppendFormat("{0}: {1}", type, names);
            builder.AppendLine();
            Log.Trace(builder.ToString());
        }

        private bool NeedTrace(string message)
        {
            // These are substring checks on the raw text, so a message that contains either word
            // in any field is skipped.
            if (message.Contains("ping"))
                return false;
            if (message.Contains("countOnline"))
                return false;
            return enable;
        }
    }
}
