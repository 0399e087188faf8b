/*
 * Describes a picture in the drawing as a COM dual interface that offers only the shared object
 * members: delete, get tag and make tag.
 */
namespace ChemDrawControl18
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("108A38A7-A0A1-4534-B59B-FFAEBC96D489")]
    public interface IChemDrawPicture : IChemDrawObject
    {
        /// <summary>
        /// The base members are redeclared here because COM interop takes a derived interface's
        /// vtable layout from its own declarations.
        /// </summary>
        [DispId(0x13), MethodImpl(MethodImplOptions.InternalCall)]
        void Delete();
        [DispId(0x17), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0x18), MethodImpl(MethodImplOptions.InternalCall)]
        IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
    }
}
