using System;
using System.Drawing;
using System.Windows.Forms;

namespace quarovel.UserControls
{
    partial class InstrumentUc
    {
        private ComboBox instrumentCB;
        private ComboBox symbolCB;
        private ComboBox expiryCB;
        private ComboBox strikeCB;
        private ComboBox optypeCB;
        private TextBox qtyRatioTb;
        private CheckBox checkBoxMarketBit;
        private ComboBox ordTypeCB;
        private Label actualRatioLbl;
        private ComboBox exchangeCB;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.instrumentCB = new System.Windows.Forms.ComboBox();
            this.symbolCB = new System.Windows.Forms.ComboBox();
            this.expiryCB = new System.Windows.Forms.ComboBox();
            this.strikeCB = new System.Windows.Forms.ComboBox();
            this.optypeCB = new System.Windows.Forms.ComboBox();
            this.qtyRatioTb = new System.Windows.Forms.TextBox();
            this.checkBoxMarketBit = new System.Windows.Forms.CheckBox();
            this.ordTypeCB = new System.Windows.Forms.ComboBox();
            this.actualRatioLbl = new System.Windows.Forms.Label();
            this.exchangeCB = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // instrumentCB
            // 
            this.instrumentCB.Dock = System.Windows.Forms.DockStyle.Left;
            this.instrumentCB.FormattingEnabled = true;
            this.instrumentCB.Location = new System.Drawing.Point(47, 0);
            this.instrumentCB.Name = "instrumentCB";
            this.instrumentCB.Size = new System.Drawing.Size(121, 23);
            this.instrumentCB.TabIndex = 0;
            // 
            // symbolCB
            // 
            this.symbolCB.Dock = System.Windows.Forms.DockStyle.Left;
            this.symbolCB.FormattingEnabled = true;
            this.symbolCB.Location = new System.Drawing.Point(168, 0);
            this.symbolCB.Name = "symbolCB";
            this.symbolCB.Size = new System.Drawing.Size(143, 23);
            this.symbolCB.TabIndex = 1;
            // 
            // expiryCB
            // 
            this.expiryCB.Dock = System.Windows.Forms.DockStyle.Left;
            this.expiryCB.FormattingEnabled = true;
            this.expiryCB.Location = new System.Drawing.Point(311, 0);
            this.expiryCB.Name = "expiryCB";
            this.expiryCB.Size = new System.Drawing.Size(121, 23);
            this.expiryCB.TabIndex = 2;
            // 
            // strikeCB
            // 
            this.strikeCB.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.strikeCB.Dock = System.Windows.Forms.DockStyle.Left;
            this.strikeCB.FormattingEnabled = true;
            this.strikeCB.Location = new System.Drawing.Point(432, 0);
            this.strikeCB.Name = "strikeCB";
            this.strikeCB.Size = new System.Drawing.Size(121, 23);
            this.strikeCB.Sorted = true;
            this.strikeCB.TabIndex = 3;
            this.strikeCB.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.strikeCB_KeyPress);
            // 
            // optypeCB
            // 
            this.optypeCB.Dock = System.Windows.Forms.DockStyle.Left;
            this.optypeCB.FormattingEnabled = true;
            this.optypeCB.Location = new System.Drawing.Point(553, 0);
            this.optypeCB.Name = "optypeCB";
            this.optypeCB.Size = new System.Drawing.Size(121, 23);
            this.optypeCB.TabIndex = 4;
            // 
            // qtyRatioTb
            // 
            this.qtyRatioTb.Location = new System.Drawing.Point(689, 0);
            this.qtyRatioTb.MaximumSize = new System.Drawing.Size(30, 23);
            this.qtyRatioTb.Name = "qtyRatioTb";
            this.qtyRatioTb.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.qtyRatioTb.Size = new System.Drawing.Size(30, 22);
            this.qtyRatioTb.TabIndex = 5;
            // 
            // checkBoxMarketBit
            // 
            this.checkBoxMarketBit.AutoSize = true;
            this.checkBoxMarketBit.Location = new System.Drawing.Point(757, 5);
            this.checkBoxMarketBit.Name = "checkBoxMarketBit";
            this.checkBoxMarketBit.Size = new System.Drawing.Size(15, 14);
            this.checkBoxMarketBit.TabIndex = 6;
            this.checkBoxMarketBit.UseVisualStyleBackColor = true;
            // 
            // ordTypeCB
            // 
            this.ordTypeCB.FormattingEnabled = true;
            this.ordTypeCB.Items.AddRange(new object[] {
            "B",
            "S"});
            this.ordTypeCB.Location = new System.Drawing.Point(780, 0);
            this.ordTypeCB.Name = "ordTypeCB";
            this.ordTypeCB.Size = new System.Drawing.Size(30, 23);
            this.ordTypeCB.TabIndex = 7;
            // 
            // actualRatioLbl
            // 
            this.actualRatioLbl.AutoSize = true;
            this.actualRatioLbl.Location = new System.Drawing.Point(729, 3);
            this.actualRatioLbl.Name = "actualRatioLbl";
            this.actualRatioLbl.Size = new System.Drawing.Size(13, 15);
            this.actualRatioLbl.TabIndex = 8;
            this.actualRatioLbl.Text = "1";
            // 
            // exchangeCB
            // 
            this.exchangeCB.Dock = System.Windows.Forms.DockStyle.Left;
            this.exchangeCB.FormattingEnabled = true;
            this.exchangeCB.Location = new System.Drawing.Point(0, 0);
            this.exchangeCB.Name = "exchangeCB";
            this.exchangeCB.Size = new System.Drawing.Size(47, 23);
            this.exchangeCB.TabIndex = 9;
            // 
            // InstrumentUc
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.actualRatioLbl);
            this.Controls.Add(this.ordTypeCB);
            this.Controls.Add(this.checkBoxMarketBit);
            this.Controls.Add(this.qtyRatioTb);
            this.Controls.Add(this.optypeCB);
            this.Controls.Add(this.strikeCB);
            this.Controls.Add(this.expiryCB);
            this.Controls.Add(this.symbolCB);
            this.Controls.Add(this.instrumentCB);
            this.Controls.Add(this.exchangeCB);
            this.Font = new System.Drawing.Font("Open Sans", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "InstrumentUc";
            this.Size = new System.Drawing.Size(940, 23);
            this.Load += new System.EventHandler(this.InstrumentUC_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
