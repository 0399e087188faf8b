namespace LordaTix.Common
{
    /// <summary>
    /// This section specifies the delegate for the event handler when an RQ section focus state has been 
    /// modified.
    /// </summary>
    public delegate void SectionFocusStateEventHandler(object source, SectionFocusStateEventArgs e);
}
