/*
 * Persists exception records as one JSON array in a file under the persistent data path.
 * AddToStore rewrites the whole file with the record appended, Store overwrites it, Restore reads
 * it back and Clear deletes it. When no path could be resolved, every operation does nothing and
 * Restore returns an empty list.
 */
namespace ErrorHandling
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using JetBrains.Annotations;
    using NorleTia;
    using MiniJSON;

    public class ExceptionsStorage
    {
        #region Constants

        /// <summary>
        /// 10 * 1024 * 1024 = 10,485,760 bytes; checked before appending, so one record can push
        /// the file past it.
        /// </summary>
        private const long MAX_BUFFER_SIZE = 10*1024*1024;

        #endregion

        #region Fields

        private readonly string _fullPathToFile;

        #endregion

        #region Constructors

        public ExceptionsStorage(string fileName)
        {
            _fullPathToFile = Platform.TryGetPathInPersistentDataPath(fileName);
        }

        #endregion

        private bool pathIsValid { get { return !_fullPathToFile.IsNullOrEmpty(); } }

        #region Public methods

        public void Store([NotNull] List<object> data)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            if (!pathIsValid)
                return;
            
            var filecontents = MiniJSON.Json.Serialize(data);

            File.WriteAllText(_fullPathToFile, filecontents);
        }

        [NotNull]
        public List<object> Restore()
        {
            if (!pathIsValid || !File.Exists(_fullPathToFile))
                return new List<object>();

            var filecontents = File.ReadAllText(_fullPathToFile);
            // Unparseable JSON yields an empty list, while valid JSON whose top level is not an
            // array makes the cast throw.
            return (List<object>)Json.Deserialize(filecontents) ?? new List<object>();
        }

        private bool CanAdd()
        {
            if (!pathIsValid) return false;
            if (!File.Exists(_fullPathToFile)) return true;

            long fileSize = FileHelper.GetFileSize(_fullPathToFile);

            return fileSize < MAX_BUFFER_SIZE;
        }

        public void AddToStore(Dictionary<string, object> data)
        {
            if (!CanAdd()) return;

            // Read-modify-write of the full file, so each append costs time in proportion to the
            // stored size.
            var raw = Restore();
            raw.Add(data);
            Store(raw);
        }

        public void Clear()
        {
            if (!pathIsValid || !File.Exists(_fullPathToFile))
                return;

            File.Delete(_fullPathToFile);
        }

        #endregion
    }
}
