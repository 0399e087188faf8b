namespace LordaTix.Common
{
    /// <summary>
    /// The categories of trace messages, as the log writer reads them
    /// </summary>
    public static class LogCategories
    {
        public const string VERBOSE = "VERBOSE";
        public const string WARNING = "WARNING";
    }
}
