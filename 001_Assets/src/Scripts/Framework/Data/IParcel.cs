/*
 * Event parameters split by value type into string, integer, real and nested parcel maps, each
 * keyed by name.
 */
using System.Collections.Generic;

namespace NorleTia.Data
{
    /// <summary>
    /// Интерфейс параметров события.
    /// </summary>
    public interface IParcel
    {
        IDictionary<string, string> strings { get; }
        IDictionary<string, long> integers { get; }
        IDictionary<string, double> reals { get; }
        /// <summary>
        /// Nested parcels let parameters form a tree of maps.
        /// </summary>
        IDictionary<string, IParcel> bundles { get; }
    }
}
