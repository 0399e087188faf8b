namespace Seltezo.ExperimentKnowledgebase.ScrapTaker
{
    partial class TargetSelectControl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.lblSave = new System.Windows.Forms.Label();
            this.cbTargetType = new System.Windows.Forms.ComboBox();
            this.txtNewName = new System.Windows.Forms.TextBox();
            this.cboExistingId = new System.Windows.Forms.ComboBox();
            this.chkCreateNew = new System.Windows.Forms.CheckBox();
            this.searchBox1 = new SearchableComboBox();
            this.SuspendLayout();
            // 
            // lblSave
            // 
            this.lblSave.AutoSize = true;
            this.lblSave.Location = new System.Drawing.Point(0, 6);
            this.lblSave.Name = "lblSave";
            this.lblSave.Size = new System.Drawing.Size(44, 13);
            this.lblSave.TabIndex = 0;
            this.lblSave.Text = "Save to";
            // 
            // cbTargetType
            // 
            this.cbTargetType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cbTargetType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTargetType.FormattingEnabled = true;
            this.cbTargetType.Location = new System.Drawing.Point(50, 3);
            this.cbTargetType.Name = "cbTargetType";
            this.cbTargetType.Size = new System.Drawing.Size(221, 21);
            this.cbTargetType.TabIndex = 1;
            this.cbTargetType.SelectedIndexChanged += new System.EventHandler(this.cbTargetType_SelectedIndexChanged);
            // 
            // txtNewName
            // 
            this.txtNewName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtNewName.Location = new System.Drawing.Point(50, 30);
            this.txtNewName.Name = "txtNewName";
            this.txtNewName.Size = new System.Drawing.Size(221, 20);
            this.txtNewName.TabIndex = 5;
            // 
            // cboExistingId
            // 
            this.cboExistingId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cboExistingId.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboExistingId.FormattingEnabled = true;
            this.cboExistingId.Location = new System.Drawing.Point(50, 30);
            this.cboExistingId.Name = "cboExistingId";
            this.cboExistingId.Size = new System.Drawing.Size(221, 21);
            this.cboExistingId.TabIndex = 3;
            // 
            // chkCreateNew
            // 
            this.chkCreateNew.AutoSize = true;
            this.chkCreateNew.Location = new System.Drawing.Point(3, 33);
            this.chkCreateNew.Name = "chkCreateNew";
            this.chkCreateNew.Size = new System.Drawing.Size(46, 17);
            this.chkCreateNew.TabIndex = 2;
            this.chkCreateNew.Text = "new";
            this.chkCreateNew.UseVisualStyleBackColor = true;
            this.chkCreateNew.CheckedChanged += new System.EventHandler(this.chkCreateNew_CheckedChanged);
            // 
            // searchBox1
            // 
            this.searchBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.searchBox1.Location = new System.Drawing.Point(50, 30);
            this.searchBox1.Name = "searchBox1";
            this.searchBox1.Size = new System.Drawing.Size(221, 21);
            this.searchBox1.TabIndex = 4;
            // 
            // TargetSelectControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.searchBox1);
            this.Controls.Add(this.chkCreateNew);
            this.Controls.Add(this.cboExistingId);
            this.Controls.Add(this.txtNewName);
            this.Controls.Add(this.cbTargetType);
            this.Controls.Add(this.lblSave);
            this.Name = "TargetSelectControl";
            this.Size = new System.Drawing.Size(274, 61);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblSave;
        private System.Windows.Forms.ComboBox cbTargetType;
        private System.Windows.Forms.TextBox txtNewName;
        private System.Windows.Forms.ComboBox cboExistingId;
        private System.Windows.Forms.CheckBox chkCreateNew;
        private SearchableComboBox searchBox1;
    }
}
