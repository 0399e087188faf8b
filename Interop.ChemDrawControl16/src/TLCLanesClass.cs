/*
 * Wraps a native collection of TLCLane objects, which callers can enumerate or index by number.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ChemDrawControl16
{
	[Guid("55B4E3B9-38D6-43A8-A2B2-BA9AEC55774A")]
	[DefaultMember("Item")]
	[ComImport]
	[ClassInterface(ClassInterfaceType.None)]
	public class TLCLanesClass : IChemDrawTLCLanes, TLCLanes, global::System.Collections.IEnumerable
	{
		/// <summary>
		/// Under the standard DispId -4, the custom marshaler adapts the native IEnumVARIANT into
		/// the IEnumerator that foreach consumes.
		/// </summary>
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(1)]
		[DispId(-4)]
		public virtual extern global::System.Collections.IEnumerator GetEnumerator();

		/// <summary>
		/// DispId 0 marks this as the default member, so indexer syntax on the collection maps to
		/// this call.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern TLCLane Item([In] int index);
	}
}
