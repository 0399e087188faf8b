/*
 * Declares a COM collection of drawing objects that also acts as an editable set: members can be
 * enumerated, indexed, added, removed and tested, and operations such as scaling, moving,
 * rotating, flipping, cleaning, copying and cutting each act on the set in one native call. Filter
 * methods hand back a new collection through an out parameter rather than a return value, and
 * Clone also yields a collection, so both results have the type that Join accepts. Unlike the
 * other collections here, it has no DefaultMember attribute.
 */
namespace ChemDrawControl18
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("488D02F8-B874-4EAF-9A12-07DD8C895CA0"), ComImport]
    public interface IChemDrawObjects : IEnumerable
    {
        /// <summary>
        /// DispId -4 is the new-enum slot; the marshaler wraps the native enumerator for foreach,
        /// and new hides the IEnumerable method.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// Item still carries DispId 0, so late-bound callers can reach it as the default value
        /// even without a DefaultMember attribute.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IChemDrawObject Item([In] int index);
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        void Clear();
        [DispId(9), MethodImpl(MethodImplOptions.InternalCall)]
        void Select();
        [DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
        void Unselect();
        [DispId(11), MethodImpl(MethodImplOptions.InternalCall)]
        void MapReactionAtoms();
        [DispId(12), MethodImpl(MethodImplOptions.InternalCall)]
        void ClearReactionMap();
        /// <summary>
        /// Default values are compiled into the call site: Scale(2.0) sends factor 2.0 with
        /// scaleLabels and scaleSettings both true.
        /// </summary>
        [DispId(13), MethodImpl(MethodImplOptions.InternalCall)]
        void Scale([In] double factor, [In] bool scaleLabels = true, [In] bool scaleSettings = true);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x14)]
        void Clean([In] bool deNovo = false);
        /// <summary>
        /// Move() with no arguments sends dx 0.0 and dy 0.0.
        /// </summary>
        [DispId(0x17), MethodImpl(MethodImplOptions.InternalCall)]
        void Move([In] double dx = 0.0, [In] double dy = 0.0);
        /// <summary>
        /// Join takes another collection wrapper, such as one returned by Clone or a filter method.
        /// </summary>
        [DispId(0x18), MethodImpl(MethodImplOptions.InternalCall)]
        void Join([MarshalAs(UnmanagedType.Interface), In] Objects pVal);
        [DispId(0x19), MethodImpl(MethodImplOptions.InternalCall)]
        void Rotate([In] double degrees, [In] bool rotateLabels = false);
        [DispId(0x1a), MethodImpl(MethodImplOptions.InternalCall)]
        void Flip([In] bool vertical = false, [In] bool preservingAbsoluteStereochemistry = false);
        /// <summary>
        /// Each filter variant returns its result through pVal; the typed variants also send a tag
        /// value as a double, an int or a BSTR, alongside the tag name and includeThese.
        /// </summary>
        [DispId(0x1c), MethodImpl(MethodImplOptions.InternalCall)]
        void FilterByTag([In, MarshalAs(UnmanagedType.BStr)] string tagName, [In] bool includeThese, [Out, MarshalAs(UnmanagedType.Interface)] out Objects pVal);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1d)]
        void FilterByTagDouble([In, MarshalAs(UnmanagedType.BStr)] string tagName, [In] double tagValue, [In] bool includeThese, [MarshalAs(UnmanagedType.Interface), Out] out Objects pVal);
        [DispId(30), MethodImpl(MethodImplOptions.InternalCall)]
        void FilterByTagLong([In, MarshalAs(UnmanagedType.BStr)] string tagName, [In] int tagValue, [In] bool includeThese, [MarshalAs(UnmanagedType.Interface), Out] out Objects pVal);
        [DispId(0x1f), MethodImpl(MethodImplOptions.InternalCall)]
        void FilterByTagString([In, MarshalAs(UnmanagedType.BStr)] string tagName, [In, MarshalAs(UnmanagedType.BStr)] string tagValue, [In] bool includeThese, [Out, MarshalAs(UnmanagedType.Interface)] out Objects pVal);
        /// <summary>
        /// ScaleXYZ(2.0, 3.0) sends factorZ 1.0, with both the label flag and the settings flag
        /// true.
        /// </summary>
        [DispId(0x20), MethodImpl(MethodImplOptions.InternalCall)]
        void ScaleXYZ([In] double factorX, [In] double factorY, [In] double factorZ = 1.0, [In] bool scaleLabels = true, [In] bool scaleSettings = true);
        [DispId(0x24), MethodImpl(MethodImplOptions.InternalCall)]
        void Copy();
        [DispId(0x25), MethodImpl(MethodImplOptions.InternalCall)]
        void Cut();
        [DispId(0x26), MethodImpl(MethodImplOptions.InternalCall)]
        void ContractObjectsToLabel([In, MarshalAs(UnmanagedType.BStr)] string bstrLabel);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x27)]
        void ExpandLabelsToStructure();
        [DispId(40), MethodImpl(MethodImplOptions.InternalCall)]
        void MakeAttachedData([In, MarshalAs(UnmanagedType.BStr)] string name, [MarshalAs(UnmanagedType.Interface), In] ref Caption newText);
        /// <summary>
        /// Add, Remove and Contains marshal their argument as an IDispatch pointer, so the value
        /// passed has to be a COM-visible object.
        /// </summary>
        [DispId(0x2a), MethodImpl(MethodImplOptions.InternalCall)]
        void Add([In, MarshalAs(UnmanagedType.IDispatch)] object pVal);
        [DispId(0x2b), MethodImpl(MethodImplOptions.InternalCall)]
        void Remove([In, MarshalAs(UnmanagedType.IDispatch)] object pVal);
        [DispId(0x2c), MethodImpl(MethodImplOptions.InternalCall)]
        bool Contains([In, MarshalAs(UnmanagedType.IDispatch)] object pVal);
        /// <summary>
        /// The copy comes back as a new collection wrapper.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2d)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Objects Clone();

        // Properties that the chemistry integration (005) reads, added to this slice (their DispIds are not known here)
        string Formula { get; }
        /// <summary>
        /// Declaration order sets the vtable slot in a ComImport interface, so these getters take
        /// the slots right after Clone.
        /// </summary>
        double MolecularWeight { get; }
    }
}
