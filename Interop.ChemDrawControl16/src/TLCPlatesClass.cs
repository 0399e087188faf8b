/*
 * Wraps a native collection of TLCPlate objects that supports foreach and numeric lookup.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ChemDrawControl16
{
	[Guid("FFB33EB9-5046-49BB-90CC-AF0D6D7AC9E7")]
	[DefaultMember("Item")]
	[ComImport]
	[ClassInterface(ClassInterfaceType.None)]
	public class TLCPlatesClass : IChemDrawTLCPlates, TLCPlates, global::System.Collections.IEnumerable
	{
		/// <summary>
		/// This is the restricted new-enumerator member (DispId -4). Its result goes through a
		/// custom marshaler that maps IEnumVARIANT onto IEnumerator.
		/// </summary>
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(1)]
		[DispId(-4)]
		public virtual extern global::System.Collections.IEnumerator GetEnumerator();

		/// <summary>
		/// Being DispId 0 and the type's DefaultMember, Item acts as the collection's indexer.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern TLCPlate Item([In] int index);
	}
}
