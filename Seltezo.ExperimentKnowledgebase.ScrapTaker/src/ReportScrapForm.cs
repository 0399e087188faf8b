/*
 * Shows one tab per report fragment, each holding a web browser that loads the fragment's URL with
 * a session header above a comment box, and keeps the checked list and the tabs in step by
 * position. When the form is shown, it fills the list and tabs from ReportFragments and selects
 * every tab once so that each browser is laid out. Every DocumentCompleted and item check
 * recomputes the send button, which needs a valid target plus either a checked item or an earlier
 * capture. On send, each checked tab is drawn to a bitmap through the document's view object,
 * cropped to its non-white content and stored on the fragment with its comment. The form then
 * closes with OK or Cancel, or stays open for a retry when a capture came out blank.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
	public class ReportScrapForm : Form
	{
		/// <summary>
		/// COM interface declared here so the browser's DOM document can be cast to it and drawn
		/// into a GDI device context; only Draw is called, and PreserveSig makes each method return
		/// its HRESULT instead of throwing.
		/// </summary>
		[Guid("0000010d-0000-0000-C000-000000000046"),
		 ComImport,
		 ComVisible(true),
		 InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IViewObject
		{
			[MethodImpl(MethodImplOptions.PreserveSig)]
			[return: MarshalAs(UnmanagedType.I4)]
			int Draw(
				[MarshalAs(UnmanagedType.U4)] uint dwDrawAspect,
				int lindex,
				IntPtr pvAspect,
				[In] IntPtr ptd,
				IntPtr hdcTargetDev,
				IntPtr hdcDraw,
				[MarshalAs(UnmanagedType.Struct)] ref Rectangle lprcBounds,
				[MarshalAs(UnmanagedType.Struct)] ref Rectangle lprcWBounds,
				IntPtr pfnContinue,
				[MarshalAs(UnmanagedType.U4)] uint dwContinue);
			[MethodImpl(MethodImplOptions.PreserveSig)]
			int GetColorSet([In, MarshalAs(UnmanagedType.U4)] int dwDrawAspect,
				int lindex,
				IntPtr pvAspect,
				[In] IntPtr ptd,
				IntPtr hicTargetDev,
				[Out] IntPtr ppColorSet);
			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Freeze([In, MarshalAs(UnmanagedType.U4)] int dwDrawAspect,
				int lindex,
				IntPtr pvAspect,
				[Out] IntPtr pdwFreeze);
			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Unfreeze([In, MarshalAs(UnmanagedType.U4)] int dwFreeze);
		}

		private string _appUrl;
		private string _plpSessionKey;
		private EkbRestApi _EkbRestApi;
		/// <summary>
		/// Must be set before the form is shown; its order fixes the order of both the checked list
		/// and the tabs, and the capture loop pairs list item i with tab i.
		/// </summary>
		public List<ReportFragment> ReportFragments { get; set; }
		private int pagesRendered = 0;

		private IContainer components = null;
		private Button SendButton;
		private GroupBox groupBox1;
		private CheckedListBox TableOfContents;
		private GroupBox groupBox2;
		private TabControl tabControl;
		private TabPage tabPage1;
		private TabPage tabPage2;
		private PictureBox loadingMaskPictureBox;
		private SplitContainer splitContainer1;
		private TargetSelectControl targetSelectControl1;

		public ReportScrapForm()
		{
			InitializeComponent();
			// Drops the designer's placeholder titles so the list stays empty until SetupTOC fills
			// it from ReportFragments.
			TableOfContents.Items.Clear();
		}

		public SendMode SendMode { set; get; }
		public string TargetType { get; set; }
		public string TargetName { get; set; }
		public string TargetId { get; set; }

		public ReportScrapForm(string appUrl, string plpSessionKey, string referrerUrl, EkbRestApi api = null)
			: this()
		{
			_plpSessionKey = plpSessionKey;
			_appUrl = appUrl;
			// When no API is passed, one is built from the same URL and session key, and that
			// instance is handed to the target selector.
			_EkbRestApi = api ?? EkbRestApi.Create(_appUrl, _plpSessionKey);
			targetSelectControl1.Init(_EkbRestApi, referrerUrl);
		}

		private void ReportScrapForm_Load(object sender, EventArgs e)
		{
			// Overrides the designer's 1052 by 502 client size with a 1024 by 768 outer size.
			this.Width = 1024;
			this.Height = 768;
		}

		public void SetupTOC()
		{
			TableOfContents.Items.Clear();
			// With no fragments the list stays empty and the send button keeps its current state,
			// which the designer sets to disabled.
			if (ReportFragments == null || ReportFragments.Count == 0)
			{
				return;
			}

			// Enabled without checking the target; the next DocumentCompleted or item check
			// recomputes it.
			SendButton.Enabled = true;
			foreach (var reportFragment in ReportFragments)
			{
				// Each fragment is added already checked, so by default every section is captured.
				TableOfContents.Items.Add(reportFragment, true);
			}
			
		}

		public void SetupTabs()
		{
			// Removes the two designer pages so that tab i matches list item i; ReportFragments
			// must be non-null here.
			tabControl.TabPages.Clear();
			foreach (var tableOfContentsItem in ReportFragments)
			{
				// Create the tab
				var newPage = new TabPage(tableOfContentsItem.Id);
				tabControl.TabPages.Add(newPage);

				// Setup a table inside the new tab
				var tlpPageItem = new TableLayoutPanel();
				tlpPageItem.RowCount = 2;
				tlpPageItem.ColumnCount = 1;
				tlpPageItem.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
				// The top row takes all remaining height for the browser; the bottom row is fixed
				// at 80 pixels for the comment box.
				tlpPageItem.RowStyles.Add(new RowStyle(SizeType.Absolute, 80F));
				tlpPageItem.Dock = DockStyle.Fill;
				newPage.Controls.Add(tlpPageItem);

				// put the browser in the top slot
				try
				{
					var newBrowser = new WebBrowser();
					// The session key travels as an extra header on this navigation only; images
					// on the page get it in their query string from newBrowser_DocumentCompleted.
					var appendHeader = "X-AEP-SessionId: " + _plpSessionKey + "\r\n";

					// A malformed FragmentUrl makes the Uri constructor throw before the browser
					// is added, so the tab gets only its comment box and the capture loop skips
					// that tab.
					newBrowser.Navigate(new Uri(tableOfContentsItem.FragmentUrl), String.Empty, null, appendHeader);
					newBrowser.Dock = DockStyle.Fill;
					newBrowser.DocumentCompleted += newBrowser_DocumentCompleted;
					// These fixed names let CaptureBrowserImagesAndComments find the browser and
					// the comment box with Controls.Find.
					newBrowser.Name = "WebBrowser";
					tlpPageItem.Controls.Add(newBrowser, 0, 0);
					tlpPageItem.Controls.Add(newBrowser, 0, 0);
					// allow the browser to render content
					newBrowser.Refresh();
				}
				catch (Exception e)
				{
					MessageBox.Show(GetMessage(e), "Error Loading Browser");
				}

				// put the rich text box in the bottom slot
				var richTextBoxWithBanner = new RichTextBoxWithBanner();
				richTextBoxWithBanner.BannerText = "Enter comment here...";
				richTextBoxWithBanner.Name = "RichTextBoxWithBanner";
				richTextBoxWithBanner.Multiline = true;
				richTextBoxWithBanner.ScrollBars = RichTextBoxScrollBars.Vertical;
				// Prefills the box with the fragment's stored comment, which a non-blank capture
				// overwrites with the current text.
				richTextBoxWithBanner.Text = tableOfContentsItem.Comment;

				tlpPageItem.Controls.Add(richTextBoxWithBanner, 0, 1);

				richTextBoxWithBanner.Dock = DockStyle.Fill;
			}
		}

		/// <summary>
		/// Joins the message of the exception and of each inner exception, outermost first, one per
		/// line.
		/// </summary>
		private static string GetMessage(Exception e)
		{
			if (e.InnerException != null)
				return e.Message + Environment.NewLine + GetMessage(e.InnerException);
			return e.Message;
		}

		private void newBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			// We can get several Document_Completed calls for each page because of frames, so
			// keep track of how many pages have been rendered
			pagesRendered++;

			// Called with no pending checkbox change, so every item's current checked state is
			// read.
			UpdateSendbuttonEnabled();

			// Add the session key to any EKB images
			var browser = (WebBrowser)sender;
			var document = browser.Document;
			foreach (HtmlElement img in document.Images)
			{
				var attribute = img.GetAttribute("src");
				// An src of .../ekb/img?id=5 becomes .../ekb/img?id=5&AEPSessionID= followed by
				// the key.
				if (attribute.Contains("/ekb/") && !attribute.Contains("&AEPSessionID="))
				{
					img.SetAttribute("src", attribute + "&AEPSessionID=" + _plpSessionKey);
				}
			}
		}

		private void webBrowser_FileDownload(object sender, EventArgs e)
		{
		}

		private void UpdateSendbuttonEnabled()
		{
			UpdateSendbuttonEnabled(-1, false);
		}

		/// <summary>
		/// ItemCheck fires before the list stores the new state, so the pending change for
		/// checkBoxIndex replaces GetItemChecked for that item; -1 matches no index.
		/// </summary>
		private void UpdateSendbuttonEnabled(int checkBoxIndex, bool checkBoxChecked)
		{
			string message;
			bool enable = targetSelectControl1.IsValid(out message);

			if (enable)
			{
				bool fragmentsChecked = false;
				bool anyCuttingsCaptured = false;
				// Check if ANY checkboxes are checked
				for (int j = 0; j < TableOfContents.Items.Count; j++)
				{
					if (checkBoxIndex == j)
					{
						fragmentsChecked |= checkBoxChecked;
					}
					else
					{
						fragmentsChecked |= TableOfContents.GetItemChecked(j);
					}

					// Captures are counted on all items, checked or not. Example: A checked with
					// no captures gives "Send"; A checked and B captured gives "Recapture and
					// Send"; nothing checked and B captured gives "Send Captured Cuttings".
					anyCuttingsCaptured |= (((ReportFragment)TableOfContents.Items[j]).CuttingImage != null);

				}

				// If no boxes are checked, make sure at least one section has been captured
				if (!fragmentsChecked)
				{
					if (anyCuttingsCaptured)
					{
						SendButton.Text = "Send Captured Cuttings";
						enable = true;
					}
					else
					{
						enable = false;
					}
				}
				else
				{
					// At least one box is checked
					if (anyCuttingsCaptured)
					{
						SendButton.Text = "Recapture and Send";
					}
					else
					{
						SendButton.Text = "Send";
					}
					enable &= fragmentsChecked;
				}
			}

			SendButton.Enabled = enable;

		}

		private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The two selection handlers mirror each other by position, relying on tab i belonging
			// to item i.
			TableOfContents.SelectedIndex = tabControl.SelectedIndex;
		}
		private void TableOfContents_SelectedIndexChanged(object sender, EventArgs e)
		{
			tabControl.SelectedIndex = TableOfContents.SelectedIndex;
		}

		/// <summary>
		/// Selects every tab in turn and pumps messages so each browser is shown and painted at
		/// least once, then restores the earlier selection.
		/// </summary>
		public void CycleTabs()
		{
			int index = tabControl.SelectedIndex;
			foreach (TabPage tabpage in tabControl.TabPages)
			{
				tabControl.SelectedTab = tabpage;
				tabpage.Invalidate(true);
				tabpage.Update();
				Application.DoEvents();
			}
			tabControl.SelectedIndex = index;
		}

		/// <summary>
		/// Captures ContentBrowser images and comments for checked items in the TOC list
		/// </summary>
		public bool CaptureBrowserImagesAndComments()
		{
			// i advances in step with the tabs, so the tab order must equal the list order.
			int i = 0;
			bool blank = false;
			foreach (TabPage tabPage in tabControl.TabPages)
			{
				if (TableOfContents.GetItemChecked(i))
				{
					var browser = tabPage.Controls.Find("WebBrowser", true).FirstOrDefault() as WebBrowser;
					var rtb = tabPage.Controls.Find("RichTextBoxWithBanner", true).FirstOrDefault() as RichTextBoxWithBanner;
					if (browser != null && rtb != null)
					{
						bool isBlank;
						Bitmap bitmap = GetBrowserImage(browser, out isBlank);
						blank |= isBlank;
						// Items that captured content are unchecked and blank ones stay checked,
						// so afterwards the checked items are the sections still lacking a
						// capture, which SendButton_Click lists and a Retry captures again.
						TableOfContents.SetItemChecked(i, isBlank);
						Application.DoEvents();
						// A blank capture keeps the fragment's earlier image and comment.
						if (!isBlank)
						{
							var reportFragment = (ReportFragment)TableOfContents.Items[i];
							reportFragment.CuttingImage = bitmap;
							reportFragment.Comment = rtb.Text;
						}
					}
				}
				i++;
			}
			// True when at least one checked section came out blank.
			return blank;
		}



		/// <summary>
		/// Draws the whole scrollable document, not just the visible part: the control is detached
		/// from its parent, undocked and resized to the body's scroll rectangle before drawing, and
		/// the finally block restores size, style, scroll bars, parent, docking and redraw even if
		/// Draw throws.
		/// </summary>
		private Bitmap BrowserToBitmap(WebBrowser wb)
		{
			var parent = wb.Parent;
			var cs = wb.ClientSize;
			// ScrollRectangle spans the full document, so a 600 by 2400 page gives a 600 by 2400
			// bitmap.
			var docRect = wb.Document.Body.ScrollRectangle;
			var bitmap = new Bitmap(docRect.Width, docRect.Height);

			var viewObject = wb.Document.DomDocument as IViewObject;

			// hide window drawing
			WinAPI.SetRedraw(wb.Handle, false);
			if (parent != null) parent.Controls.Remove(wb);
			wb.Dock = DockStyle.None;

			// hide scrollbars that are outside document area,
			// because they appear at right/bottom of bitmap
			wb.ScrollBarsEnabled = false;
			wb.Document.Body.Style = "{overflow: hidden}";

			// change the control size to snapshot size
			wb.ClientSize = docRect.Size;

			try
			{
				// use IViewObject.Draw()
				using (var g = Graphics.FromImage(bitmap))
				{
					// While the HDC is held, the Graphics object cannot be used, so it is released
					// before Flush.
					var hdc = g.GetHdc();
					viewObject.Draw(1, -1, IntPtr.Zero, IntPtr.Zero,
						IntPtr.Zero, hdc, ref docRect, ref docRect, IntPtr.Zero, 0);
					g.ReleaseHdc(hdc);
					g.Flush();
				}
			}
			finally
			{
				wb.ClientSize = cs;
				wb.Document.Body.Style = null;
				wb.ScrollBarsEnabled = true;
				if (parent != null) parent.Controls.Add(wb);
				wb.Dock = DockStyle.Fill;
				WinAPI.SetRedraw(wb.Handle, true); // show window drawing again
			}

			return bitmap;
		}

		/// <summary>
		/// Returns the cropped bitmap, or the full uncropped capture when isBlank is true.
		/// </summary>
		public Bitmap GetBrowserImage(WebBrowser webBrowser, out bool isBlank)
		{
			var browserImage = BrowserToBitmap(webBrowser);

			var img = AutoCrop(browserImage, out isBlank);
			if (img != browserImage)
			{
				browserImage.Dispose();
			}
			return img;
		}

		private void SendButton_Click(object sender, EventArgs e)
		{
			try
			{
				// Disabled first so a second click cannot start another capture while DoEvents
				// pumps messages.
				SendButton.Enabled = false;
				SendButton.Text = "Capturing Images...";
				Application.DoEvents();

				// The target choice is copied to public properties so the caller can read it after
				// the dialog closes.
				SendMode = targetSelectControl1.SendMode;
				TargetType = targetSelectControl1.TargetType;
				TargetName = targetSelectControl1.TargetName;
				TargetId = targetSelectControl1.TargetId;

				var blank = CaptureBrowserImagesAndComments();

				if (blank)
				{
					string message = "";
					// The checked items here are the blank sections, because captured ones were
					// unchecked; they are joined with commas using each fragment's ToString.
					foreach (var item in TableOfContents.CheckedItems)
					{
						if (message != "")
						{
							message += ", ";
						}
						message += item;
					}
					var alert = TableOfContents.CheckedItems.Count > 1
						? "The cuttings for the selected sections (" + message + ") were blank, do you want to:"
						: "The cutting for the selected section (" + message + ") is blank, do you want to:";
					var response = MessageBox.Show(alert + Environment.NewLine + Environment.NewLine +
						"Abort: Ignore the captured cuttings and close the form" + Environment.NewLine +
						"Retry: Try to capture the blank cuttings again" + Environment.NewLine +
						"Ignore: Ignore the blank cuttings and send only cuttings with data", "Blank Cuttings Found",
						MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Exclamation);
					// Ignore closes with OK and keeps the images stored for non-blank sections;
					// Abort closes with Cancel; Retry leaves the blank sections checked for
					// another attempt.
					if (response == DialogResult.Ignore)
					{
						this.DialogResult = DialogResult.OK;
						this.Close();
					}
					else if (response == DialogResult.Abort)
					{
						this.DialogResult = DialogResult.Cancel;
						this.Close();
					}
					else
					{
						SendButton.Enabled = true;
						// Recomputes enabled state from target validity and checks, which also
						// replaces the "Capturing Images..." text.
						UpdateSendbuttonEnabled();
					}
				}
				else
				{
					this.DialogResult = DialogResult.OK;
					this.Close();
				}

			}
			catch (Exception ex)
			{
				// Only the message is shown, and the form stays open.
				Utilities.ShowError(ex.Message);
			}
		}

		private void ReportScrapForm_Shown(object sender, EventArgs e)
		{
			TopMost = true;
			this.BringToFront();
			this.Focus();
			loadingMaskPictureBox.Visible = true;
			loadingMaskPictureBox.BringToFront();
			// Paints the loading mask before the long synchronous setup blocks the UI thread; the
			// list must be filled before the tabs are cycled and index 0 is selected.
			Application.DoEvents();
			SetupTOC();
			SetupTabs();
			TableOfContents.SelectedIndex = 0;
			CycleTabs();
			loadingMaskPictureBox.SendToBack();
			loadingMaskPictureBox.Visible = false;
		}

		public byte[][] GetRGB(Bitmap bmp)
		{
			// Format24bppRgb gives 3 bytes per pixel; each row is Stride bytes, padded to a
			// multiple of four, so the loop skips the padding at each row end. Example: width 5
			// gives 15 data bytes, Stride 16 and padding 1, so when i reaches 16*1-1 = 15 it jumps
			// to 16. The three arrays hold the first, second and third byte of each pixel.
			var bmpData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

			var ptr = bmpData.Scan0;
			var pixelCount = bmp.Width * bmp.Height;

			var totalBytes = bmpData.Stride * bmp.Height;
			var padding = bmpData.Stride - (bmp.Width * 3);

			var pixelIndex = 0;
			int nextLine = 1;

			var redValues = new byte[pixelCount];
			var greenValues = new byte[pixelCount];
			var blueValues = new byte[pixelCount];
			var bytes = new byte[totalBytes];

			Marshal.Copy(ptr, bytes, 0, totalBytes);

			for (int i = 0; i <= totalBytes - padding - 3; i += 3)
			{
				// This line corrects for the Stride
				if (i == bmpData.Stride * nextLine - padding)
				{
					i += padding;
					nextLine++;
				}
				redValues[pixelIndex] = bytes[i];
				greenValues[pixelIndex] = bytes[i + 1];
				blueValues[pixelIndex] = bytes[i + 2];
				pixelIndex++;
			}

			bmp.UnlockBits(bmpData);

			return new[] { redValues, greenValues, blueValues };
		}

		/// <summary>
		/// Scans pixels row by row; whiteCount is the current run of white pixels, reset by any
		/// darker pixel and at each row end, so whiteCount equal to Width means an all-white row.
		/// </summary>
		public Bitmap AutoCrop(Bitmap bmp, out bool isBlank)
		{
			// Get rgb arrays
			var rgbValues = GetRGB(bmp);

			// Store boundries, start with opposite for comparison value
			int lastRow = bmp.Height - 1;
			int topBoundry = 0;
			int bottomBoundry = lastRow;
			int leftBoundry = bmp.Width;
			int rightBoundry = 0;
			int whiteCount = 0;

			int accuracy = 98;

			// Set when the previous row was not entirely white
			var end = false;

			//  Loop through all pixels from left across and down
			for (var i = 0; i < rgbValues[0].Length; i++)
			{
				var x = i % bmp.Width;
				// i / bmp.Width is already integer division, so y is the row index.
				var y = (int)Math.Floor((decimal)(i / bmp.Width));

				// 255 * 98 / 100 is 249 in integer arithmetic; a pixel is white when all three
				// bytes are at least 249.
				var intensity = (255 * accuracy / 100);

				// if pixel is determined to be a white pixel then increment white pixel count
				if (rgbValues[0][i] >= intensity && rgbValues[1][i] >= intensity && rgbValues[2][i] >= intensity)
				{
					whiteCount++;
					// the first white pixel after content marks a candidate right boundry
					rightBoundry = (x > rightBoundry && whiteCount == 1) ? x : rightBoundry;
				}
				else
				{
					// A dark pixel that follows a white run moves leftBoundry to its column if
					// that is further left.
					leftBoundry = (x < leftBoundry && whiteCount >= 1) ? x : leftBoundry;
					// A dark last-column pixel with no white run before it pushes the right edge
					// to the last column.
					rightBoundry = ((x == bmp.Width - 1) && whiteCount == 0) ? bmp.Width - 1 : rightBoundry;
					whiteCount = 0;
				}

				//  When a whole row is white
				if (whiteCount == bmp.Width)
				{
					// Top bounds
					topBoundry = ((y - topBoundry) < 3) ? y : topBoundry;

					//  Bottom boundries, where white row ends
					bottomBoundry = (end && x == bmp.Width - 1 && y > topBoundry + 1) ? y : bottomBoundry;
				}

				//  Detect left boundry
				leftBoundry = (x == 0 && whiteCount == 0) ? 0 : leftBoundry;

				//  If something was detected at the bottom of the page, set
				//  bottom to bottom of page
				bottomBoundry = (y == lastRow && x == bmp.Width - 1 && whiteCount != bmp.Width && end != false) ? lastRow + 1 : bottomBoundry;

				//  reset end after each row
				if (x == (bmp.Width - 1))
				{
					end = (whiteCount < bmp.Width);
					whiteCount = 0;
				}
			}
			// Final crop information
			rightBoundry = (rightBoundry == 0) ? bmp.Width : rightBoundry;
			leftBoundry = (leftBoundry == bmp.Width) ? 0 : leftBoundry;
			isBlank = rightBoundry <= leftBoundry || bottomBoundry <= topBoundry; // Blank if the crop rectangle is empty either vertically or horizontally
			var cropImg = bmp;

			// check if something needs to be cropped
			if (!isBlank)
			{
				leftBoundry = Math.Max(leftBoundry - 12, 0);  // Extend a little to make some margin.
				rightBoundry = Math.Min(rightBoundry + 12, bmp.Width);
				topBoundry = Math.Max(topBoundry - 12, 0);
				bottomBoundry = Math.Min(bottomBoundry + 12, bmp.Height);
				// Clone copies the region into a new bitmap in the same pixel format; when blank,
				// the full capture is returned unchanged.
				cropImg = bmp.Clone(new Rectangle(leftBoundry, topBoundry, rightBoundry - leftBoundry, bottomBoundry - topBoundry), bmp.PixelFormat);
			}
			return cropImg;
		}

		private void TableOfContents_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			try
			{
				UpdateSendbuttonEnabled(e.Index, e.NewValue == CheckState.Checked);
			}
			catch (Exception ex)
			{
				Utilities.ShowError(ex.Message);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout; the placeholder list items and two tab pages made here are cleared by
		/// the constructor and SetupTabs.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(ReportScrapForm));
			this.SendButton = new Button();
			this.groupBox1 = new GroupBox();
			this.TableOfContents = new CheckedListBox();
			this.groupBox2 = new GroupBox();
			this.tabControl = new TabControl();
			this.tabPage1 = new TabPage();
			this.tabPage2 = new TabPage();
			this.loadingMaskPictureBox = new PictureBox();
			this.splitContainer1 = new SplitContainer();
			this.targetSelectControl1 = new TargetSelectControl();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.tabControl.SuspendLayout();
			((ISupportInitialize)(this.loadingMaskPictureBox)).BeginInit();
			((ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// SendButton
			// 
			this.SendButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.SendButton.Enabled = false;
			this.SendButton.Image = (Image)resources.GetObject("SendButton.Image");
			this.SendButton.ImageAlign = ContentAlignment.MiddleLeft;
			this.SendButton.Location = new Point(869, 435);
			this.SendButton.Name = "SendButton";
			this.SendButton.Size = new Size(171, 58);
			this.SendButton.TabIndex = 5;
			this.SendButton.Text = "OK";
			this.SendButton.UseVisualStyleBackColor = true;
			this.SendButton.Click += new EventHandler(this.SendButton_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.TableOfContents);
			this.groupBox1.Dock = DockStyle.Fill;
			this.groupBox1.Location = new Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(346, 425);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Report Contents";
			// 
			// TableOfContents
			// 
			this.TableOfContents.Dock = DockStyle.Fill;
			this.TableOfContents.FormattingEnabled = true;
			this.TableOfContents.Items.AddRange(new object[] {
			"Title 1",
			"Title 2",
			"Title 3",
			"Title 4",
			"Title 5"});
			this.TableOfContents.Location = new Point(3, 16);
			this.TableOfContents.Name = "TableOfContents";
			this.TableOfContents.Size = new Size(340, 406);
			this.TableOfContents.TabIndex = 1;
			this.TableOfContents.ItemCheck += new ItemCheckEventHandler(this.TableOfContents_ItemCheck);
			this.TableOfContents.SelectedIndexChanged += new EventHandler(this.TableOfContents_SelectedIndexChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.tabControl);
			this.groupBox2.Dock = DockStyle.Fill;
			this.groupBox2.Location = new Point(0, 0);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new Size(690, 425);
			this.groupBox2.TabIndex = 2;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Cuttings";
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabPage1);
			this.tabControl.Controls.Add(this.tabPage2);
			this.tabControl.Dock = DockStyle.Fill;
			this.tabControl.Location = new Point(3, 16);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new Size(684, 406);
			this.tabControl.TabIndex = 3;
			this.tabControl.SelectedIndexChanged += new EventHandler(this.tabControl_SelectedIndexChanged);
			// 
			// tabPage1
			// 
			this.tabPage1.Location = new Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new Padding(3);
			this.tabPage1.Size = new Size(676, 380);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "tabPage1";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// tabPage2
			// 
			this.tabPage2.Location = new Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new Padding(3);
			this.tabPage2.Size = new Size(676, 380);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "tabPage2";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// loadingMaskPictureBox
			// 
			this.loadingMaskPictureBox.Dock = DockStyle.Fill;
			this.loadingMaskPictureBox.Image = (Image)resources.GetObject("loadingMaskPictureBox.Image");
			this.loadingMaskPictureBox.Location = new Point(0, 0);
			this.loadingMaskPictureBox.Name = "loadingMaskPictureBox";
			this.loadingMaskPictureBox.Size = new Size(1052, 502);
			this.loadingMaskPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
			this.loadingMaskPictureBox.TabIndex = 13;
			this.loadingMaskPictureBox.TabStop = false;
			this.loadingMaskPictureBox.Visible = false;
			// 
			// splitContainer1
			// 
			this.splitContainer1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.splitContainer1.Location = new Point(6, 2);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Panel1.Controls.Add(this.groupBox1);
			this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
			this.splitContainer1.Size = new Size(1040, 425);
			this.splitContainer1.SplitterDistance = 346;
			this.splitContainer1.TabIndex = 14;
			// 
			// targetSelectControl1
			// 
			this.targetSelectControl1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.targetSelectControl1.Location = new Point(9, 436);
			this.targetSelectControl1.Name = "targetSelectControl1";
			this.targetSelectControl1.Size = new Size(857, 57);
			this.targetSelectControl1.TabIndex = 4;
			// 
			// ReportScrapForm
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(1052, 502);
			this.Controls.Add(this.targetSelectControl1);
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.SendButton);
			this.Controls.Add(this.loadingMaskPictureBox);
			this.Icon = (Icon)resources.GetObject("$this.Icon");
			this.MinimizeBox = false;
			this.MinimumSize = new Size(505, 390);
			this.Name = "ReportScrapForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Report Section Cuttings";
			this.Load += new EventHandler(this.ReportScrapForm_Load);
			this.Shown += new EventHandler(this.ReportScrapForm_Shown);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			((ISupportInitialize)(this.loadingMaskPictureBox)).EndInit();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

	}
}
