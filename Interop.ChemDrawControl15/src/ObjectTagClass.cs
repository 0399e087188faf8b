/*
 * Wraps the COM coclass for an object tag, which is itself a taggable object, so tags can carry
 * their own tags. The public members carry DispIds 19, 23 and 24. Separate explicit
 * IChemDrawObject members are declared too, so a call made through an IChemDrawObject reference
 * binds to the explicit stubs. A call made on the class or its other interfaces binds to the
 * public ones.
 */
namespace ChemDrawControl15;

using global::System.Runtime.CompilerServices;
using global::System.Runtime.InteropServices;

[ComImport]
[Guid("8C2189B4-D7A3-44CB-B80C-DEF1A34A5999")]
[ClassInterface(ClassInterfaceType.None)]
public class ObjectTagClass : IChemDrawObjectTag, ObjectTag, IChemDrawObject
{
    [DispId(19)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    public virtual extern void Delete();

    [DispId(23)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern IChemDrawObjectTag GetObjectTag([In][MarshalAs(UnmanagedType.BStr)] string name);

    [DispId(24)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern IChemDrawObjectTag MakeObjectTag([In][MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);

    /// <summary>
    /// These explicit implementations have no DispId attribute, and C# reaches them only through an
    /// IChemDrawObject-typed reference.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    extern void IChemDrawObject.Delete();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    extern IChemDrawObjectTag IChemDrawObject.GetObjectTag([In][MarshalAs(UnmanagedType.BStr)] string name);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    extern IChemDrawObjectTag IChemDrawObject.MakeObjectTag([In][MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
}
