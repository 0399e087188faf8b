/*
 * Wraps a native COM collection of SGProperty objects. Items come back as interface wrappers,
 * either by index through the default Item member or by enumeration. No member has a managed body.
 */
namespace ChemDrawControl15
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [Guid("CFB33EB9-5046-49BB-90CC-BF0D6D7AC9E7")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    [DefaultMember("Item")]
    public class SGPropertiesClass : IChemDrawSGProperties, SGProperties, IEnumerable
    {
        /// <summary>
        /// DispId 0 and DefaultMember make Item the default member. The native object decides the
        /// index base and out-of-range behavior.
        /// </summary>
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern SGProperty Item([In] int index);
        /// <summary>
        /// DispId -4 is the new-enumerator id. The custom marshaler adapts the IEnumVARIANT it
        /// returns so that foreach works, and FRestricted hides the member from type-library
        /// browsers.
        /// </summary>
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
    }
}
