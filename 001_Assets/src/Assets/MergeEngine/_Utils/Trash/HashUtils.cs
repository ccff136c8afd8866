/*
 * Hash helpers: an XOR of GetHashCode values, and an MD5 digest of a string's UTF-8 bytes as
 * lowercase hex.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class HashUtils
{
    public static int XORHash(params object[] values)
    {
        int num = 0;
        object[] array = values;
        foreach (object obj in array)
        {
            // XOR ignores order and cancels equal pairs, so XORHash(a, a) is 0. A null element
            // throws when GetHashCode is called on it.
            num ^= obj.GetHashCode();
        }
        return num;
    }

    public static int XORHash<T>(IEnumerable<T> values)
    {
        int num = 0;
        foreach (T value in values)
        {
            num ^= value.GetHashCode();
        }
        return num;
    }

    public static string MD5Hash(string inputStr)
    {
        StringBuilder stringBuilder = new StringBuilder();
        MD5 mD = new MD5CryptoServiceProvider();
        byte[] bytes = Encoding.UTF8.GetBytes(inputStr);
        byte[] array = mD.ComputeHash(bytes);
        for (int i = 0; i < array.Length; i++)
        {
            // Two lowercase hex digits per byte turn MD5's 16 bytes into a 32-character string.
            stringBuilder.Append(array[i].ToString("x2"));
        }
        return stringBuilder.ToString();
    }
}
