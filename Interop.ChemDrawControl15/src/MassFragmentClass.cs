/*
 * Wraps a COM coclass for a mass fragment, which exposes only the generic object operations:
 * deletion and getting or creating named tags. The class declares no members of its own beyond
 * those extern stubs, which the runtime routes to the COM instance.
 */
namespace ChemDrawControl15;

using global::System.Runtime.CompilerServices;
using global::System.Runtime.InteropServices;

[ComImport]
[Guid("D716300D-8CBF-40FF-9C58-9CCEA0F34CCC")]
[ClassInterface(ClassInterfaceType.None)]
public class MassFragmentClass : IChemDrawMassFragment, MassFragment, IChemDrawObject
{
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void Delete();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern IChemDrawObjectTag GetObjectTag([In][MarshalAs(UnmanagedType.BStr)] string name);

    /// <summary>
    /// The duplicatesAllowed flag is passed through to the COM side, which decides how an existing
    /// tag with the same name is handled.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern IChemDrawObjectTag MakeObjectTag([In][MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
}
