namespace LordaTix.Notebook
{
    /// <summary>
    /// The notebook's data types that the plug-in writes
    /// </summary>
    public enum NotebookDataType
    {
        /// <summary>
        /// A section's file with the image of one page; ExcelAction writes its items with the same 12
        /// </summary>
        WordFile = 12
    }
}
