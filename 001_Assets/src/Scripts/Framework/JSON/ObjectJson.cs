/*
 * Collects a sequence of JsonObject items into a new JsonArray and serializes it, optionally
 * tab-formatted.
 */
using System.Collections;
using System.Collections.Generic;

namespace NorleTia.JSON
{
  public static class JsonExtension
  {
    public static string ToJson<T>(this IEnumerable<T> arr, bool formatted = false) where T: JsonObject {
      var jsonArr = new JsonArray();
      foreach (var t in arr) {
        jsonArr.Add(t);
      }
      return jsonArr.ToString(formatted);
    }
  }
}
