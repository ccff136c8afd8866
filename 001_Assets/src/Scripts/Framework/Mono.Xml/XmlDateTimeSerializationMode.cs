/*
 * Serializable choices for how date and time values are written in XML.
 */
using System;

namespace Mono.Xml
{
    [Serializable]
    public enum XmlDateTimeSerializationMode
    {
        Local,
        Utc,
        Unspecified,
        RoundtripKind
    }
}
