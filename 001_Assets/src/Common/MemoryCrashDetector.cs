/*
 * Detects a previous run that ended without pausing by keeping a marker file in persistent data.
 * The file exists while the app runs and is removed on pause, so finding it at construction means
 * the last session was not paused before it ended.
 */
using System;
using System.IO;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class MemoryCrashDetector
{
    private const string FILE_NAME = "crash_mark";

    private readonly bool mHadCrashOnPreviousLaunch; // check in read-only manner
    private readonly string mFileName;

    public MemoryCrashDetector() // create this object once in app life cycle
    {
        try
        {
            mFileName = Path.Combine(Application.persistentDataPath, FILE_NAME);
            mHadCrashOnPreviousLaunch = File.Exists(mFileName);

            // Creates the marker for the current session. The owner must forward Unity's pause
            // state, since this class is not a MonoBehaviour.
            OnApplicationPause(false);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }
    
    public bool hadCrashOnPreviousLaunch => mHadCrashOnPreviousLaunch;
    
    public void OnApplicationPause(bool pause)
    {
        try
        {
            if (File.Exists(mFileName))
            {
                if (pause)
                    File.Delete(mFileName);
            }
            else
            {
                if (!pause)
                    File.WriteAllText(mFileName, "https://www.youtube.com/watch?v=yCXrgASzf50"); // trololo
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }
}
