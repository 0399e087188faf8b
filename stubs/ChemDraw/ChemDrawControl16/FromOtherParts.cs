// Stands in for part of the ChemDraw control's type library (the vendor's outside code, not available here),
// so that the chemistry integration (005) compiles and runs. These interfaces are the same, member for member,
// as the ones of the same name that other ChemDraw interop parts of this repo hold under their own version
// namespace; they are copied here with the namespace changed.
namespace ChemDrawControl16
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // Copied from part 016 (namespace ChemDrawControl15), Interop.ChemDrawControl15/src/Interop.ChemDrawControl15.cs, with the namespace changed.
    [Guid("C6812BB8-208C-4B0E-8393-FFE017B66A8E"), TypeLibType((short) 4176), ComImport]
    public interface IChemDrawTable : IChemDrawObject
    {
        [DispId(0x13), MethodImpl(MethodImplOptions.InternalCall)]
        new void Delete();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x17)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IChemDrawObjectTag GetObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name);
        [DispId(0x18), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IChemDrawObjectTag MakeObjectTag([In, MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
        [DispId(0x66), MethodImpl(MethodImplOptions.InternalCall)]
        void AddRow([In] int newRowNum);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x67)]
        void AddColumn([In] int newColumnNum);
        [DispId(0x68), MethodImpl(MethodImplOptions.InternalCall)]
        void DeleteRow([In] int rowNum);
        [DispId(0x69), MethodImpl(MethodImplOptions.InternalCall)]
        void DeleteColumn([In] int columnNum);
    }

    // Copied from part 016 (namespace ChemDrawControl15), Interop.ChemDrawControl15/src/Interop.ChemDrawControl15.cs, with the namespace changed.
    [DefaultMember("Item"), Guid("80C78566-D4BF-460E-B055-5728877FB30E"), ComImport, TypeLibType((short) 4176)]
    public interface IChemDrawTables : IEnumerable
    {
        [TypeLibFunc((short) 1), DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalCookie="", MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        [DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Table Item([In] int index);
    }
}
