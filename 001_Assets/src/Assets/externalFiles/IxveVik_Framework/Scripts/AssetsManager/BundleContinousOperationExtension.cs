/*
 * Coroutine that yields once per frame while a bundle operation is in progress and has no error,
 * calling onUpdate on each pass. It ends at the first frame where either condition fails.
 */
using System.Collections;

namespace NorleTia.AssetsManager
{
    public static class BundleContinousOperationExtension
    {
        public static IEnumerator WaitForCompletion<T>(this T operation, System.Action<T> onUpdate = null) where T : IAssetBundle
        {
            while (operation.inProgress && string.IsNullOrEmpty(operation.error))
            {
                onUpdate.Fire(operation);
                yield return null;
            }
        }
    }
}
