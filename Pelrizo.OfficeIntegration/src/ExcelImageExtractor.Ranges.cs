using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;

namespace Pelrizo.OfficeIntegration
{
    /// <summary>
    /// Pictures of cell ranges: Excel copies a range to the clipboard, where it is an enhanced metafile, which is
    /// drawn onto a bitmap. A range too large for one picture is cut into blocks of whole rows.
    /// </summary>
    public partial class ExcelImageExtractor
    {
        private const Int32 MAX_RANGE_BLOCKS = 10;

        private IEnumerable<System.Drawing.Image> GetImages(Range range, string name)
        {
            OnStatusUpdate("GetImages Start:" + name, "DEBUG");

            List<System.Drawing.Image> images = new List<System.Drawing.Image>();
            if (range == null || IsCancelled)
            {
                return images;
            }

            try
            {
                if (ValidateRangeSize(range))
                {
                    images.Add(GetImageViaClipboard(range));
                }
                else
                {
                    OnStatusUpdate("GetImages: range too large for one picture, cutting it into blocks of rows", "DEBUG");
                    foreach (Range block in SplitIntoRowBlocks(range))
                    {
                        if (IsCancelled)
                        {
                            break;
                        }

                        try
                        {
                            if (ValidateRangeSize(block))
                            {
                                images.Add(GetImageViaClipboard(block));
                            }
                        }
                        finally
                        {
                            NAR(block);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                OnStatusUpdate("GetImages exception: " + e.Message, "DEBUG");
            }

            images = images.Where(x => x != null).ToList();
            OnStatusUpdate("GetImages End: Count=" + images.Count, "DEBUG");

            return images;
        }

        /// <summary>
        /// Cuts a range into blocks of whole rows, each no higher than a picture may be
        /// </summary>
        private List<Range> SplitIntoRowBlocks(Range range)
        {
            List<Range> blocks = new List<Range>();
            Int32 maxHeight = CalculateMaxHeight(range);
            Range columns = range.Columns;
            Range rows = range.Rows;
            try
            {
                string lastColumn = ExcelColumnToString(columns.Count);
                Int32 firstRow = 1;
                Int32 rowNumber = 0;
                double blockHeight = 0;
                foreach (Range row in rows)
                {
                    try
                    {
                        rowNumber++;
                        double rowHeight = ConvertTwipsToPixels((Int32)(row.Height * TWIPS_PER_POINT), false);
                        if (blockHeight + rowHeight > maxHeight && rowNumber > firstRow)
                        {
                            blocks.Add(range.get_Range("A" + firstRow, lastColumn + (rowNumber - 1)));
                            firstRow = rowNumber;
                            blockHeight = 0;
                        }
                        blockHeight += rowHeight;
                    }
                    finally
                    {
                        NAR(row);
                    }

                    if (blocks.Count >= MAX_RANGE_BLOCKS || IsCancelled)
                    {
                        break;
                    }
                }

                if (blocks.Count < MAX_RANGE_BLOCKS && rowNumber >= firstRow)
                {
                    blocks.Add(range.get_Range("A" + firstRow, lastColumn + rowNumber));
                }
            }
            finally
            {
                NAR(columns);
                NAR(rows);
            }

            return blocks;
        }

        private System.Drawing.Image GetImageViaClipboard(Range range)
        {
            OnStatusUpdate("GetImageViaClipboard(range) Start", "DEBUG");

            System.Drawing.Image image = null;
            System.Windows.IDataObject data = null;
            try
            {
                data = ClipboardHelper.BackupClipboard();

                range.Copy(Missing.Value);
                image = GetEnhancedMetafileFromClipboard();
            }
            catch (Exception e)
            {
                OnStatusUpdate("GetImageViaClipboard(range) exception: " + e.Message, "DEBUG");
            }
            finally
            {
                try { _excelApplication.CutCopyMode = 0; }
                catch (Exception) { }

                ClipboardHelper.RestoreClipboard(data);
            }

            OnStatusUpdate("GetImageViaClipboard(range) End: success=" + !(image == null), "DEBUG");

            return image;
        }

        /// <summary>
        /// The enhanced metafile on the clipboard, drawn onto a white bitmap; null when there is none
        /// </summary>
        private System.Drawing.Image GetEnhancedMetafileFromClipboard()
        {
            if (!OpenClipboard(_handle))
            {
                return null;
            }

            IntPtr metafileHandle = IntPtr.Zero;
            try
            {
                if (IsClipboardFormatAvailable(CF_ENHMETAFILE) == 0)
                {
                    return null;
                }

                IntPtr clipboardHandle = GetClipboardData(CF_ENHMETAFILE);
                if (clipboardHandle == IntPtr.Zero)
                {
                    return null;
                }

                // The clipboard owns its metafile; the copy belongs to the Metafile below
                metafileHandle = CopyEnhMetaFile(clipboardHandle, IntPtr.Zero);
            }
            finally
            {
                CloseClipboard();
            }

            if (metafileHandle == IntPtr.Zero)
            {
                return null;
            }

            using (Metafile metafile = new Metafile(metafileHandle, true))
            {
                Bitmap bitmap = new Bitmap(Math.Max(1, metafile.Width), Math.Max(1, metafile.Height));
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.White);
                    graphics.DrawImage(metafile, 0, 0, bitmap.Width, bitmap.Height);
                }
                return bitmap;
            }
        }
    }
}
