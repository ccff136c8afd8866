/*
 * Holds the news about an update and an event raised when news updates.
 */
using System;

namespace Model.News
{
    public interface INewsSystem
    {
        INews newsAboutUpdate { get; }

        event Action OnNewsUpdated;
    }
}
