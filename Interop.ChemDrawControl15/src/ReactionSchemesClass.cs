/*
 * Wraps a native COM collection of reaction schemes. Creating it with new asks COM for the object
 * registered under the class Guid. No member has a managed body, so the runtime forwards every
 * call to the native object. Callers can fetch ReactionScheme references by index through Item, or
 * walk them with foreach through GetEnumerator.
 */
namespace ChemDrawControl15
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [Guid("7D717A46-968E-47EB-B78E-C32DD437D11F")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    [DefaultMember("Item")]
    public class ReactionSchemesClass : IChemDrawReactionSchemes, ReactionSchemes, IEnumerable
    {
        /// <summary>
        /// DispId 0 makes Item the default member for late-bound callers, in line with
        /// DefaultMember. The native object decides the index base and what happens when an index
        /// is out of range.
        /// </summary>
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern ReactionScheme Item([In] int index);
        /// <summary>
        /// DispId -4 is the standard new-enumerator id. The custom marshaler turns the native
        /// IEnumVARIANT into an IEnumerator so that foreach works. FRestricted hides this member
        /// from type-library browsers.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern IEnumerator GetEnumerator();
        /// <summary>
        /// The number of items, which the chemistry integration (005) reads (added to this slice)
        /// </summary>
        public virtual extern int Count
        {
            // The getter is forwarded to the native object like the methods, and it carries no
            // DispId attribute of its own.
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
    }
}
