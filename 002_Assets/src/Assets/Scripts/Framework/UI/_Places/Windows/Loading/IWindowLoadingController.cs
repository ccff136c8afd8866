/*
 * Reports whether loading is in progress and raises an event when that state changes.
 */
using System;
namespace UI.Windows.Loading
{
    public interface IWindowLoadingController
    {
        bool isLoadingInProgress { get; }
        event Action OnStateChanged;
    }
}
