namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
    partial class SnapshotForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SnapshotForm));
            this.SnapShotPictureBox = new System.Windows.Forms.PictureBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.hiLightButton = new System.Windows.Forms.Button();
            this.textButton = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.txtComment = new RichTextBoxWithBanner();
            this.targetSelectControl1 = new TargetSelectControl();
            ((System.ComponentModel.ISupportInitialize)(this.SnapShotPictureBox)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // SnapShotPictureBox
            // 
            this.SnapShotPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tableLayoutPanel1.SetColumnSpan(this.SnapShotPictureBox, 2);
            this.SnapShotPictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SnapShotPictureBox.Location = new System.Drawing.Point(3, 3);
            this.SnapShotPictureBox.Name = "SnapShotPictureBox";
            this.tableLayoutPanel1.SetRowSpan(this.SnapShotPictureBox, 3);
            this.SnapShotPictureBox.Size = new System.Drawing.Size(236, 129);
            this.SnapShotPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.SnapShotPictureBox.TabIndex = 0;
            this.SnapShotPictureBox.TabStop = false;
            this.SnapShotPictureBox.Paint += new System.Windows.Forms.PaintEventHandler(this.SnapShotPictureBox_Paint);
            this.SnapShotPictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SnapShotPictureBox_MouseDown);
            this.SnapShotPictureBox.MouseLeave += new System.EventHandler(this.SnapShotPictureBox_MouseLeave);
            this.SnapShotPictureBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SnapShotPictureBox_MouseMove);
            this.SnapShotPictureBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.SnapShotPictureBox_MouseUp);
            // 
            // hiLightButton
            // 
            this.hiLightButton.BackColor = System.Drawing.Color.Silver;
            this.hiLightButton.Image = Icons.brush3;
            this.hiLightButton.Location = new System.Drawing.Point(242, 0);
            this.hiLightButton.Margin = new System.Windows.Forms.Padding(0);
            this.hiLightButton.Name = "hiLightButton";
            this.hiLightButton.Size = new System.Drawing.Size(38, 38);
            this.hiLightButton.TabIndex = 0;
            this.toolTip.SetToolTip(this.hiLightButton, "Add Highlights");
            this.hiLightButton.UseVisualStyleBackColor = false;
            this.hiLightButton.Click += new System.EventHandler(this.hiLightButton_Click);
            this.hiLightButton.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.SnapshotForm_KeyPress);
            // 
            // textButton
            // 
            this.textButton.BackColor = System.Drawing.Color.Silver;
            this.textButton.Image = Icons.eraser;
            this.textButton.Location = new System.Drawing.Point(242, 38);
            this.textButton.Margin = new System.Windows.Forms.Padding(0);
            this.textButton.Name = "textButton";
            this.textButton.Size = new System.Drawing.Size(38, 38);
            this.textButton.TabIndex = 1;
            this.toolTip.SetToolTip(this.textButton, "Clear all Highlights");
            this.textButton.UseVisualStyleBackColor = false;
            this.textButton.Click += new System.EventHandler(this.textButton_Click);
            this.textButton.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.SnapshotForm_KeyPress);
            // 
            // btnSave
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.btnSave, 2);
            this.btnSave.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSave.Location = new System.Drawing.Point(203, 202);
            this.btnSave.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(77, 58);
            this.btnSave.TabIndex = 4;
            this.btnSave.Text = "OK";
            this.toolTip.SetToolTip(this.btnSave, "Save Cutting");
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 42F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 38F));
            this.tableLayoutPanel1.Controls.Add(this.btnSave, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.txtComment, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.SnapShotPictureBox, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.hiLightButton, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.textButton, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.targetSelectControl1, 0, 4);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 38F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 38F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 64F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 64F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(280, 263);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // txtComment
            // 
            this.txtComment.BannerText = "Enter comment here...";
            this.tableLayoutPanel1.SetColumnSpan(this.txtComment, 3);
            this.txtComment.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtComment.Location = new System.Drawing.Point(3, 138);
            this.txtComment.Name = "txtComment";
            this.txtComment.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.txtComment.Size = new System.Drawing.Size(274, 58);
            this.txtComment.TabIndex = 2;
            this.txtComment.Text = "";
            this.txtComment.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.SnapshotForm_KeyPress);
            // 
            // targetSelectControl1
            // 
            this.targetSelectControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.targetSelectControl1.Location = new System.Drawing.Point(3, 202);
            this.targetSelectControl1.Name = "targetSelectControl1";
            this.targetSelectControl1.Size = new System.Drawing.Size(194, 58);
            this.targetSelectControl1.TabIndex = 3;
            // 
            // SnapshotForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ClientSize = new System.Drawing.Size(280, 263);
            this.Controls.Add(this.tableLayoutPanel1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 280);
            this.Name = "SnapshotForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Submit ";
            this.Load += new System.EventHandler(this.SnapshotForm_Load);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.SnapshotForm_KeyPress);
            ((System.ComponentModel.ISupportInitialize)(this.SnapShotPictureBox)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.PictureBox SnapShotPictureBox;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button textButton;
        private System.Windows.Forms.Button hiLightButton;
        private RichTextBoxWithBanner txtComment;
        private System.Windows.Forms.Button btnSave;
        private TargetSelectControl targetSelectControl1;
    }
}
