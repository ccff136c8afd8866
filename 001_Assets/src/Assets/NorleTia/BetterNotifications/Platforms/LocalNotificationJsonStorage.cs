/*
 * Stores notification records as a JSON array in a file under the persistent data path. Loading
 * reads and deserializes the whole file and returns an empty list when there is no path, no file
 * or no text. Saving overwrites the file with every record, and a write error is logged rather
 * than thrown. Dates are written with DateTime.ToString() and read back by trying the current
 * culture and then the invariant culture. A missing expiry is stored as the literal string "null".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using NorleTia.JSON;

using JetBrains.Annotations;

namespace NorleTia.BetterNotifications {
    public class LocalNotificationJsonStorage : ILocalNotificationStorage {
        private readonly string _fileName;

        public LocalNotificationJsonStorage(string fileName = "better_localNotifications.json") {
            // When the path is null or empty, Load returns an empty list and Save returns without
            // writing.
            _fileName = Platform.TryGetPathInPersistentDataPath(fileName);
        }

        #region ILocalNotificationStorage implementation

        public List<LocalNotificationInfo> LoadNotifications() {
            if (_fileName.IsNullOrEmpty()) {
                return new List<LocalNotificationInfo>();
            }

            if (!File.Exists(_fileName)) {
                return new List<LocalNotificationInfo>();
            }

            var text = File.ReadAllText(_fileName);
            if (text.IsNullOrEmpty()) {
                return new List<LocalNotificationInfo>();
            }

            // The text must deserialize to a list, and each element becomes a record through
            // DeserializeLocalNotifInfo. Read or parse exceptions here are not caught.
            var jarray = new JsonArray((System.Collections.IList)MiniJSON.Json.Deserialize(text));
            return jarray.ParseAsList(DeserializeLocalNotifInfo);
        }

        public void SaveNotifications(IList<LocalNotificationInfo> list) {
            if (_fileName.IsNullOrEmpty()) {
                return;
            }

            var json = new JsonArray();
            list.ForEach(x => json.Add(SerializeLocalNotofInfo(x)));

            // Only the write is guarded. A failed write is logged and swallowed, so the caller
            // cannot tell that it failed.
            try {
                File.WriteAllText(_fileName, json.ToString(true));
            } catch (Exception ex) {
                Log.WriteException(ex);
            }
        }

        private static LocalNotificationInfo DeserializeLocalNotifInfo(JsonObject obj) {
            var info = new LocalNotificationInfo {
                id = obj.GetInt("id"),
                title = obj.GetString("title"),
                message = obj.GetString("message"),
                when = ParseDate(obj.GetString("when")),
                silent = obj.GetBoolean("silent"),
                userData = obj.GetString("userData")
            };
            var expires = obj.GetString("expires");
            // Matches the literal that SerializeLocalNotofInfo writes when there is no expiry.
            if (expires == "null") {
                info.expires = null;
            } else {
                info.expires = ParseDate(expires);
            }

            return info;
        }

        private static DateTime ParseDate(string value) {
            DateTime result;
            // The current culture is tried first because values are written with
            // DateTime.ToString(), which formats with the current culture. If the invariant
            // fallback also fails, it throws a FormatException.
            if (DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.None, out result)) {
                return result;
            }
            return DateTime.Parse(value, CultureInfo.InvariantCulture);
        }

        private static JsonObject SerializeLocalNotofInfo(LocalNotificationInfo info) {
            var obj = new JsonObject();
            // The int id is written through the 64-bit setter and read back with GetInt.
            obj.SetInt64("id", info.id);
            obj.SetString("title", info.title);
            obj.SetString("message", info.message);
            obj.SetString("when", info.when.ToString());
            obj.SetBoolean("silent", info.silent);
            obj.SetString("expires", info.expires.HasValue ? info.expires.Value.ToString() : "null");
            obj.SetString("userData", info.userData);
            return obj;
        }

        #endregion


    }
}
