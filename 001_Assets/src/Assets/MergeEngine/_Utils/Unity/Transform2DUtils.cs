/*
 * Extension and helper methods for Unity Transforms. They move points and bounds between local
 * spaces or between cameras, reset position, rotation and scale, and set one position or scale
 * component while keeping the rest. Each single-component setter reads the vector, changes one
 * field and writes it back, because Transform properties return copies of the struct.
 */
using UnityEngine;

public static class TransformUtils
{
    public static Vector3 ConvertPoint(Vector3 p, Transform fromTrans, Transform toTrans)
    {
        // The point goes from fromTrans local space into world space, then into toTrans local
        // space.
        p = fromTrans.TransformPoint(p);
        return toTrans.InverseTransformPoint(p);
    }

    public static Vector3 ConvertPoint(Vector3 p, Camera fromCam, Camera toCam)
    {
        // The screen-space z, the point's distance in front of fromCam, is reused as the depth for
        // toCam.
        Vector3 position = fromCam.WorldToScreenPoint(p);
        return toCam.ScreenToWorldPoint(position);
    }

    public static Bounds ConvertBounds(Bounds b, Transform fromTrans, Transform toTrans)
    {
        // Only the min and max corners are converted. Under rotation or negative scale, the result
        // need not contain the box's other corners.
        Vector3 min = ConvertPoint(b.min, fromTrans, toTrans);
        Vector3 max = ConvertPoint(b.max, fromTrans, toTrans);
        b.SetMinMax(min, max);
        return b;
    }

    public static Bounds ConvertBounds(Bounds b, Transform toTrans)
    {
        // Here b is taken to be in world space and is mapped into toTrans local space.
        Vector3 min = toTrans.InverseTransformPoint(b.min);
        Vector3 max = toTrans.InverseTransformPoint(b.max);
        b.SetMinMax(min, max);
        return b;
    }

    public static void Reset(this Transform t)
    {
        // Position and scale are reset through ResetPosAndScale, then rotation is set to identity.
        ResetPosAndScale(t);
        t.localRotation = Quaternion.identity;
    }

    public static void ResetPosAndScale(this Transform t)
    {
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one;
    }

    public static void SetRotation2D(this Transform t, float rot)
    {
        // Replaces the whole local rotation, so any x or y rotation is lost.
        t.localRotation = Quaternion.Euler(0f, 0f, rot);
    }

    public static void SetPos2D(this Transform t, float x, float y)
    {
        Vector3 localPosition = t.localPosition;
        localPosition.x = x;
        localPosition.y = y;
        t.localPosition = localPosition;
    }

    public static void SetGlobalPos2D(this Transform t, float x, float y)
    {
        Vector3 position = t.position;
        position.x = x;
        position.y = y;
        t.position = position;
    }

    public static void Scale(this Transform t, float value)
    {
        // Multiplies all three axes, including z.
        t.localScale *= value;
    }

    public static void Flip(this Transform t, bool flipX, bool flipY)
    {
        // Signs come from absolute values, so calling Flip twice with true leaves it flipped
        // instead of restoring it.
        Vector3 localScale = t.localScale;
        if (flipX)
        {
            localScale.x = -Mathf.Abs(localScale.x);
        }
        else
        {
            localScale.x = Mathf.Abs(localScale.x);
        }
        if (flipY)
        {
            localScale.y = -Mathf.Abs(localScale.y);
        }
        else
        {
            localScale.y = Mathf.Abs(localScale.y);
        }
        t.localScale = localScale;
    }

    public static void SetScaleX(this Transform t, float value)
    {
        Vector3 localScale = t.localScale;
        localScale.x = value;
        t.localScale = localScale;
    }

    public static void SetScaleY(this Transform t, float value)
    {
        Vector3 localScale = t.localScale;
        localScale.y = value;
        t.localScale = localScale;
    }

    public static void SetScaleXY(this Transform a_t, float a_value)
    {
        a_t.SetScaleXY(a_value, a_value);
    }

    public static void SetScaleXY(this Transform a_t, float a_x, float a_y)
    {
        Vector3 localScale = a_t.localScale;
        localScale.x = a_x;
        localScale.y = a_y;
        a_t.localScale = localScale;
    }

    public static void SetPosX(this Transform t, float value)
    {
        Vector3 localPosition = t.localPosition;
        localPosition.x = value;
        t.localPosition = localPosition;
    }

    public static void SetGlobalPosX(this Transform t, float value)
    {
        Vector3 position = t.position;
        position.x = value;
        t.position = position;
    }

    public static void SetPosY(this Transform t, float value)
    {
        Vector3 localPosition = t.localPosition;
        localPosition.y = value;
        t.localPosition = localPosition;
    }

    public static void SetGlobalPosY(this Transform t, float value)
    {
        Vector3 position = t.position;
        position.y = value;
        t.position = position;
    }

    public static void SetPosZ(this Transform t, float value)
    {
        Vector3 localPosition = t.localPosition;
        localPosition.z = value;
        t.localPosition = localPosition;
    }

    public static int GetHierarchyDepth(this Transform t)
    {
        int num = 0;
        // Counts ancestors; a root transform gives 0.
        while (t.parent != null)
        {
            t = t.parent;
            num++;
        }
        return num;
    }
}
