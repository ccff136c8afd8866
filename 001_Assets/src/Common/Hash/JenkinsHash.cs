/*
 * Jenkins one-at-a-time hash over bytes, string characters or StringBuilder characters. Every
 * overload uses the same add, shift and XOR mixing, then the same final avalanche. Arithmetic
 * wraps in uint, and empty input gives 0.
 */
using System.Text;

public static class JenkinsHash
{
    public static uint Generate(byte[] data, int length = -1)
    {
        uint num = 0u;
        if (length < 0)
        {
            // A negative length means the whole array; a length past the end throws.
            length = data.Length;
        }
        for (int i = 0; i < length; i++)
        {
            num += data[i];
            num += num << 10;
            num ^= num >> 6;
        }
        num += num << 3;
        num ^= num >> 11;
        num += num << 15;
        return num;
    }

    public static uint Generate(string str)
    {
        uint num = 0u;
        int length = str.Length;
        for (int i = 0; i < length; i++)
        {
            // Each UTF-16 char value is added. For text whose chars are all below 256, the result
            // equals the byte overload run on those same values.
            num += str[i];
            num += num << 10;
            num ^= num >> 6;
        }
        num += num << 3;
        num ^= num >> 11;
        num += num << 15;
        return num;
    }

    public static uint Generate(StringBuilder sb)
    {
        uint num = 0u;
        int length = sb.Length;
        for (int i = 0; i < length; i++)
        {
            num += sb[i];
            num += num << 10;
            num ^= num >> 6;
        }
        num += num << 3;
        num ^= num >> 11;
        num += num << 15;
        return num;
    }
}
