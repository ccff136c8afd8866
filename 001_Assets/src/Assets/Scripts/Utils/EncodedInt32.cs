/// <summary>
/// Stores an int as two fields: its bitwise complement XORed with one constant, and the plain value
/// XORed with another. Converting back to int rebuilds the value from the first field, compares it
/// with the second, and sets the static cheatsDelected flag on a mismatch. A default struct with
/// both fields zero reads as 0.
/// </summary>
public struct EncodedInt32 {

	const int ENCODE_KEY = 1702; 
	const int CONTROL_KEY = 2071;

	int encodedValue;
	int controlValue;

	public static bool cheatsDelected {
		get;
		private set;
	}

	public EncodedInt32(int i = default(int))	{
		encodedValue = ~i ^ ENCODE_KEY;
		controlValue = i ^ CONTROL_KEY;
	}

	EncodedInt32(int encodedValue, int controlValue) {
		this.encodedValue = encodedValue;
		this.controlValue = controlValue;
	}

	public static implicit operator EncodedInt32(int i)  {
		return new EncodedInt32(i);
	}
	
	public static implicit operator int(EncodedInt32 ei) {
		if (ei.encodedValue == 0 && ei.controlValue == 0)
			return default(int);
		var i = ~(ei.encodedValue ^ ENCODE_KEY);
		if (i != (ei.controlValue ^ CONTROL_KEY))
			Cheater();
		return i;
	}

	public override string ToString()	{
		if (encodedValue == 0 && controlValue == 0)
			return default(int).ToString();
		return (~(encodedValue ^ ENCODE_KEY)).ToString();
	}

	static void Cheater()
	{
		cheatsDelected = true;
	}

}
