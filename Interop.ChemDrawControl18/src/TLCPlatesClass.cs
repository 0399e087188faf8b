/*
 * Wraps the COM collection of plates. Item gives indexed access and GetEnumerator lets managed
 * code iterate with foreach, and both are forwarded straight to the COM object.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ChemDrawControl18
{
	[ComImport]
	[DefaultMember("Item")]
	[Guid("FFB33EB9-5046-49BB-90CC-AF0D6D7AC9E7")]
	[ClassInterface(ClassInterfaceType.None)]
	public class TLCPlatesClass : TLCPlates, IChemDrawTLCPlates, IEnumerable
	{
		/// <summary>
		/// The custom marshaler adapts the COM IEnumVARIANT at DispId -4 into a managed
		/// IEnumerator. FRestricted keeps it out of scripting views.
		/// </summary>
		[TypeLibFunc(TypeLibFuncFlags.FRestricted)]
		[DispId(-4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public virtual extern IEnumerator GetEnumerator();

		/// <summary>
		/// Item at DispId 0 is the collection's default value, matching DefaultMember on the class.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern TLCPlate Item([In] int index);
	}
}
