/*
 * Vector helpers for grid neighbors and for per-component absolute value, minimum and maximum.
 */
using System.Collections.Generic;

namespace UnityEngine
{
public static class Extension
{
    /// <summary>
    /// Lazily yields the four orthogonal neighbors in the order below, right, above, left, each
    /// offset by stepX or stepY.
    /// </summary>
    public static IEnumerable<Vector2> GetNeighbors4(this Vector2 v, float stepX = 1, float stepY = 1)
    {
        yield return new Vector2(v.x, v.y - stepY);
        yield return new Vector2(v.x + stepX, v.y);
        yield return new Vector2(v.x, v.y + stepY);
        yield return new Vector2(v.x - stepX, v.y);
    }

    public static IEnumerable<Vector2> GetNeighbors8(this Vector2 v, float stepX = 1, float stepY = 1)
    {
        // Walks the ring in one direction starting directly below, so diagonals fall between
        // orthogonal neighbors; with unit steps from (0,0), the first three are (0,-1), (1,-1),
        // (1,0).
        yield return new Vector2(v.x, v.y - stepY);
        yield return new Vector2(v.x + stepX, v.y - stepY);
        yield return new Vector2(v.x + stepX, v.y);
        yield return new Vector2(v.x + stepX, v.y + stepY);
        yield return new Vector2(v.x, v.y + stepY);
        yield return new Vector2(v.x - stepX, v.y + stepY);
        yield return new Vector2(v.x - stepX, v.y);
        yield return new Vector2(v.x - stepX, v.y - stepY);
    }

    public static Vector3 Abs(this Vector3 v)
    {
        return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
    }

    public static Vector2 Abs(this Vector2 v)
    {
        return new Vector2(Mathf.Abs(v.x), Mathf.Abs(v.y));
    }

    public static Vector3 Min(this Vector3 a, Vector3 b)
    {
        // Works per component, so the result may match neither input: (1,5,0) and (3,2,0) give
        // (1,2,0).
        return new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z));
    }

    public static Vector3 Max(this Vector3 a, Vector3 b)
    {
        return new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z));
    }
}
}
