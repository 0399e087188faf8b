// Stands in for part of the ChemDraw control's type library (the vendor's outside code, not available here),
// so that the chemistry integration (005) compiles and runs. These interfaces are the same, member for member,
// as the ones of the same name that other ChemDraw interop parts of this repo hold under their own version
// namespace; they are copied here with the namespace changed.
namespace ChemDrawControl15
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // Copied from part 015 (namespace ChemDrawControl18), Interop.ChemDrawControl18/src/IChemDrawObjectTags.cs, with the namespace changed.
    [Guid("05BE5E8B-5983-46E5-81A8-F80F5C21957A"), DefaultMember("Item"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
    public interface IChemDrawObjectTags : IEnumerable
    {
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
        IChemDrawObjectTag Item([In] int index);
    }

    // Copied from part 015 (namespace ChemDrawControl18), Interop.ChemDrawControl18/src/IChemDrawMassFragments.cs, with the namespace changed.
    [Guid("F745F388-8D27-4BE8-9A3E-A082E20EECCC"), DefaultMember("Item"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
    public interface IChemDrawMassFragments : IEnumerable
    {
        [DispId(-4), TypeLibFunc(TypeLibFuncFlags.FRestricted), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        [DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MassFragment Item([In] int index);
    }

    // Copied from part 012 (namespace ChemDrawControl16), Interop.ChemDrawControl16/src/Interop.ChemDrawControl16.cs, with the namespace changed.
    [ComImport()]
    [Guid("1AF22C1E-B493-4B09-93BF-CBF17E8E0C9E")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [DefaultMember("Item")]
    public interface IChemDrawReactionSteps : IEnumerable
    {
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.Interface)]
        ReactionStep Item([In] int index);
    }

    // Copied from part 012 (namespace ChemDrawControl16), Interop.ChemDrawControl16/src/Interop.ChemDrawControl16.cs, with the namespace changed.
    [ComImport()]
    [Guid("F1D58CFF-BF62-4A96-9889-CF509CEE2134")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IChemDrawRect
    {
        [DispId(101)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Offset([In] double dx, [In] double dy);

        [DispId(102)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Inflate([In] double dx, [In] double dy);

        [DispId(103)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Deflate([In] double dx, [In] double dy);

        [DispId(104)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Intersection([In, MarshalAs(UnmanagedType.Interface)] Rect newVal);

        [DispId(105)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Overlaps([In, MarshalAs(UnmanagedType.Interface)] Rect newVal);

        [DispId(106)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Union([In, MarshalAs(UnmanagedType.Interface)] Rect newVal);

        [DispId(107)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool IsWithin([In, MarshalAs(UnmanagedType.Interface)] Rect newVal);

        [DispId(108)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool PtInRect([In, MarshalAs(UnmanagedType.Interface)] Point newVal);
    }

    // Copied from part 012 (namespace ChemDrawControl16), Interop.ChemDrawControl16/src/Interop.ChemDrawControl16.cs, with the namespace changed.
    [ComImport()]
    [Guid("9E1AA3CF-C409-4B36-86B6-38FE7BACD504")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IChemDrawSGComponent
    {
        [DispId(201)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddProperty([In, Out, MarshalAs(UnmanagedType.Interface)] ref SGProperty retval);
    }
}
