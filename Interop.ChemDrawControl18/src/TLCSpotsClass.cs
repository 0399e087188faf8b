/*
 * Wraps the COM collection of TLC spots so managed code can index it with Item or iterate it with
 * foreach. Both members are extern forwards with no managed logic.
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
	[Guid("B14BC1B9-3BDC-4E2D-96D1-E818006CB93A")]
	[ClassInterface(ClassInterfaceType.None)]
	public class TLCSpotsClass : TLCSpots, IChemDrawTLCSpots, IEnumerable
	{
		/// <summary>
		/// DispId -4 is the enumerator slot. The custom marshaler converts the COM enumerator into
		/// an IEnumerator that foreach can use.
		/// </summary>
		[TypeLibFunc(TypeLibFuncFlags.FRestricted)]
		[DispId(-4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public virtual extern IEnumerator GetEnumerator();

		/// <summary>
		/// DispId 0 makes Item the default member, so an index alone selects a spot.
		/// </summary>
		[DispId(0)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern TLCSpot Item([In] int index);
	}
}
