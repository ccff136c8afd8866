/// <summary>
/// Rotates a 32-bit value circularly, so bits shifted out at one end re-enter at the other:
/// 0x80000001 rotated left once gives 0x00000003.
/// </summary>
public static class BinaryUtils
{
	/// <summary>
	/// http://en.wikipedia.org/wiki/Circular_shift
	/// </summary>
	public static uint RotateLeft(this uint original, int bits = 1)
	{
		return original << bits | original >> (32 - bits);
	}

	/// <summary>
	/// http://en.wikipedia.org/wiki/Circular_shift
	/// </summary>
	public static uint RotateRight(this uint original, int bits = 1)
	{
		return original >> bits | original << (32 - bits);
	}
}
