/*
 * Sends one exception report, given as a dictionary of names to values.
 */
using System.Collections.Generic;

namespace NorleTia.ErrorHandling
{
    public interface IExceptionSender
    {
        void SendException(Dictionary<string,object> data);
    }
}
