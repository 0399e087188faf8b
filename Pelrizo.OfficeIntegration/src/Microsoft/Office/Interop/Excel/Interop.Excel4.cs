/*
 * Declares local COM definitions for the part of the Excel object model this program calls:
 * application events for workbooks and sheet selection, add-ins, chart objects, ranges and sheets.
 * TypeIdentifier marks each as an embedded, type-equivalent definition, so at run time it unifies
 * with the Excel type of the same identity. Calls on the IDispatch-based interfaces go to the
 * running Excel instance through the DispIds given. A member that is not declared here cannot be
 * called through these interfaces, so a new one must be added with its matching DispId. Parameters
 * marked Optional may be left out, and C# then passes Type.Missing for them.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing.Design;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Sh arrives as a plain dispatch object, so a handler casts it to the sheet interface it
    /// needs; Target is the newly selected range.
    /// </summary>
    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.AppEvents_SheetSelectionChangeEventHandler")]
    public delegate void AppEvents_SheetSelectionChangeEventHandler(
        /* __in */
        [In, MarshalAs(UnmanagedType.IDispatch)] object Sh,
        /* __in */
        [In, MarshalAs(UnmanagedType.Interface)] Range Target);

    /// <summary>
    /// Receives the workbook that has just become active.
    /// </summary>
    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.AppEvents_WorkbookActivateEventHandler")]
    public delegate void AppEvents_WorkbookActivateEventHandler(
        /* __in */
        [In, MarshalAs(UnmanagedType.Interface)] Workbook Wb);

    /// <summary>
    /// Success tells the handler whether the save that just ran completed.
    /// </summary>
    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.AppEvents_WorkbookAfterSaveEventHandler")]
    public delegate void AppEvents_WorkbookAfterSaveEventHandler(
        /* __in */
        [In, MarshalAs(UnmanagedType.Interface)] Workbook Wb,
        /* __in */
        [In] bool Success);

    /// <summary>
    /// Cancel is passed by reference and marshalled in and out, so a handler that sets it to true
    /// makes Excel keep the workbook open.
    /// </summary>
    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.AppEvents_WorkbookBeforeCloseEventHandler")]
    public delegate void AppEvents_WorkbookBeforeCloseEventHandler(
        /* __in */
        [In, MarshalAs(UnmanagedType.Interface)] Workbook Wb,
        /* __in, out */
        [In, Out] ref bool Cancel);

    /// <summary>
    /// SaveAsUI is true when Excel is about to show the Save As dialog, and setting Cancel to true
    /// stops the save.
    /// </summary>
    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.AppEvents_WorkbookBeforeSaveEventHandler")]
    public delegate void AppEvents_WorkbookBeforeSaveEventHandler(
        /* __in */
        [In, MarshalAs(UnmanagedType.Interface)] Workbook Wb,
        /* __in */
        [In] bool SaveAsUI,
        /* __in, out */
        [In, Out] ref bool Cancel);

    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.AppEvents_WorkbookDeactivateEventHandler")]
    public delegate void AppEvents_WorkbookDeactivateEventHandler(
        /* __in */
        [In, MarshalAs(UnmanagedType.Interface)] Workbook Wb);

    /// <summary>
    /// The indexer is the default member (DispId 0) and takes a VARIANT, so the index can be a
    /// 1-based position or an add-in name.
    /// </summary>
    [ComImport, TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("00020858-0000-0000-C000-000000000046")]
    public interface AddIns : IEnumerable
    {

        // Properties
        [IndexerName("_Default")]
        AddIn this[[In, MarshalAs(UnmanagedType.Struct)] object Index]
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// DispId 118 is the Count member on every collection declared here.
        /// </summary>
        int Count
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(118)]
            get;
        }
    }

    /// <summary>
    /// Writing Installed installs or uninstalls the add-in in the running Excel instance.
    /// </summary>
    [ComImport, TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("00020857-0000-0000-C000-000000000046")]
    public interface AddIn
    {

        // Properties
        bool Installed
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(550)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(550)]
            [param: In]
            set;
        }

        string Name
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(110)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }

    /// <summary>
    /// Splits a multi-area range into its contiguous blocks, which the int indexer returns from
    /// position 1 up.
    /// </summary>
    [ComImport, TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("00020860-0000-0000-C000-000000000046")]
    public interface Areas : IEnumerable
    {

        // Properties
        int Count
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(118)]
            get;
        }

        [IndexerName("_Default")]
        Range this[[In] int Index]
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    /// <summary>
    /// Activate returns its result as a VARIANT, which callers may ignore.
    /// </summary>
    [ComImport, TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("000208CF-0000-0000-C000-000000000046")]
    public interface ChartObject
    {
        // Properties
        Microsoft.Office.Interop.Excel.Chart Chart
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(7)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        string Name
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(110)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(110)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [MethodImpl(MethodImplOptions.PreserveSig), DispId(304)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object Activate();
    }

    /// <summary>
    /// Items are reached through the Item method rather than an indexer, and each comes back as a
    /// dispatch object that the caller casts to ChartObject.
    /// </summary>
    [ComImport, DefaultMember("_Default"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("000208D0-0000-0000-C000-000000000046")]
    public interface ChartObjects : IEnumerable
    {
        [MethodImpl(MethodImplOptions.PreserveSig), DispId(170)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Item([In, MarshalAs(UnmanagedType.Struct)] object Index);

        // Properties
        int Count
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(118)]
            get;
        }
    }

    /// <summary>
    /// Value and get_Value share DispId 6, so both reach the same Excel property, get_Value with an
    /// explicit data type and Value with the default one.
    /// </summary>
    [ComImport, TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("00020846-0000-0000-C000-000000000046")]
    public interface Range : IEnumerable
    {
        /// <summary>
        /// Cell1 and Cell2 travel as VARIANTs, so each can be an address string or another Range,
        /// and the result is taken relative to this range.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig), SpecialName, DispId(197)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Range get_Range([In, MarshalAs(UnmanagedType.Struct)] object Cell1, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Cell2);

        /// <summary>
        /// For a single cell this yields a scalar; for several cells it yields a two-dimensional
        /// array.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig), SpecialName, DispId(6)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_Value([In, Optional, MarshalAs(UnmanagedType.Struct)] object RangeValueDataType);

        /// <summary>
        /// Both arguments are optional, so a caller can pass only the new value and leave the data
        /// type at its default.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig), SpecialName, DispId(6)]
        void set_Value([In, Optional, MarshalAs(UnmanagedType.Struct)] object RangeValueDataType, [In, Optional, MarshalAs(UnmanagedType.Struct)] object value);

        /// <summary>
        /// When Destination is omitted, Excel copies the range to the clipboard.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig), DispId(551)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object Copy([In, Optional, MarshalAs(UnmanagedType.Struct)] object Destination);

        /// <summary>
        /// Every argument is optional, and ReferenceStyle defaults to xlA1 through
        /// DefaultParameterValue, so reading it with no arguments gives A1-style text such as
        /// "$A$1:$B$2".
        /// </summary>
        [IndexerName("Address")]
        string this[[In, Optional, MarshalAs(UnmanagedType.Struct)] object RowAbsolute, [In, Optional, MarshalAs(UnmanagedType.Struct)] object ColumnAbsolute, [In, Optional, DefaultParameterValue(XlReferenceStyle.xlA1)] XlReferenceStyle ReferenceStyle, [In, Optional, MarshalAs(UnmanagedType.Struct)] object External, [In, Optional, MarshalAs(UnmanagedType.Struct)] object RelativeTo]
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(236)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        // Properties
        Range Columns
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(241)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Width and Height arrive as VARIANT-marshalled doubles in points.
        /// </summary>
        double Width
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(122)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        Range Rows
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(258)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        double Height
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(123)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        // Range.Value read as a property (the default RangeValueDataType), as ExcelImageExtractor reads it
        object Value
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(6)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        /// <summary>
        /// Value2 skips Excel's currency and date conversion, so dates come back as doubles; its
        /// setter writes the cell contents.
        /// </summary>
        object Value2
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(1388)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(1388)]
            [param: In, MarshalAs(UnmanagedType.Struct)]
            set;
        }

        int Count
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(118)]
            get;
        }

        Areas Areas
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(568)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Widens this range to the full rows it touches.
        /// </summary>
        Range EntireRow
        {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(247)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    /// <summary>
    /// Unlike the other interfaces here, Sheets carries no InterfaceType or PreserveSig attributes,
    /// so the runtime's defaults for a ComImport interface apply to it; its indexer returns a
    /// dispatch object that the caller casts to the sheet type it expects.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("000208D7-0000-0000-C000-000000000046")]
    public interface Sheets : IEnumerable
    {
        // Properties
        [IndexerName("_Default")]
        object this[[In, MarshalAs(UnmanagedType.Struct)] object Index]
        {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        int Count
        {
            [DispId(118)]
            get;
        }
    }

}
