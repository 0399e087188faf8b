// Stands in for part of the ChemDraw control's type library (the vendor's outside code, not available here),
// so that the chemistry integration (005) compiles and runs. These interfaces are the same, member for member,
// as the ones of the same name that other ChemDraw interop parts of this repo hold under their own version
// namespace; they are copied here with the namespace changed.
namespace ChemDrawControl12
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // Copied from part 015 (namespace ChemDrawControl18), 015_ChemDrawControl18/src/IChemDrawObject.cs, with the namespace changed.
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport, Guid("A341E650-F6F0-4068-B499-C231DDEBFBFD")]
    public interface IChemDrawObject
    {
        [DispId(0x13), MethodImpl(MethodImplOptions.InternalCall)]
        void Delete();
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x17)]
        IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);
        [DispId(0x18), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
    }

    // Copied from part 015 (namespace ChemDrawControl18), 015_ChemDrawControl18/src/IChemDrawObjectTag.cs, with the namespace changed.
    [Guid("6DA748D4-4F21-45EA-BF09-F493643180F0"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
    public interface IChemDrawObjectTag : IChemDrawObject
    {
        [DispId(0x13), MethodImpl(MethodImplOptions.InternalCall)]
        void Delete();
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x17)]
        IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0x18), MethodImpl(MethodImplOptions.InternalCall)]
        IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
    }
}
