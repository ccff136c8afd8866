using System;

namespace Tutorial
{
    /// <summary> An object shown above the tutorial blackout until disposed. </summary>
    public interface IHighlightedObject : IDisposable
    {
    }
}
