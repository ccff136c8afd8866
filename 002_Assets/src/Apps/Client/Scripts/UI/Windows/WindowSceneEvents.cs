/*
 * Static event raised before a scene unloads; WindowManager listens to it to return moved windows.
 */
using System;


namespace UI.Windows
{
    public class WindowSceneEvents
    {
        public static event Action OnBeforeSceneUnload;
    }
}
