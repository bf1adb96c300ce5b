using System.Drawing;
using Nevron.UI;
using Nevron.UI.WinForm.Controls;

namespace quarovel.UserControls
{
    partial class OrderErrorsDisplay
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private NButton OEDButton;
        private NButton OEDAllButton;
        private System.Windows.Forms.ComboBox instrumentOEDCB;
        private System.Windows.Forms.ComboBox seriesOEDCB;
        private System.Windows.Forms.ComboBox strategyOEDCB;
        private System.Windows.Forms.ComboBox exchangeOEDCB;
        private System.Windows.Forms.DataGridViewTextBoxColumn slNumber_OEDDGV;
        private NDataGridView orderErrorsDisplayDataGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn exg_OEDDGV;
        private System.Windows.Forms.DataGridViewTextBoxColumn exgId_OEDDGV;
        private System.Windows.Forms.DataGridViewTextBoxColumn strategy_OEDDGV;
        private System.Windows.Forms.DataGridViewTextBoxColumn symbol_OEDDGV;
        private System.Windows.Forms.DataGridViewTextBoxColumn errCode_OEDDGV;
        private System.Windows.Forms.DataGridViewTextBoxColumn orderQty_OEDDGV;
        private System.Windows.Forms.DataGridViewTextBoxColumn orderPrice_OEDDGV;
        private System.Windows.Forms.DataGridViewTextBoxColumn orderTime_OEDDGV;
        private System.Windows.Forms.DataGridViewTextBoxColumn orderStatus_OEDDGV;
        private System.Windows.Forms.DataGridViewTextBoxColumn orderType_OEDDGV;
        private System.Windows.Forms.DataGridViewTextBoxColumn remQty_OEDDGV;
        private NUIPanel headerPanel;

