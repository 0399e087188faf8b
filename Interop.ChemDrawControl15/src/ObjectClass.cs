/*
 * Wraps the COM coclass for a generic drawing object, with deletion plus lookup and creation of
 * named tags. Each extern member is bound to its COM slot by an explicit DispId.
 */
namespace ChemDrawControl15;

using global::System.Runtime.CompilerServices;
using global::System.Runtime.InteropServices;

[ComImport]
[Guid("94B19FE9-D462-4657-8AD9-A36BCBB8FBFC")]
[ClassInterface(ClassInterfaceType.None)]
public class ObjectClass : IChemDrawObject, Object
{
    [DispId(19)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void Delete();

    [DispId(23)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern IChemDrawObjectTag GetObjectTag([In][MarshalAs(UnmanagedType.BStr)] string name);

    /// <summary>
    /// The duplicatesAllowed flag is forwarded unchanged to the COM side, which applies it when a
    /// tag with the same name already exists.
    /// </summary>
    [DispId(24)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern IChemDrawObjectTag MakeObjectTag([In][MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
}
