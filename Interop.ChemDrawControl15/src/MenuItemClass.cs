/*
 * Wraps the COM coclass for a single menu item, adding an Execute call dispatched through DispId
 * 8.
 */
namespace ChemDrawControl15;

using global::System.Runtime.CompilerServices;
using global::System.Runtime.InteropServices;

[ComImport]
[Guid("228FD151-FD4A-4A04-8E01-B56EFC961425")]
[ClassInterface(ClassInterfaceType.None)]
public class MenuItemClass : IChemOfficeMenuItem, MenuItem, IChemOfficeMenu
{
    [DispId(8)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void Execute();
}
