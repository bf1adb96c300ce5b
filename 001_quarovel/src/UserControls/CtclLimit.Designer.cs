namespace quarovel.UserControls
{
    partial class CtclLimit
    {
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
            this.CtclCodelbl = new Nevron.UI.WinForm.Controls.NRichTextLabel();
            this.CtclCodeCbox = new System.Windows.Forms.ComboBox();
            this.SingleOrderValLbl = new Nevron.UI.WinForm.Controls.NRichTextLabel();
            this.SingleOrderValTBox = new Nevron.UI.WinForm.Controls.NTextBox();
            this.SingleOrdQtyTBox = new Nevron.UI.WinForm.Controls.NTextBox();
            this.SingleOrdQtyLbl = new Nevron.UI.WinForm.Controls.NRichTextLabel();
            this.LossLimitTBox = new Nevron.UI.WinForm.Controls.NTextBox();
            this.LossLimitChkBox = new System.Windows.Forms.CheckBox();
            this.BuyTurnoverTBox = new Nevron.UI.WinForm.Controls.NTextBox();
            this.BuyTrunoverLbl = new Nevron.UI.WinForm.Controls.NRichTextLabel();
            this.SellTurnoverTBox = new Nevron.UI.WinForm.Controls.NTextBox();
            this.SellTurnoverLbl = new Nevron.UI.WinForm.Controls.NRichTextLabel();
            this.OverallQtyTbox = new Nevron.UI.WinForm.Controls.NTextBox();
            this.OverallQtyLbl = new Nevron.UI.WinForm.Controls.NRichTextLabel();
            this.BadPriceTBox = new Nevron.UI.WinForm.Controls.NTextBox();
            this.BadPriceLbl = new Nevron.UI.WinForm.Controls.NRichTextLabel();
            this.SaveCtclLimitBtn = new Nevron.UI.WinForm.Controls.NButton();
            this.CancelCtclLimitBtn = new Nevron.UI.WinForm.Controls.NButton();
            this.CtclLimitDetailsLbl = new Nevron.UI.WinForm.Controls.NRichTextLabel();
            this.panel1 = new Nevron.UI.WinForm.Controls.NUIPanel();
            ((System.ComponentModel.ISupportInitialize)(this.CtclCodelbl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SingleOrderValLbl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SingleOrdQtyLbl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BuyTrunoverLbl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SellTurnoverLbl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.OverallQtyLbl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BadPriceLbl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CtclLimitDetailsLbl)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // CtclCodelbl
            // 
            this.CtclCodelbl.BackColor = System.Drawing.Color.Transparent;
            this.CtclCodelbl.FillInfo.Draw = false;
            this.CtclCodelbl.Location = new System.Drawing.Point(68, 45);
            this.CtclCodelbl.Name = "CtclCodelbl";
            this.CtclCodelbl.ShadowInfo.Draw = false;
            this.CtclCodelbl.Size = new System.Drawing.Size(69, 15);
            this.CtclCodelbl.StrokeInfo.Draw = false;
            this.CtclCodelbl.TabIndex = 0;
            this.CtclCodelbl.Text = "CTCL Code :";
            // 
            // CtclCodeCbox
            // 
            this.CtclCodeCbox.Location = new System.Drawing.Point(144, 42);
            this.CtclCodeCbox.Name = "CtclCodeCbox";
            this.CtclCodeCbox.Size = new System.Drawing.Size(160, 23);
            this.CtclCodeCbox.TabIndex = 1;
            this.CtclCodeCbox.SelectedIndexChanged += new System.EventHandler(this.CtclCodeCbox_SelectedIndexChanged);
            // 
            // SingleOrderValLbl
            // 
            this.SingleOrderValLbl.BackColor = System.Drawing.Color.Transparent;
            this.SingleOrderValLbl.FillInfo.Draw = false;
            this.SingleOrderValLbl.Location = new System.Drawing.Point(28, 74);
            this.SingleOrderValLbl.Name = "SingleOrderValLbl";
            this.SingleOrderValLbl.ShadowInfo.Draw = false;
            this.SingleOrderValLbl.Size = new System.Drawing.Size(109, 15);
            this.SingleOrderValLbl.StrokeInfo.Draw = false;
            this.SingleOrderValLbl.TabIndex = 2;
            this.SingleOrderValLbl.Text = "Single Order Value :";
            // 
            // SingleOrderValTBox
            // 
            this.SingleOrderValTBox.Location = new System.Drawing.Point(144, 71);
            this.SingleOrderValTBox.Name = "SingleOrderValTBox";
            this.SingleOrderValTBox.Size = new System.Drawing.Size(160, 20);
            this.SingleOrderValTBox.TabIndex = 3;
            // 
            // SingleOrdQtyTBox
            // 
            this.SingleOrdQtyTBox.Location = new System.Drawing.Point(144, 101);
            this.SingleOrdQtyTBox.Name = "SingleOrdQtyTBox";
            this.SingleOrdQtyTBox.Size = new System.Drawing.Size(160, 20);
            this.SingleOrdQtyTBox.TabIndex = 5;
            // 
            // SingleOrdQtyLbl
            // 
            this.SingleOrdQtyLbl.BackColor = System.Drawing.Color.Transparent;
            this.SingleOrdQtyLbl.FillInfo.Draw = false;
            this.SingleOrdQtyLbl.Location = new System.Drawing.Point(35, 104);
            this.SingleOrdQtyLbl.Name = "SingleOrdQtyLbl";
            this.SingleOrdQtyLbl.ShadowInfo.Draw = false;
            this.SingleOrdQtyLbl.Size = new System.Drawing.Size(102, 15);
            this.SingleOrdQtyLbl.StrokeInfo.Draw = false;
            this.SingleOrdQtyLbl.TabIndex = 4;
            this.SingleOrdQtyLbl.Text = "Single Order Qty  :";
            // 
            // LossLimitTBox
            // 
            this.LossLimitTBox.Location = new System.Drawing.Point(144, 131);
            this.LossLimitTBox.Name = "LossLimitTBox";
            this.LossLimitTBox.ReadOnly = true;
            this.LossLimitTBox.Size = new System.Drawing.Size(160, 20);
            this.LossLimitTBox.TabIndex = 7;
            // 
            // LossLimitChkBox
            // 
            this.LossLimitChkBox.AutoSize = true;
            this.LossLimitChkBox.Location = new System.Drawing.Point(50, 131);
            this.LossLimitChkBox.Name = "LossLimitChkBox";
            this.LossLimitChkBox.Size = new System.Drawing.Size(87, 19);
            this.LossLimitChkBox.TabIndex = 8;
            this.LossLimitChkBox.Text = "Loss Limit  :";
            this.LossLimitChkBox.UseVisualStyleBackColor = true;
            this.LossLimitChkBox.CheckedChanged += new System.EventHandler(this.LossLimitChkBox_CheckedChanged);
            // 
            // BuyTurnoverTBox
            // 
            this.BuyTurnoverTBox.Location = new System.Drawing.Point(435, 41);
            this.BuyTurnoverTBox.Name = "BuyTurnoverTBox";
            this.BuyTurnoverTBox.Size = new System.Drawing.Size(160, 20);
            this.BuyTurnoverTBox.TabIndex = 10;
            // 
            // BuyTrunoverLbl
            // 
            this.BuyTrunoverLbl.BackColor = System.Drawing.Color.Transparent;
            this.BuyTrunoverLbl.FillInfo.Draw = false;
            this.BuyTrunoverLbl.Location = new System.Drawing.Point(345, 46);
            this.BuyTrunoverLbl.Name = "BuyTrunoverLbl";
            this.BuyTrunoverLbl.ShadowInfo.Draw = false;
            this.BuyTrunoverLbl.Size = new System.Drawing.Size(83, 15);
            this.BuyTrunoverLbl.StrokeInfo.Draw = false;
            this.BuyTrunoverLbl.TabIndex = 9;
            this.BuyTrunoverLbl.Text = "Buy Turnover :";
            // 
            // SellTurnoverTBox
            // 
            this.SellTurnoverTBox.Location = new System.Drawing.Point(435, 71);
            this.SellTurnoverTBox.Name = "SellTurnoverTBox";
            this.SellTurnoverTBox.Size = new System.Drawing.Size(160, 20);
            this.SellTurnoverTBox.TabIndex = 12;
            // 
            // SellTurnoverLbl
            // 
            this.SellTurnoverLbl.BackColor = System.Drawing.Color.Transparent;
            this.SellTurnoverLbl.FillInfo.Draw = false;
            this.SellTurnoverLbl.Location = new System.Drawing.Point(347, 72);
            this.SellTurnoverLbl.Name = "SellTurnoverLbl";
            this.SellTurnoverLbl.ShadowInfo.Draw = false;
            this.SellTurnoverLbl.Size = new System.Drawing.Size(81, 15);
            this.SellTurnoverLbl.StrokeInfo.Draw = false;
            this.SellTurnoverLbl.TabIndex = 11;
            this.SellTurnoverLbl.Text = "Sell Turnover :";
            // 
            // OverallQtyTbox
            // 
            this.OverallQtyTbox.Location = new System.Drawing.Point(435, 101);
            this.OverallQtyTbox.Name = "OverallQtyTbox";
            this.OverallQtyTbox.Size = new System.Drawing.Size(160, 20);
            this.OverallQtyTbox.TabIndex = 14;
            // 
            // OverallQtyLbl
            // 
            this.OverallQtyLbl.BackColor = System.Drawing.Color.Transparent;
            this.OverallQtyLbl.FillInfo.Draw = false;
            this.OverallQtyLbl.Location = new System.Drawing.Point(354, 101);
            this.OverallQtyLbl.Name = "OverallQtyLbl";
            this.OverallQtyLbl.ShadowInfo.Draw = false;
            this.OverallQtyLbl.Size = new System.Drawing.Size(74, 18);
            this.OverallQtyLbl.StrokeInfo.Draw = false;
            this.OverallQtyLbl.TabIndex = 13;
            this.OverallQtyLbl.Text = "Overall Qty  :";
            // 
            // BadPriceTBox
            // 
            this.BadPriceTBox.Location = new System.Drawing.Point(435, 131);
            this.BadPriceTBox.Name = "BadPriceTBox";
            this.BadPriceTBox.Size = new System.Drawing.Size(160, 20);
            this.BadPriceTBox.TabIndex = 16;
            // 
            // BadPriceLbl
            // 
            this.BadPriceLbl.BackColor = System.Drawing.Color.Transparent;
            this.BadPriceLbl.FillInfo.Draw = false;
            this.BadPriceLbl.Location = new System.Drawing.Point(355, 132);
            this.BadPriceLbl.Name = "BadPriceLbl";
            this.BadPriceLbl.ShadowInfo.Draw = false;
            this.BadPriceLbl.Size = new System.Drawing.Size(73, 15);
            this.BadPriceLbl.StrokeInfo.Draw = false;
            this.BadPriceLbl.TabIndex = 15;
            this.BadPriceLbl.Text = "Bad Price % :";
            // 
            // SaveCtclLimitBtn
            // 
            this.SaveCtclLimitBtn.Location = new System.Drawing.Point(419, 185);
            this.SaveCtclLimitBtn.Name = "SaveCtclLimitBtn";
            this.SaveCtclLimitBtn.Size = new System.Drawing.Size(82, 28);
            this.SaveCtclLimitBtn.TabIndex = 17;
            this.SaveCtclLimitBtn.Text = "Save";
            this.SaveCtclLimitBtn.UseVisualStyleBackColor = false;
            this.SaveCtclLimitBtn.Click += new System.EventHandler(this.SaveCtclLimitBtn_Click);
            // 
            // CancelCtclLimitBtn
            // 
            this.CancelCtclLimitBtn.Location = new System.Drawing.Point(507, 185);
            this.CancelCtclLimitBtn.Name = "CancelCtclLimitBtn";
            this.CancelCtclLimitBtn.Size = new System.Drawing.Size(82, 28);
            this.CancelCtclLimitBtn.TabIndex = 18;
            this.CancelCtclLimitBtn.Text = "Cancel";
            this.CancelCtclLimitBtn.UseVisualStyleBackColor = false;
            // 
            // CtclLimitDetailsLbl
            // 
            this.CtclLimitDetailsLbl.BackColor = System.Drawing.Color.Transparent;
            this.CtclLimitDetailsLbl.FillInfo.Draw = false;
            this.CtclLimitDetailsLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CtclLimitDetailsLbl.Location = new System.Drawing.Point(33, 9);
            this.CtclLimitDetailsLbl.Name = "CtclLimitDetailsLbl";
            this.CtclLimitDetailsLbl.ShadowInfo.Draw = false;
            this.CtclLimitDetailsLbl.Size = new System.Drawing.Size(134, 15);
            this.CtclLimitDetailsLbl.StrokeInfo.Draw = false;
            this.CtclLimitDetailsLbl.TabIndex = 19;
            this.CtclLimitDetailsLbl.Text = "CTCL Limit Details :";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.CtclLimitDetailsLbl);
            this.panel1.Controls.Add(this.CtclCodelbl);
            this.panel1.Controls.Add(this.CancelCtclLimitBtn);
            this.panel1.Controls.Add(this.CtclCodeCbox);
            this.panel1.Controls.Add(this.SaveCtclLimitBtn);
            this.panel1.Controls.Add(this.SingleOrderValLbl);
            this.panel1.Controls.Add(this.BadPriceTBox);
            this.panel1.Controls.Add(this.SingleOrderValTBox);
            this.panel1.Controls.Add(this.BadPriceLbl);
            this.panel1.Controls.Add(this.SingleOrdQtyLbl);
            this.panel1.Controls.Add(this.OverallQtyTbox);
            this.panel1.Controls.Add(this.SingleOrdQtyTBox);
            this.panel1.Controls.Add(this.OverallQtyLbl);
            this.panel1.Controls.Add(this.LossLimitTBox);
            this.panel1.Controls.Add(this.SellTurnoverTBox);
            this.panel1.Controls.Add(this.LossLimitChkBox);
            this.panel1.Controls.Add(this.SellTurnoverLbl);
            this.panel1.Controls.Add(this.BuyTrunoverLbl);
            this.panel1.Controls.Add(this.BuyTurnoverTBox);
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(685, 249);
            this.panel1.TabIndex = 20;
            // 
            // CtclLimit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Open Sans", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "CtclLimit";
            this.Size = new System.Drawing.Size(726, 280);
            this.Load += new System.EventHandler(this.CtclLimit_Load);
            ((System.ComponentModel.ISupportInitialize)(this.CtclCodelbl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SingleOrderValLbl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SingleOrdQtyLbl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BuyTrunoverLbl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SellTurnoverLbl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.OverallQtyLbl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BadPriceLbl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CtclLimitDetailsLbl)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Nevron.UI.WinForm.Controls.NRichTextLabel CtclCodelbl;
        private System.Windows.Forms.ComboBox CtclCodeCbox;
        private Nevron.UI.WinForm.Controls.NRichTextLabel SingleOrderValLbl;
        private Nevron.UI.WinForm.Controls.NTextBox SingleOrderValTBox;
        private Nevron.UI.WinForm.Controls.NTextBox SingleOrdQtyTBox;
        private Nevron.UI.WinForm.Controls.NRichTextLabel SingleOrdQtyLbl;
        private Nevron.UI.WinForm.Controls.NTextBox LossLimitTBox;
        private System.Windows.Forms.CheckBox LossLimitChkBox;
        private Nevron.UI.WinForm.Controls.NTextBox BuyTurnoverTBox;
        private Nevron.UI.WinForm.Controls.NRichTextLabel BuyTrunoverLbl;
        private Nevron.UI.WinForm.Controls.NTextBox SellTurnoverTBox;
        private Nevron.UI.WinForm.Controls.NRichTextLabel SellTurnoverLbl;
        private Nevron.UI.WinForm.Controls.NTextBox OverallQtyTbox;
        private Nevron.UI.WinForm.Controls.NRichTextLabel OverallQtyLbl;
        private Nevron.UI.WinForm.Controls.NTextBox BadPriceTBox;
        private Nevron.UI.WinForm.Controls.NRichTextLabel BadPriceLbl;
        private Nevron.UI.WinForm.Controls.NButton SaveCtclLimitBtn;
        private Nevron.UI.WinForm.Controls.NButton CancelCtclLimitBtn;
        private Nevron.UI.WinForm.Controls.NRichTextLabel CtclLimitDetailsLbl;
        private Nevron.UI.WinForm.Controls.NUIPanel panel1;
    }
}
