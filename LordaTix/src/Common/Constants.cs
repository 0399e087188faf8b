namespace LordaTix.Common
{
    /// <summary>
    /// The names that the notebook's REST documents use
    /// </summary>
    public static class Constants
    {
        public const string LINK_TITLE_SELF = "self";
        public const string LINK_TITLE_EDIT = "edit";
        public const string PUT = "PUT";
        public const string CONTENT_TYPE_JSON = "application/json";
    }
}
