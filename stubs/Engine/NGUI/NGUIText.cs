// Stand-in for NGUI's NGUIText (NGUI not available here): only the enums labels are set with; no text is laid out.
public static class NGUIText
{
	public enum Alignment
	{
		Automatic,
		Left,
		Center,
		Right,
		Justified
	}

	public enum SymbolStyle
	{
		None,
		Normal,
		Colored
	}
}
