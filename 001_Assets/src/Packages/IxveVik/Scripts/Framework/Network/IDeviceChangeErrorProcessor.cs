/*
 * Given a backend result and an error callback, returns whether it processed the result.
 */
using System;

namespace NorleTia.Network
{
    public interface IDeviceChangeErrorProcessor
    {
        bool Process(BackEndResult result, Action<BackEndResult> onError);
    }
}
