/*
 * Declares the managed wrapper for a native table object. Rows and columns can be inserted or
 * removed by number, and the table can be deleted or tagged by name like other drawing objects.
 * Every extern member is forwarded by the runtime to the COM instance named by the Guid. Calls
 * typed as IChemDrawObject go through the explicit members at the end.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ChemDrawControl16
{
	[Guid("2735B589-211C-4B67-9A4B-25BD464C2478")]
	[ComImport]
	[ClassInterface(ClassInterfaceType.None)]
	public class TableClass : IChemDrawTable, Table, IChemDrawObject
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(19)]
		public virtual extern void Delete();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(23)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IChemDrawObjectTag GetObjectTag([In][MarshalAs(UnmanagedType.BStr)] string name);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(24)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IChemDrawObjectTag MakeObjectTag([In][MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);

		/// <summary>
		/// The row number is passed as a 32-bit int with no managed-side check, so its valid range
		/// is whatever the native table accepts.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(102)]
		public virtual extern void AddRow([In] int newRowNum);

		/// <summary>
		/// As with AddRow, the column number goes straight to the native object unchecked.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(103)]
		public virtual extern void AddColumn([In] int newColumnNum);

		/// <summary>
		/// Removes the row with the given number on the native side. The argument is not validated
		/// here.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(104)]
		public virtual extern void DeleteRow([In] int rowNum);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(105)]
		public virtual extern void DeleteColumn([In] int columnNum);

		/// <summary>
		/// Calls through an IChemDrawObject reference land on these explicit members instead of on
		/// the public Delete and tag methods.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern void IChemDrawObject.Delete();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IChemDrawObjectTag IChemDrawObject.GetObjectTag([In][MarshalAs(UnmanagedType.BStr)] string name);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		extern IChemDrawObjectTag IChemDrawObject.MakeObjectTag([In][MarshalAs(UnmanagedType.BStr)] string name, [In] bool duplicatesAllowed);
	}
}
