namespace M3.AI
{
    /// <summary> A cell of a pattern; stored in 2 bits. </summary>
    public enum PatternCell : byte
    {
        NotModified = 0,
        Modified = 1,
        Target = 2
    }
}
