using System;

namespace NorleTia
{
    /// <summary> Marks a class that the project uses although no code names it (created by settings or scenes). </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class UsedInProjectAttribute : Attribute
    {
    }
}
