/*
 * Exposes a COM collection of Symbol objects to managed code. It can be read by index through Item
 * or walked with foreach through GetEnumerator, and both calls forward directly to the COM object.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ChemDrawControl18
{
	[ComImport]
	[Guid("E851F28B-2E49-499D-8EE2-0235192AE3FF")]
	[DefaultMember("Item")]
	[ClassInterface(ClassInterfaceType.None)]
	public class SymbolsClass : Symbols, IChemDrawSymbols, IEnumerable
	{
		/// <summary>
		/// DispId -4 is the standard enumerator slot. The custom marshaler turns the returned
		/// IEnumVARIANT into an IEnumerator.
		/// </summary>
		[TypeLibFunc(TypeLibFuncFlags.FRestricted)]
		[DispId(-4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public virtual extern IEnumerator GetEnumerator();

		/// <summary>
		/// DispId 0 marks Item as the default value member, matching DefaultMember on the class.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern Symbol Item([In] int index);
	}
}
