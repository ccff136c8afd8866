/*
 * Re-indents a JSON string by parsing it with System.Text.Json and writing it back with an
 * indented writer.
 */
using System.IO;
using System.Text.Json;

namespace NorleTia.JSON
{
    public static class JsonHelper
    {
        public static string FormatJsonString(string json, string indent)
        {
            using (var document = JsonDocument.Parse(json))
            using (var stream = new MemoryStream())
            {
                // The indent string gives both the character (its first) and the count (its
                // length), so "  " means two spaces per level. An empty indent fails at indent[0].
                var options = new JsonWriterOptions { Indented = true, IndentCharacter = indent[0], IndentSize = indent.Length };
                using (var writer = new Utf8JsonWriter(stream, options))
                {
                    // Disposing the writer flushes it, so the stream is complete before ToArray.
                    document.WriteTo(writer);
                }
                return System.Text.Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }
}
