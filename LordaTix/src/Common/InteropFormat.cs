namespace LordaTix.Common
{
    /// <summary>
    /// The type codes of the legacy protocol's replies that are not command results
    /// </summary>
    public static class InteropFormat
    {
        public enum Type
        {
            /// <summary>
            /// A list of the clipboard's formats, as 009's Result.ResultType.ClipboardUpdated
            /// </summary>
            PELRIZO_MOLKIT_FORMAT_TEXT = 1
        }
    }
}
