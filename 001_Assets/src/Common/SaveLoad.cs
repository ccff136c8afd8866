/*
 * Writes and reads whole object graphs with BinaryFormatter, under Application.persistentDataPath
 * by default or at the given path otherwise. Failures are logged as warnings and never thrown to
 * the caller.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class SaveLoad
{
    public static void SaveFile(string filePath, object obj, bool usePersistentDir = true)
    {
        var path = getPath(filePath, usePersistentDir);
        try
        {
            Debug.Log("Writing Stream to Disk. File name: " + path);
            // FileMode.Create replaces any existing file at the path.
            var stream = File.Open(path, FileMode.Create);
            var bFormatter = new BinaryFormatter();
            bFormatter.Serialize(stream, obj);
            stream.Close();
        }
        catch (Exception e)
        {
            Debug.LogWarning("Save.SaveFile(): Failed to serialize object to a file " + path + " (Reason: " + e + ")");
        }
    }

    public static object LoadFile(string filePath, bool usePersistentDir = true)
    {
        var path = getPath(filePath, usePersistentDir);
        try
        {
            Debug.Log("Reading Stream from Disk. " + path);
            if (File.Exists(path))
            {
                var stream
                    = File.Open(path, FileMode.Open, FileAccess.Read);
                var bFormatter = new BinaryFormatter();
                var obj = bFormatter.Deserialize(stream);
                stream.Close();
                return obj;
            }

            Debug.LogWarning("[SaveLoad.LoadFile] file not found: " + path);
            // A missing file and a failed read both return null, so callers must check the result
            // for null rather than expect an exception.
            return null;
        }
        catch (Exception e)
        {
            Debug.LogWarning("SaveLoad.LoadFile(): Failed to deserialize a file " + path + " (Reason: " + e + ")");
            return null;
        }
    }

    private static string getPath(string filePath, bool usePersistentDir)
    {
        // A relative filePath is joined to the persistent data folder with a forward slash, so
        // saves/slot1.dat lands in a subfolder there.
        return usePersistentDir ? Application.persistentDataPath + "/" + filePath : filePath;
    }
}
