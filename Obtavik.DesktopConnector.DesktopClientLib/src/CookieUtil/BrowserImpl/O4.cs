namespace Obtavik.DesktopConnector.DesktopClientLib.CookieUtil.BrowserImpl
{
    public struct O4Cookie
    {
        public string Name;
        public string Value;
        public string Comment;
        public string CommentURL;
        public string RecvDomain;
        public string RecvPath;
        public string PortList;
        public byte Version;
        public bool Authenticate;
        public bool Server;
        public bool Secure;
        public bool Protected;
        public bool ThirdParty;
        public bool Password;
        public bool Prefixed;
        public ulong Expires;
        public ulong LastUsed;
    }

    public enum XhrCookieFlags
    {
        XHR_COOKIE_IS_SECURE = 0x00000001,
        XHR_COOKIE_IS_SESSION = 0x00000002,
        XHR_COOKIE_THIRD_PARTY = 0x00000010,
        XHR_COOKIE_PROMPT_REQUIRED = 0x00000020,
        XHR_COOKIE_EVALUATE_P3P = 0x00000040,
        XHR_COOKIE_APPLY_P3P = 0x00000080,
        XHR_COOKIE_P3P_ENABLED = 0x00000100,
        XHR_COOKIE_IS_RESTRICTED = 0x00000200,
        XHR_COOKIE_IE6 = 0x00000400,
        XHR_COOKIE_IS_LEGACY = 0x00000800,
        XHR_COOKIE_NON_SCRIPT = 0x00001000,
        XHR_COOKIE_HTTPONLY = 0x00002000
    }
}