        private static OrderErrorsDisplay _instance;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            this.Hide();
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OrderErrorsDisplay));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.OEDButton = new Nevron.UI.WinForm.Controls.NButton();
            this.OEDAllButton = new Nevron.UI.WinForm.Controls.NButton();
            this.instrumentOEDCB = new System.Windows.Forms.ComboBox();
            this.seriesOEDCB = new System.Windows.Forms.ComboBox();
            this.strategyOEDCB = new System.Windows.Forms.ComboBox();
            this.exchangeOEDCB = new System.Windows.Forms.ComboBox();
            this.orderErrorsDisplayDataGridView = new Nevron.UI.WinForm.Controls.NDataGridView();
            this.slNumber_OEDDGV = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.exg_OEDDGV = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.exgId_OEDDGV = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.strategy_OEDDGV = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.symbol_OEDDGV = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.errCode_OEDDGV = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.orderQty_OEDDGV = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.orderPrice_OEDDGV = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.orderTime_OEDDGV = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.orderStatus_OEDDGV = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.orderType_OEDDGV = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.remQty_OEDDGV = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.headerPanel = new Nevron.UI.WinForm.Controls.NUIPanel();
            ((System.ComponentModel.ISupportInitialize)(this.orderErrorsDisplayDataGridView)).BeginInit();
            this.headerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // OEDButton
            // 
            this.OEDButton.Location = new System.Drawing.Point(644, 8);
            this.OEDButton.Name = "OEDButton";
            this.OEDButton.Palette.Scheme = Nevron.UI.WinForm.Controls.ColorScheme.Blue;
            this.OEDButton.Size = new System.Drawing.Size(100, 31);
            this.OEDButton.TabIndex = 10;
            this.OEDButton.Text = "DISPLAY";
            this.OEDButton.UseVisualStyleBackColor = false;
            // 
            // OEDAllButton
            // 
            this.OEDAllButton.Location = new System.Drawing.Point(766, 8);
            this.OEDAllButton.Name = "OEDAllButton";
            this.OEDAllButton.Palette.Scheme = Nevron.UI.WinForm.Controls.ColorScheme.Blue;
            this.OEDAllButton.Size = new System.Drawing.Size(100, 31);
            this.OEDAllButton.TabIndex = 11;
            this.OEDAllButton.Text = "DISPLAY ALL";
            this.OEDAllButton.UseVisualStyleBackColor = false;
            // 
            // instrumentOEDCB
            // 
            this.instrumentOEDCB.FormattingEnabled = true;
            this.instrumentOEDCB.Location = new System.Drawing.Point(459, 13);
            this.instrumentOEDCB.Name = "instrumentOEDCB";
            this.instrumentOEDCB.Size = new System.Drawing.Size(130, 23);
            this.instrumentOEDCB.TabIndex = 9;
            // 
            // seriesOEDCB
            // 
            this.seriesOEDCB.FormattingEnabled = true;
            this.seriesOEDCB.Location = new System.Drawing.Point(307, 13);
            this.seriesOEDCB.Name = "seriesOEDCB";
            this.seriesOEDCB.Size = new System.Drawing.Size(130, 23);
            this.seriesOEDCB.TabIndex = 8;
            // 
            // strategyOEDCB
            // 
            this.strategyOEDCB.FormattingEnabled = true;
            this.strategyOEDCB.Location = new System.Drawing.Point(155, 13);
            this.strategyOEDCB.Name = "strategyOEDCB";
            this.strategyOEDCB.Size = new System.Drawing.Size(130, 23);
            this.strategyOEDCB.TabIndex = 7;
            // 
            // exchangeOEDCB
            // 
            this.exchangeOEDCB.FormattingEnabled = true;
            this.exchangeOEDCB.Location = new System.Drawing.Point(3, 13);
            this.exchangeOEDCB.Name = "exchangeOEDCB";
            this.exchangeOEDCB.Size = new System.Drawing.Size(130, 23);
            this.exchangeOEDCB.TabIndex = 6;
            // 
            // orderErrorsDisplayDataGridView
            // 
            this.orderErrorsDisplayDataGridView.AllowUserToAddRows = false;
            this.orderErrorsDisplayDataGridView.AllowUserToDeleteRows = false;
            this.orderErrorsDisplayDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.orderErrorsDisplayDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.slNumber_OEDDGV,
            this.exg_OEDDGV,
            this.exgId_OEDDGV,
            this.strategy_OEDDGV,
            this.symbol_OEDDGV,
            this.errCode_OEDDGV,
            this.orderQty_OEDDGV,
            this.orderPrice_OEDDGV,
            this.orderTime_OEDDGV,
            this.orderStatus_OEDDGV,
            this.orderType_OEDDGV,
            this.remQty_OEDDGV});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Open Sans", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.SandyBrown;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.orderErrorsDisplayDataGridView.DefaultCellStyle = dataGridViewCellStyle1;
            this.orderErrorsDisplayDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.orderErrorsDisplayDataGridView.EnableHeadersVisualStyles = false;
            this.orderErrorsDisplayDataGridView.Location = new System.Drawing.Point(0, 50);
            this.orderErrorsDisplayDataGridView.Name = "orderErrorsDisplayDataGridView";
            this.orderErrorsDisplayDataGridView.ReadOnly = true;
            this.orderErrorsDisplayDataGridView.RowHeadersVisible = false;
            this.orderErrorsDisplayDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.orderErrorsDisplayDataGridView.Size = new System.Drawing.Size(992, 545);
            this.orderErrorsDisplayDataGridView.TabIndex = 0;
            // 
            // slNumber_OEDDGV
            // 
            this.slNumber_OEDDGV.HeaderText = "SL. NO.";
            this.slNumber_OEDDGV.Name = "slNumber_OEDDGV";
            this.slNumber_OEDDGV.ReadOnly = true;
            // 
            // exg_OEDDGV
            // 
            this.exg_OEDDGV.HeaderText = "EXCHANGE";
            this.exg_OEDDGV.Name = "exg_OEDDGV";
            this.exg_OEDDGV.ReadOnly = true;
            // 
            // exgId_OEDDGV
            // 
            this.exgId_OEDDGV.HeaderText = "Exchnage Order Id";
            this.exgId_OEDDGV.Name = "exgId_OEDDGV";
            this.exgId_OEDDGV.ReadOnly = true;
            // 
            // strategy_OEDDGV
            // 
            this.strategy_OEDDGV.HeaderText = "Strategy";
            this.strategy_OEDDGV.Name = "strategy_OEDDGV";
            this.strategy_OEDDGV.ReadOnly = true;
            // 
            // symbol_OEDDGV
            // 
            this.symbol_OEDDGV.HeaderText = "Symbol";
            this.symbol_OEDDGV.Name = "symbol_OEDDGV";
            this.symbol_OEDDGV.ReadOnly = true;
            // 
            // errCode_OEDDGV
            // 
            this.errCode_OEDDGV.HeaderText = "Error Code";
            this.errCode_OEDDGV.Name = "errCode_OEDDGV";
            this.errCode_OEDDGV.ReadOnly = true;
            // 
            // orderQty_OEDDGV
            // 
            this.orderQty_OEDDGV.HeaderText = "Order Quanitity";
            this.orderQty_OEDDGV.Name = "orderQty_OEDDGV";
            this.orderQty_OEDDGV.ReadOnly = true;
            // 
            // orderPrice_OEDDGV
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.orderPrice_OEDDGV.DefaultCellStyle = dataGridViewCellStyle2;
            this.orderPrice_OEDDGV.HeaderText = "Order Price";
            this.orderPrice_OEDDGV.Name = "orderPrice_OEDDGV";
            this.orderPrice_OEDDGV.ReadOnly = true;
            // 
            // orderTime_OEDDGV
            // 
            this.orderTime_OEDDGV.HeaderText = "Order Time";
            this.orderTime_OEDDGV.Name = "orderTime_OEDDGV";
            this.orderTime_OEDDGV.ReadOnly = true;
            // 
            // orderStatus_OEDDGV
            // 
            this.orderStatus_OEDDGV.HeaderText = "Order Status";
            this.orderStatus_OEDDGV.Name = "orderStatus_OEDDGV";
            this.orderStatus_OEDDGV.ReadOnly = true;
            // 
            // orderType_OEDDGV
            // 
            this.orderType_OEDDGV.HeaderText = "Order Type";
            this.orderType_OEDDGV.Name = "orderType_OEDDGV";
            this.orderType_OEDDGV.ReadOnly = true;
            // 
            // remQty_OEDDGV
            // 
            this.remQty_OEDDGV.HeaderText = "Remaining Quanity";
            this.remQty_OEDDGV.Name = "remQty_OEDDGV";
            this.remQty_OEDDGV.ReadOnly = true;
            // 
            // headerPanel
            // 
            this.headerPanel.Controls.Add(this.OEDButton);
            this.headerPanel.Controls.Add(this.instrumentOEDCB);
            this.headerPanel.Controls.Add(this.OEDAllButton);
            this.headerPanel.Controls.Add(this.exchangeOEDCB);
            this.headerPanel.Controls.Add(this.strategyOEDCB);
            this.headerPanel.Controls.Add(this.seriesOEDCB);
            this.headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headerPanel.Location = new System.Drawing.Point(0, 0);
            this.headerPanel.Name = "headerPanel";
            this.headerPanel.Palette.Scheme = Nevron.UI.WinForm.Controls.ColorScheme.Blue;
            this.headerPanel.Size = new System.Drawing.Size(992, 50);
            this.headerPanel.TabIndex = 1;
            // 
            // OrderErrorsDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.orderErrorsDisplayDataGridView);
            this.Controls.Add(this.headerPanel);
            this.Font = new System.Drawing.Font("Open Sans", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "OrderErrorsDisplay";
            this.Size = new System.Drawing.Size(992, 595);
            this.Load += new System.EventHandler(this.OrderErrorsDisplay_Load);
            ((System.ComponentModel.ISupportInitialize)(this.orderErrorsDisplayDataGridView)).EndInit();
            this.headerPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
