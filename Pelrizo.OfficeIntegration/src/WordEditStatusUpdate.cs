/*
 * Handler signature for status updates sent while a Word edit runs.
 */
namespace Pelrizo.OfficeIntegration
{
    public delegate void WordEditStatusUpdateEventHandler(object sender, WordEditStatusUpdateEventArgs e);
}
