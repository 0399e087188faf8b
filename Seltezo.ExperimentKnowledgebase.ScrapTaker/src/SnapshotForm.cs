/*
 * Shows a captured bitmap in a modal dialog where the user can drag translucent highlight
 * rectangles over it, type a comment and choose a save target through the embedded
 * TargetSelectControl. The caller sets Snapshot and ScaleFactor before the form loads, since Load
 * reads both. Mouse handlers grow the last rectangle in hiLights while a drag is active, and Paint
 * redraws all of them on every invalidate. On OK, the target choice and comment are copied into
 * public properties before the form closes, so the caller can read them after the dialog returns.
 * GetImage then burns the highlights into the displayed image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
    public partial class SnapshotForm : Form
    {
        #region Private Fields
        /// <summary>
        /// Highlight rectangles in picture-box coordinates, in drawing order; the last entry is the
        /// one a running drag resizes.
        /// </summary>
        private List<Rectangle> hiLights;
        /// <summary>
        /// Highlight mode, toggled by hiLightButton; mouse drags only create rectangles while it is
        /// true.
        /// </summary>
        private bool hiLight;
        private bool mouseButtonDown;
        /// <summary>
        /// Working copy of the last hiLights entry. Rectangle is a struct, so every change must be
        /// written back into the list.
        /// </summary>
        private Rectangle currentHiLight;
        private ScreenCaptureForm screenCaptureForm;

        #endregion

        #region Public Properties

        public int LeftMarginWidth
        {
            get { return 12; }
        }

        public int RightMarginWidth
        {
            // Whatever width is left after the fixed 12 px left margin and the picture box, e.g.
            // form 300, picture 236 gives 52.
            get { return Width - (this.SnapShotPictureBox.Width + this.LeftMarginWidth); }
        }

        public int TopMarginHeight
        {
            get { return 34; }
        }

        public int BottomMarginHeight
        {
            // E.g. form height 280, fixed top 34 and picture height 129 give 117.
            get { return Height - this.TopMarginHeight - this.SnapShotPictureBox.Height; }
        }
        #endregion

        #region Constructors
        public SnapshotForm(ScreenCaptureForm screenCaptureForm, EkbRestApi api, string referrerURL)
        {
            InitializeComponent();
            hiLights = new List<Rectangle>();
            this.screenCaptureForm = screenCaptureForm;
            this.FormClosed += SnapshotForm_FormClosed;
            // Init fills the target type list and preselects one, which loads that type's existing
            // targets.
            this.targetSelectControl1.Init(api, referrerURL);
        }

        private void SnapshotForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // Runs on every close path, including Escape and OK, so the capture overlay is
                // hidden however the dialog ends.
                screenCaptureForm.Hide();
            }
            catch (Exception exception)
            {
                Utilities.ShowError(exception.Message);
            }
        }
        #endregion Constructors

        #region Properties
        public Bitmap Snapshot
        {
            get;
            set;
        }

        public string Comment
        {
            get;
            set;
        }

        public SendMode SendMode
        {
            get;
            set;
        }

        public string TargetType
        {
            get;
            set;
        }

        public string TargetName
        {
            get;
            set;
        }

        public string TargetId
        {
            get;
            set;
        }

        public string ScaleFactor
        {
            get;
            set;
        }

        #endregion Properties

        #region Event Handlers
        private void SnapshotForm_Load(object sender, EventArgs e)
        {
            try
            {
                this.Text = "Save Cutting";
                this.btnSave.Enabled = true;
                // The designer default is StretchImage. If the snapshot is no larger than the box
                // in both dimensions it is centred instead, e.g. a 200x100 snapshot in a 236x129
                // box is centred. A null Snapshot throws here and the error is shown.
                if (this.Snapshot.Width <= SnapShotPictureBox.Width &&
                    this.Snapshot.Height <= SnapShotPictureBox.Height)
                {
                    SnapShotPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
                }

                SnapShotPictureBox.Image = this.Snapshot;
                // A null ScaleFactor gives "Save Cutting ()".
                this.Text = this.Text + " (" + this.ScaleFactor + ")";
            }
            catch (Exception exception)
            {
                Utilities.ShowError(exception.Message);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                string msg;
                if (!this.targetSelectControl1.IsValid(out msg))
                {
                    // Throwing sends the validation message to the shared error display below and
                    // leaves the dialog open.
                    throw new Exception(msg);
                }

                this.screenCaptureForm.Hide();
                // Values are read from the controls before Close, while the child controls still
                // hold them.
                this.Comment = this.txtComment.Text;
                this.SendMode = this.targetSelectControl1.SendMode;
                this.TargetType = this.targetSelectControl1.TargetType;
                this.TargetName = this.targetSelectControl1.TargetName;
                this.TargetId = this.targetSelectControl1.TargetId;
                this.btnSave.Enabled = false;
                try
                {
                    // Setting DialogResult on a modal form ends ShowDialog with OK; any other
                    // close path leaves the result as Cancel.
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
                finally
                {
                    this.btnSave.Enabled = true;
                }
            }
            catch (Exception exception)
            {
                Utilities.ShowError(exception.Message);
            }
        }

        private void hiLightButton_Click(object sender, EventArgs e)
        {
            try
            {
                hiLight = !hiLight;
                // Green marks highlight mode as on, silver as off.
                hiLightButton.BackColor = hiLight ? Color.LimeGreen : Color.Silver;
            }
            catch (Exception exception)
            {
                Utilities.ShowError(exception.Message);
            }
        }

        private void textButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Removes every highlight at once, and Invalidate repaints the picture without
                // them.
                hiLights.Clear();
                SnapShotPictureBox.Invalidate();
            }
            catch (Exception exception)
            {
                Utilities.ShowError(exception.Message);
            }
        }
        private void SnapShotPictureBox_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (hiLight && e.Button == MouseButtons.Left)
                {
                    // Starts a 10x10 rectangle at the cursor so a plain click still leaves a
                    // visible mark.
                    currentHiLight = new Rectangle(e.X, e.Y, 10, 10);
                    hiLights.Add(currentHiLight);
                    mouseButtonDown = true;
                }
            }
            catch (Exception exception)
            {
                Utilities.ShowError(exception.Message);
            }
        }

        private void SnapShotPictureBox_MouseLeave(object sender, EventArgs e)
        {
            // Leaving the picture box ends the drag, so the rectangle stops growing even if the
            // button is still held.
            mouseButtonDown = false;
        }

        private void SnapShotPictureBox_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // Drawing errors are swallowed so a bad rectangle cannot raise an error box on
                // every repaint.
                DrawHiLights(e.Graphics);
            }
            catch
            {
            }
        }
        private void DrawHiLights(Graphics graphics)
        {
            // Alpha 100 of 255 keeps the image readable under the highlight.
            using (var hilightBrush = new SolidBrush(Color.FromArgb(100, Color.GreenYellow)))
            {
                foreach (var r in hiLights)
                {
                    graphics.FillRectangle(hilightBrush, r);
                }
            }
        }
        private void SnapShotPictureBox_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (hiLight && mouseButtonDown)
                {
                    // Moving left of the start point shifts X to the cursor and widens by the
                    // distance moved. E.g. X=50, Width=10, cursor at 40 gives X=40, Width=20;
                    // cursor at 80 from X=50 gives Width=30.
                    if (currentHiLight.X > e.X)
                    {
                        currentHiLight.Width += currentHiLight.X - e.X;
                        currentHiLight.X = e.X;
                    }
                    else
                    {
                        currentHiLight.Width = e.X - currentHiLight.X;
                    }
                    // The same rule applies vertically with Y and Height.
                    if (currentHiLight.Y > e.Y)
                    {
                        currentHiLight.Height += currentHiLight.Y - e.Y;
                        currentHiLight.Y = e.Y;
                    }
                    else
                    {
                        currentHiLight.Height = e.Y - currentHiLight.Y;
                    }
                    hiLights[hiLights.Count - 1] = currentHiLight;
                }
                // Repaints on every move, even when no drag is active.
                SnapShotPictureBox.Invalidate();
            }
            catch
            {
            }
        }

        private void SnapShotPictureBox_MouseUp(object sender, MouseEventArgs e)
        {
            mouseButtonDown = false;
        }

        internal Image GetImage()
        {
            // Draws onto the image object shown in the picture box, in image pixels, so the
            // returned image carries the highlights.
            var image = SnapShotPictureBox.Image;
            using (Graphics g = Graphics.FromImage(image))
            {
                var box = SnapShotPictureBox.ClientSize;
                if (SnapShotPictureBox.SizeMode == PictureBoxSizeMode.StretchImage)
                {
                    g.ScaleTransform((float)image.Width / box.Width, (float)image.Height / box.Height);
                }
                else
                {
                    g.TranslateTransform((image.Width - box.Width) / 2, (image.Height - box.Height) / 2);
                }
                this.DrawHiLights(g);
            }

            return image;
        }

        #endregion Event Handlers

        private void SnapshotForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                // 27 is Escape. This handler is also attached to the buttons and the comment box,
                // so Escape closes the dialog wherever focus is.
                if (e.KeyChar == 27)
                {
                    this.Close();
                }
            }
            catch (Exception exception)
            {
                Utilities.ShowError(exception.Message);
            }
        }
    }
}
