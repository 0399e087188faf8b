/*
 * Wraps a native COM collection of Style objects through the IChemDrawTextStyles interface.
 * Callers can index it through the default Item member or enumerate it with foreach. Both calls
 * run inside the COM object.
 */
namespace ChemDrawControl15
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [Guid("FE08FBDD-8925-44F7-84C0-08F9E5A56FC8")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    [DefaultMember("Item")]
    public class StylesClass : IChemDrawTextStyles, Styles, IEnumerable
    {
        /// <summary>
        /// Item is the default member through DispId 0 and DefaultMember. The native object handles
        /// the index base and out-of-range indexes.
        /// </summary>
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern Style Item([In] int index);
        /// <summary>
        /// The custom marshaler turns the IEnumVARIANT returned under DispId -4 into an IEnumerator
        /// for foreach.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern IEnumerator GetEnumerator();
    }
}
