/*
 * Binds a .NET class to a COM coclass by its GUID so that keyword-addressed annotations can be
 * listed, indexed, added, removed and looked up. Every method is extern with code supplied by the
 * runtime, so each call is forwarded to the COM object. Parameters are marshaled as the attributes
 * state: strings as BSTRs and results as COM interfaces. GetEnumerator lets foreach walk the
 * collection through the COM enumerator, and Item is the default member.
 */
namespace ChemDrawControl18
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// The CoClass Annotations.
    /// </summary>
    [Guid("D7B1B3E2-D487-4546-B6A7-BAAF25C0F447")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Item")]
    [ComImport()]
    public class AnnotationsClass : IChemDrawAnnotations, Annotations, System.Collections.IEnumerable {
        
        /// <summary>
        /// Method GetEnumerator.
        /// That is the Annotations object's IEnumVARIANT interface.
        /// </summary>
        [DispId(-4)]
        [TypeLibFunc(((short)(1)))]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// Method Item.
        /// That is the default member of the Annotations object.
        /// </summary>
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Annotation Item([In()] int index);
        
        /// <summary>
        /// Both strings cross as BSTRs; the COM object decides what happens when the keyword
        /// already exists.
        /// </summary>
        [DispId(1610743813)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Add([In()] [MarshalAs(UnmanagedType.BStr)] string Keyword, [In()] [MarshalAs(UnmanagedType.BStr)] string Content);
        
        /// <summary>
        /// Removal is by keyword, not by the integer index that Item takes.
        /// </summary>
        [DispId(1610743814)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Remove([In()] [MarshalAs(UnmanagedType.BStr)] string Keyword);
        
        /// <summary>
        /// Looks up a single annotation by keyword, the string counterpart to Item's integer index.
        /// </summary>
        [DispId(1610743815)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Annotation GetAnnotation([In()] [MarshalAs(UnmanagedType.BStr)] string Keyword);
    }
}
