namespace CsvTool
{
    /// <summary>
    /// For the lines a, blank, b: EmptyColumn yields a, an empty value, then b, while EndOfFile
    /// yields only a.
    /// </summary>
    public enum EmptyLineBehavior
    {
        /// <summary>
        /// The line produces no columns at all; the values for the following
        /// columns will be the next lines.
        /// </summary>
        NoColumns,
        /// <summary>
        /// A single empty column is produced; the values for the following
        /// columns will be the next lines.
        /// </summary>
        EmptyColumn,
        /// <summary>
        /// The line is missing entirely; the values for the following columns
        /// will include the ones on the line which was considered as empty.
        /// </summary>
        Ignore,
        /// <summary>
        /// An empty line behaves like the end of the file.
        /// </summary>
        EndOfFile
    }
}
