/*
 * Wraps a native collection of TLCSpot objects, reachable by foreach or by index.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ChemDrawControl16
{
	[Guid("B14BC1B9-3BDC-4E2D-96D1-E818006CB93A")]
	[DefaultMember("Item")]
	[ComImport]
	[ClassInterface(ClassInterfaceType.None)]
	public class TLCSpotsClass : IChemDrawTLCSpots, TLCSpots, global::System.Collections.IEnumerable
	{
		/// <summary>
		/// foreach uses this member: the custom marshaler converts the native IEnumVARIANT it
		/// returns into an IEnumerator.
		/// </summary>
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(1)]
		[DispId(-4)]
		public virtual extern global::System.Collections.IEnumerator GetEnumerator();

		/// <summary>
		/// DispId 0 makes Item the value member that indexer syntax resolves to.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern TLCSpot Item([In] int index);
	}
}
