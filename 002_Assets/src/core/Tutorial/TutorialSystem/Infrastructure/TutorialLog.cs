/*
 * Routes tutorial log messages to the shared Log at trace level.
 */
using NorleTia;

namespace Tutorial.Base
{
    public class TutorialLog {
        public static void Write(string format, params object[] args) {
            Log.Trace(format, args);
        }
    }
}
