/*
 * Declares an empty marker attribute that carries no data of its own.
 */
using System;

namespace NorleTia
{
    public sealed class InspectorButtonAttribute : Attribute
    {
    }
}
