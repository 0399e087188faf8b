// Stands in for part of the ChemDraw control's type library (the vendor's outside code, not available here),
// so that the chemistry integration (005) compiles and runs. These interfaces are the same, member for member,
// as the ones of the same name that other ChemDraw interop parts of this repo hold under their own version
// namespace; they are copied here with the namespace changed, for each of the versions 12 to 17 that needs them
// (the project of each version defines CHEMDRAW12, CHEMDRAW13, CHEMDRAW15, CHEMDRAW16 or CHEMDRAW17).
#if CHEMDRAW12
namespace ChemDrawControl12
#elif CHEMDRAW13
namespace ChemDrawControl13
#elif CHEMDRAW15
namespace ChemDrawControl15
#elif CHEMDRAW16
namespace ChemDrawControl16
#else
namespace ChemDrawControl17
#endif
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // Copied from part 015 (namespace ChemDrawControl18), Interop.ChemDrawControl18/src/IChemDrawObject.cs, with the namespace changed.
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

    // Copied from part 015 (namespace ChemDrawControl18), Interop.ChemDrawControl18/src/IChemDrawObjectTag.cs, with the namespace changed.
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

#if CHEMDRAW13 || CHEMDRAW15 || CHEMDRAW17
    // Copied from part 012 (namespace ChemDrawControl16), Interop.ChemDrawControl16/src/Interop.ChemDrawControl16.cs, with the namespace changed.
    [ComImport()]
    [Guid("F745F388-8D27-4BE8-9A3E-A082E20EEBBC")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [DefaultMember("Item")]
    public interface IChemDrawReactionSchemes : IEnumerable
    {
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.Interface)]
        ReactionScheme Item([In] int index);
    }

    // Copied from part 012 (namespace ChemDrawControl16), Interop.ChemDrawControl16/src/Interop.ChemDrawControl16.cs, with the namespace changed.
    [ComImport()]
    [Guid("17E5A261-238D-44B1-BE44-704C63DF60DC")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [DefaultMember("Item")]
    public interface IChemDrawReactionStepComponents : IEnumerable
    {
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return : MarshalAs(UnmanagedType.Interface)]
        Objects Item([In] int index);
    }
#endif
}
