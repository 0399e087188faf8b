/*
 * Defines two placement values for an adorner, Inside and Outside.
 */
namespace DesktopClient.CustomControls
{
    public enum AdornerPlacement
    {
        Inside,
        Outside
    }
}
