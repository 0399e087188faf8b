/*
 * Parses the text "{}" with LordaTix.Common.ActionParams.Parse and returns the result.
 */
namespace DesktopClient
{
    class Dummy_ref_to_LordaTix
    {
        internal object DummyFunction()
        {
            return LordaTix.Common.ActionParams.Parse("{}");
        }
    }
}
