/*
 * Wraps the COM collection of tables, giving indexed access through Item and foreach iteration
 * through GetEnumerator. Both calls are forwarded by the runtime to the COM object.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ChemDrawControl18
{
	[ComImport]
	[Guid("23D9F383-BFF9-4B24-85B6-B04A90C14C88")]
	[DefaultMember("Item")]
	[ClassInterface(ClassInterfaceType.None)]
	public class TablesClass : Tables, IChemDrawTables, IEnumerable
	{
		/// <summary>
		/// DispId -4 and the custom marshaler turn the COM IEnumVARIANT into an IEnumerator.
		/// FRestricted hides the method from scripting.
		/// </summary>
		[TypeLibFunc(TypeLibFuncFlags.FRestricted)]
		[DispId(-4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public virtual extern IEnumerator GetEnumerator();

		/// <summary>
		/// DispId 0 makes Item the default member, matching DefaultMember on the class.
		/// </summary>
		[DispId(0)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern Table Item([In] int index);
	}
}
