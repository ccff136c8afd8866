/*
 * Disposable loading step: StartLoad begins it, isDone and progress track it, and OnLoaded passes
 * a loader back.
 */
using System;

namespace NorleTia.Loading
{
    public interface ILoader : IDisposable
    {
        event Action<ILoader> OnLoaded;

        bool isDone { get; }
        float progress { get; }

        void StartLoad();
    }
}
