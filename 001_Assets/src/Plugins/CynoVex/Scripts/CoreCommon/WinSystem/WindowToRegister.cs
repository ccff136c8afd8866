namespace NorleTia.WinSystem
{
    /// <summary>
    /// Registers a window by its prefab; the window is created on the first request.
    /// </summary>
    public abstract class WindowToRegister : BaseWindowToRegister
    {
        private BaseWindow mInstance;

        protected abstract BaseWindow GetWindowPrefab();

        public override BaseWindow GetWindowInstance()
        {
            if (mInstance == null)
            {
                mInstance = Instantiate(GetWindowPrefab(), transform, false);
            }
            return mInstance;
        }
    }
}
