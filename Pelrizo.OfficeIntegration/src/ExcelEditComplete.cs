/*
 * Handler signature for the event raised when an Excel edit completes.
 */
namespace Pelrizo.OfficeIntegration
{
    public delegate void ExcelEditCompleteEventHandler(object sender, ExcelEditCompleteEventArgs e);
}
