/*
 * Handler signature for the event raised when a Word edit completes.
 */
namespace Pelrizo.OfficeIntegration
{
    public delegate void WordEditCompleteEventHandler(object sender, WordEditCompleteEventArgs e);
}
