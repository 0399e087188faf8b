/*
 * Wraps a native collection of Table objects that can be enumerated or indexed.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ChemDrawControl16
{
	[Guid("23D9F383-BFF9-4B24-85B6-B04A90C14C88")]
	[DefaultMember("Item")]
	[ComImport]
	[ClassInterface(ClassInterfaceType.None)]
	public class TablesClass : IChemDrawTables, Tables, global::System.Collections.IEnumerable
	{
		/// <summary>
		/// Standard DispId -4 enumerator. The marshaler adapts the native IEnumVARIANT so foreach
		/// can walk the tables.
		/// </summary>
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(1)]
		[DispId(-4)]
		public virtual extern global::System.Collections.IEnumerator GetEnumerator();

		/// <summary>
		/// Item is the default member through DispId 0, so indexing the collection calls it with
		/// the given int.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern Table Item([In] int index);
	}
}
