/*
 * Shows a borderless, 60%-opaque window over one screen, where a left-button drag outlines a
 * rectangle that is captured when the button is released. Mouse down records the anchor point in
 * screen coordinates. Each move then rebuilds the ordered corners from the anchor and the cursor,
 * and invalidates the old and new areas. Paint copies the live screen pixels into that area and
 * draws a dashed border, which turns red past MaxWidth. Mouse up calls SaveSelection, which hides
 * the overlay, grabs the pixels, shrinks them to MaxWidth if wider, and opens a SnapshotForm whose
 * accepted results are copied to public properties for the caller.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Seltezo.ExperimentKnowledgebase.ScrapTaker {
	public class ScreenCaptureForm : Form {
		public enum CursPos {
			WithinSelectionArea,
			OutsideSelectionArea,
			TopLine,
			BottomLine,
			LeftLine,
			RightLine,
			TopLeft,
			TopRight,
			BottomLeft,
			BottomRight
		}

		public enum ClickAction {
			NoClick,
			Dragging,
			Outside,
			TopSizing,
			BottomSizing,
			LeftSizing,
			TopLeftSizing,
			BottomLeftSizing,
			RightSizing,
			TopRightSizing,
			BottomRightSizing
		}

		string _appUrl;
		string _plpSessionId;
		string _referrerUrl;
		/// <summary>
		/// The screen the overlay covers; subtracting its Bounds origin turns screen coordinates
		/// into this form's client coordinates in Paint, DrawSelection and GetFormPosition.
		/// </summary>
		Screen _FormScreen;
		public ScreenCaptureForm.ClickAction CurrentAction;
		/// <summary>
		/// Screen coordinates of the left-button press, the fixed corner that the selection grows
		/// from.
		/// </summary>
		public Point ClickPoint = new Point();
		/// <summary>
		/// Selection corners in screen coordinates; DrawSelection keeps top-left at or below
		/// bottom-right on both axes.
		/// </summary>
		public Point CurrentTopLeft = new Point();
		public Point CurrentBottomRight = new Point();
		public Point PreviousTopLeft = new Point();
		public Point PreviousBottomRight = new Point();
		public bool LeftButtonDown = false;
		public bool RectangleDrawn = false;
		public bool ReadyToDrag = false;
		public int RectangleHeight;
		public int RectangleWidth;
		public Point DragClickRelative = new Point();
		Graphics g;
		/// <summary>
		/// The border is blue while the selection fits within MaxWidth and red otherwise; Paint
		/// sets the dash pattern on whichever pen it uses.
		/// </summary>
		Pen BluePen = new Pen(Color.FromArgb(255, 20, 20, 255), 1);
		Pen RedPen = new Pen(Color.FromArgb(255, 255, 20, 20), 1);
		Brush TransparentBrush = new SolidBrush(Color.FromArgb(255, 0, 0, 0));

        /// <summary>
        /// Suppress right click behavior.   It seems to cause cancel.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                e = null;
            base.OnMouseClick(e);
        }

        /// <summary>
		/// Initializes a new instance of the Capture class.
		/// </summary>
		private ScreenCaptureForm() {
			// Must run first so closeButton and the designer properties exist before the handlers
			// below are attached.
			InitializeComponent();

			// Add event handlers for capture functionality
			MouseDown += new MouseEventHandler(this.mouse_Click);
			MouseUp += new MouseEventHandler(this.mouse_Up);
			MouseMove += new MouseEventHandler(this.mouse_Move);
			this.Paint += new PaintEventHandler(this.ScreenCaptureForm_Paint);

			g = this.CreateGraphics();
		}

		/// <summary>
		/// A zero processHandle places the overlay on the screen under the mouse, and any other
		/// handle places it on that window's screen; Left/Top at that screen's origin let the
		/// maximize in Shown cover that monitor.
		/// </summary>
		public ScreenCaptureForm(IntPtr processHandle, string appUrl, string plpSessionId, string referrerUrl)
			: this() {
			_plpSessionId = plpSessionId;
			_appUrl = appUrl;
			_referrerUrl = referrerUrl;
			// Set processId of application window 
			SelectedProcessHandle = processHandle;

			if (SelectedProcessHandle == IntPtr.Zero) {
				_FormScreen = Screen.FromPoint(Control.MousePosition);
			}
			else {
				_FormScreen = Screen.FromHandle(SelectedProcessHandle);
			}
			this.Left = _FormScreen.Bounds.Left;
			this.Top = _FormScreen.Bounds.Top;
		}

		private void ScreenCaptureForm_Paint(object sender, PaintEventArgs e) {
			// Example: MaxWidth 800 with corners at X 100 and 950 gives width 850, so the red pen
			// is chosen.
			int width = Math.Abs(CurrentTopLeft.X - CurrentBottomRight.X);
			Pen borderPen = BluePen;
			Point bottomRight = ToFormClientPoint(CurrentBottomRight, _FormScreen);
			Point topLeft = ToFormClientPoint(CurrentTopLeft, _FormScreen);

			if (width > this.MaxWidth)
				borderPen = RedPen;

			Graphics g = e.Graphics;

			borderPen.DashPattern = new float[] { 8f, 8f };
			Size dimensions = new Size(bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);

			// The source is in screen coordinates and the destination in client coordinates, so
			// the live pixels are drawn back at the matching spot on the form.
			// Before the first drag the area is empty: Windows copies nothing, Mono throws.
			if (dimensions.Width > 0 && dimensions.Height > 0)
				g.CopyFromScreen(CurrentTopLeft.X, CurrentTopLeft.Y, topLeft.X, topLeft.Y, dimensions);
			g.DrawRectangle(borderPen, topLeft.X, topLeft.Y, dimensions.Width, dimensions.Height);
		}

		private static Point ToFormClientPoint(Point point, Screen screen) {
			// Example: on a screen whose Bounds start at X 1920, a point at X 2000 maps to client
			// X 80.
			return new Point(point.X - screen.Bounds.X, point.Y - screen.Bounds.Y);
		}

		public void SaveSelection() {
			Cursor.Current = Cursors.WaitCursor;

			#region Show selected portion on full screen

			// Orders the corners so that top-left holds the smaller value, since the capture size
			// below is bottom-right minus top-left.
			if (CurrentTopLeft.X > CurrentBottomRight.X) {
				int xtopleftTemp = CurrentTopLeft.X;
				CurrentTopLeft.X = CurrentBottomRight.X;
				CurrentBottomRight.X = xtopleftTemp;
			}
			if (CurrentTopLeft.Y > CurrentBottomRight.Y) {
				int ytopleftTemp = CurrentTopLeft.Y;
				CurrentTopLeft.X = CurrentBottomRight.Y;
				CurrentBottomRight.Y = ytopleftTemp;
			}
			// Shrinks the area by one pixel per side so the one-pixel border from Paint is left
			// out; a selection from X 100 to 200 is captured from 101 to 199, width 98.
			CurrentTopLeft.X = CurrentTopLeft.X + 1;
			CurrentTopLeft.Y = CurrentTopLeft.Y + 1;
			CurrentBottomRight.X = CurrentBottomRight.X - 1;
			CurrentBottomRight.Y = CurrentBottomRight.Y - 1;

			Point lTopLeft = new Point(CurrentTopLeft.X, CurrentTopLeft.Y);

			Rectangle bounds = new Rectangle(CurrentTopLeft.X, CurrentTopLeft.Y, CurrentBottomRight.X - CurrentTopLeft.X, CurrentBottomRight.Y - CurrentTopLeft.Y);
			// A click without a drag yields a width of -2 after the shrink, and Bitmap rejects
			// sizes below one, so both sides are raised to at least 5.
			if (bounds.Width < 5) bounds.Width = 5;
			if (bounds.Height < 5) bounds.Height = 5;
			Bitmap capturedBitmap = new Bitmap(bounds.Width, bounds.Height);

			Graphics g = Graphics.FromImage(capturedBitmap);

			// The overlay is hidden and DoEvents lets the hide be processed before CopyFromScreen,
			// so the overlay's own pixels are not grabbed.
			this.Visible = false;

			if (SelectedProcessHandle == IntPtr.Zero) {
				this.BringToFront();
			}
			Application.DoEvents();

			// Copy screenshot from screen to graphics area
			g.CopyFromScreen(lTopLeft, Point.Empty, bounds.Size);
			g.Dispose();

			#region Check dimensions & resize image if needed
			Bitmap scaledImage = capturedBitmap;
			string scaleText = "Not Scaled";
			float scaleFactor;

			// A MaxWidth of zero or less turns scaling off; example: width 1000 with MaxWidth 800
			// gives ratio 0.8 and the label "Scaled 80.0%".
			if (this.MaxWidth > 0 &&
				bounds.Width > this.MaxWidth) {
				scaledImage = ResizeImage(capturedBitmap, this.MaxWidth, out scaleFactor);
				scaleText = "Scaled " + (scaleFactor * 100).ToString("0.0") + "%";
			}
			#endregion

			#region Confirm image size, snapshot & and select Link Type then Pass image to Form1
			// The dialog receives a REST client built from the app URL and session id, plus the
			// referrer URL.
			SnapshotForm snapshotForm = new SnapshotForm(this, EkbRestApi.Create(_appUrl, _plpSessionId), _referrerUrl);
			try {
				snapshotForm.Snapshot = scaledImage;
				snapshotForm.ScaleFactor = scaleText;

				Cursor.Current = Cursors.Default;
				this.Hide();
				// Places the dialog so that its image area sits where the selection was taken.
				Rectangle rec = this.GetFormPosition(scaledImage, snapshotForm, this.CurrentTopLeft);
				snapshotForm.Bounds = rec;
				Cursor.Current = Cursors.Default;
				var snapShotResult = snapshotForm.ShowDialog(this);
				// Only an OK result copies the dialog's values; on any other result these
				// properties keep whatever they held before.
				if (snapShotResult == DialogResult.OK) {
					// User accepted dialog, save results for use by caller
					this.Comment = snapshotForm.Comment;
					this.SendMode = snapshotForm.SendMode;
					this.TargetType = snapshotForm.TargetType;
					this.TargetName = snapshotForm.TargetName;
					this.TargetId = snapshotForm.TargetId;
					this.CapturedImage = snapshotForm.GetImage();
				}
			} finally {
				// Disposes the dialog in finally, so it is released even when ShowDialog or the
				// copying throws.
				snapshotForm.Dispose();
			}
			#endregion
			#endregion
		}

		/// <summary>
		/// Moves the dialog up and left by its margins so that the image lands at ScreenStartPoint,
		/// and snaps to the screen origin if that would reach or pass the screen edge. Its size is
		/// the image plus its margins. If the result runs past the screen, the width or height is
		/// cut by the overflow; when the size is below MinimumSize, the dialog is moved back by the
		/// overflow instead.
		/// </summary>
		Rectangle GetFormPosition(Bitmap scaledImage, SnapshotForm form, System.Drawing.Point ScreenStartPoint) {
			int left;
			int top;
			int width;
			int height;
			left = ScreenStartPoint.X - this._FormScreen.Bounds.X - form.LeftMarginWidth <= 0 ? this._FormScreen.Bounds.X : ScreenStartPoint.X - form.LeftMarginWidth;
			top = ScreenStartPoint.Y - this._FormScreen.Bounds.Y - form.TopMarginHeight <= 0 ? this._FormScreen.Bounds.Y : ScreenStartPoint.Y - form.TopMarginHeight;

			width = scaledImage.Width + (form.LeftMarginWidth + form.RightMarginWidth);
			height = scaledImage.Height + (form.TopMarginHeight + form.BottomMarginHeight);

			if (width < form.MinimumSize.Width) {
				left += left + form.MinimumSize.Width > this._FormScreen.Bounds.Right ? this._FormScreen.Bounds.Right - (left + form.MinimumSize.Width) : 0;
			}
			else {
				// Example: left 300, width 900 and screen right edge 1024 overflow by 176, so the
				// width becomes 724.
				width += left + width > this._FormScreen.Bounds.Right ? this._FormScreen.Bounds.Right - (left + width) : 0;
			}

			if (height < form.MinimumSize.Height) {
				top += top + form.MinimumSize.Height > this._FormScreen.Bounds.Bottom ? this._FormScreen.Bounds.Bottom - (top + form.MinimumSize.Height) : 0;
			}
			else {
				height += top + height > this._FormScreen.Bounds.Bottom ? this._FormScreen.Bounds.Bottom - (top + height) : 0;
			}
			return new Rectangle(left, top, width, height);
		}

		/// <summary>
		/// ratio is maxWidth divided by the source width, and both sides are multiplied by it and
		/// truncated; 1000x500 with maxWidth 800 gives ratio 0.8 and 800x400. The copy is 24-bit
		/// RGB, drawn with bicubic interpolation.
		/// </summary>
		Bitmap ResizeImage(Bitmap image, int maxWidth, out float ratio) {
			int sourceWidth = image.Width;
			int sourceHeight = image.Height;

			ratio = (float)maxWidth / sourceWidth;
			int destWidth = (int)(sourceWidth * ratio);
			int destHeight = (int)(sourceHeight * ratio);

			Bitmap destImage = new Bitmap(destWidth, destHeight, PixelFormat.Format24bppRgb);

			using (Graphics grPhoto = Graphics.FromImage(destImage)) {
				grPhoto.CompositingQuality = CompositingQuality.HighQuality;
				grPhoto.InterpolationMode = InterpolationMode.HighQualityBicubic;
				grPhoto.SmoothingMode = SmoothingMode.HighQuality;
				grPhoto.DrawImage(image, 0, 0, destWidth, destHeight);
			}

			return destImage;
		}

		/// <summary>
		/// Read by Paint for the border colour and by SaveSelection for scaling.
		/// </summary>
		public int MaxWidth { get; set; }

		/// <summary>
		/// Runs on MouseDown and records the press point in screen coordinates from
		/// Control.MousePosition.
		/// </summary>
		private void mouse_Click(object sender, MouseEventArgs e) {
			if (e.Button == MouseButtons.Left) {
				this.LeftButtonDown = true;
				this.ClickPoint = new Point(Control.MousePosition.X, Control.MousePosition.Y);
				// If a rectangle has already been drawn, get it's height and width
				// Also calculates the offset of the cursor from the top left of the drawn rectangle
				// This is used for moving the rectangle and potentially verifiying the cursor location 
				// for sizing the rectangle.
				if (this.RectangleDrawn == true) {
					this.RectangleHeight = this.CurrentBottomRight.Y - this.CurrentTopLeft.Y;
					this.RectangleWidth = this.CurrentBottomRight.X - this.CurrentTopLeft.X;
					this.DragClickRelative.X = System.Windows.Forms.Cursor.Position.X - this.CurrentTopLeft.X;
					this.DragClickRelative.Y = System.Windows.Forms.Cursor.Position.Y - this.CurrentTopLeft.Y;
				}
			}
		}

		/// <summary>
		/// Runs on any button's release, not just the left one, and then starts SaveSelection;
		/// errors are reported through Utilities.ShowError so they do not escape the event handler.
		/// </summary>
		private void mouse_Up(object sender, MouseEventArgs e) {
			try {
				// Captures the rectangle on the mouse up hat was drawn on the thumbnail
				// Calls the sSaveSelection function to process and save the selection
				this.RectangleDrawn = true;
				this.LeftButtonDown = false;
				this.CurrentAction = ClickAction.NoClick;
				this.Cursor = Cursors.Default;

				// Save Image
				this.SaveSelection();
			}
			catch (Exception ex) {
				Utilities.ShowError(ex.Message);
			}
		}

		/// <summary>
		/// Event handler to execute when mouse moves over the Capture form
		/// </summary>
		private void mouse_Move(object sender, MouseEventArgs e) {
			// If left mouse button is down and a rectangle has not yet been drawn, 
			//     then user is defining a new selection area so go ahead and draw it
			if (this.LeftButtonDown == true && this.RectangleDrawn == false) {
				// After the first release sets RectangleDrawn, further moves no longer redraw.
				this.DrawSelection();
			}
		}

		/// <summary>
		/// DrawSelection - Draws a grey translucent rectangle selection that is
		/// identified by using the ClickPoint that was set at the time the left mouse 
		/// button was pushed down.
		/// </summary>
		private void DrawSelection() {
			this.Cursor = Cursors.Cross;

			// The old rectangle, padded by 2 pixels on each side so the dashed border strokes are
			// repainted as well.
			Rectangle erase = Rectangle.FromLTRB(this.CurrentTopLeft.X - _FormScreen.Bounds.X - 2,
													this.CurrentTopLeft.Y - _FormScreen.Bounds.Y - 2,
													this.CurrentBottomRight.X - _FormScreen.Bounds.X + 2,
													this.CurrentBottomRight.Y - _FormScreen.Bounds.Y + 2);
			this.Invalidate(erase);

			// Figure out side cursor has moved that started the point
			if (Control.MousePosition.X < this.ClickPoint.X) {
				this.CurrentTopLeft.X = Cursor.Position.X;
				this.CurrentBottomRight.X = this.ClickPoint.X;
			}
			else {
				this.CurrentTopLeft.X = this.ClickPoint.X;
				this.CurrentBottomRight.X = Cursor.Position.X;
			}
			if (Control.MousePosition.Y < this.ClickPoint.Y) {
				this.CurrentTopLeft.Y = Cursor.Position.Y;
				this.CurrentBottomRight.Y = this.ClickPoint.Y;
			}
			else {
				this.CurrentTopLeft.Y = this.ClickPoint.Y;
				this.CurrentBottomRight.Y = Cursor.Position.Y;
			}

			Rectangle invalid = Rectangle.FromLTRB(this.CurrentTopLeft.X - _FormScreen.Bounds.X - 2,
													this.CurrentTopLeft.Y - _FormScreen.Bounds.Y - 2,
													this.CurrentBottomRight.X - _FormScreen.Bounds.X + 2,
													this.CurrentBottomRight.Y - _FormScreen.Bounds.Y + 2);
			// Invalidates the new area with the same padding; Paint then draws it, and
			// DoubleBuffered limits the flicker.
			this.Invalidate(invalid);
		}

		#region Miscellaneous Event Handlers
		/// <summary>
		/// Event handler to execute when form is shown.. maximizes window and brings form
		/// to the forefront.
		/// </summary>
		private void ScreenCaptureForm_Shown(object sender, EventArgs e) {
			// Maximizes on the screen chosen in the constructor and sets TopMost so the overlay
			// stays above the windows being captured.
			this.WindowState = FormWindowState.Maximized;
			this.BringToFront();
			this.TopMost = true;
		}

		private void cancleButton_Click(object sender, EventArgs e) {
			this.Close();
		}

		/// <summary>
		/// Event handler to execute when user presses EScape key.. This will close
		/// this Capture form
		/// </summary>
		private void ScreenCaptureForm_KeyPress(object sender, KeyPressEventArgs e) {
			if (e.KeyChar == (char)27) {
				this.Close();
			}
		}

		/// <summary>
		/// Event handler to execute when mouse hovers over the Capture form. This 
		/// is required for when the image view form is displayed and the user then moves
		/// the mouse back on this Capture form
		/// </summary>
		private void ScreenCaptureForm_MouseHover(object sender, EventArgs e) {
			// Regains focus through ProcessSelectForm so that keys such as Escape reach this form
			// again.
			if (!this.Focused) {
				// Set Window Focus and bring to Front
				ProcessSelectForm.SetWindowFocus(this.Handle);
			}
		}
		#endregion

		public string Comment { get; set; }
		public Form InstanceRef {
			get { return m_InstanceRef; }
			set { m_InstanceRef = value; }
		}

		private Form m_InstanceRef;

		public SendMode SendMode { get; set; }

		public string TargetType { get; set; }

		public string TargetName { get; set; }

		public string TargetId { get; set; }

		public string Username { get; set; }

		public Image CapturedImage { get; set; }

		public IntPtr SelectedProcessHandle { get; set; }

		private void closeButton_Click(object sender, EventArgs e) {
			// Closes with a Cancel result, so SaveSelection's outputs stay unset for the caller.
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		#region Windows Form Designer generated code
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if (disposing && (g != null)) {
				g.Dispose();
			}
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScreenCaptureForm));
			this.closeButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// closeButton
			// 
			this.closeButton.AccessibleDescription = "Close Button";
			this.closeButton.AccessibleName = "CloseButton";
			this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.closeButton.BackgroundImage = Icons.error;
			this.closeButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.closeButton.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.closeButton.Location = new System.Drawing.Point(495, -1);
			this.closeButton.Margin = new System.Windows.Forms.Padding(0);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(24, 24);
			this.closeButton.TabIndex = 0;
			this.closeButton.UseVisualStyleBackColor = true;
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			// 
			// ScreenCaptureForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(518, 416);
			this.ControlBox = false;
			this.Controls.Add(this.closeButton);
			this.Cursor = System.Windows.Forms.Cursors.Cross;
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "ScreenCaptureForm";
			this.Opacity = 0.6D;
			this.ShowInTaskbar = false;
			this.Text = "Cutting Screen Capture Area";
			this.TransparencyKey = System.Drawing.Color.Red;
			this.Shown += new System.EventHandler(this.ScreenCaptureForm_Shown);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ScreenCaptureForm_KeyPress);
			this.MouseHover += new System.EventHandler(this.ScreenCaptureForm_MouseHover);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Button closeButton;
		#endregion
	}
}
