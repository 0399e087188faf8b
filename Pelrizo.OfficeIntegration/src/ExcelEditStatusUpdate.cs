/*
 * Handler signature for status updates sent while an Excel edit runs.
 */
namespace Pelrizo.OfficeIntegration
{
    public delegate void ExcelEditStatusUpdateEventHandler(object sender, ExcelEditStatusUpdateEventArgs e);
}
