namespace quarovel.UserControls
{
    partial class Mwpl
    {
        private Nevron.UI.WinForm.Controls.NUIPanel nuiPanel1;
        private Nevron.UI.WinForm.Controls.NButton addBtn;
        private Nevron.UI.WinForm.Controls.NDataGridView bannedInstDataGridView;
        private ContractSearch contractSearch1;
        private System.Windows.Forms.DataGridViewTextBoxColumn exchange_dgv;
        private System.Windows.Forms.DataGridViewTextBoxColumn instrument_dgv;
        private System.Windows.Forms.DataGridViewTextBoxColumn symbol_dgv;
        private System.Windows.Forms.DataGridViewTextBoxColumn expiry_dgv;
        private System.Windows.Forms.DataGridViewTextBoxColumn strike_dgv;
        private System.Windows.Forms.DataGridViewTextBoxColumn optype_dgv;
        private System.Windows.Forms.DataGridViewTextBoxColumn trdSymbol_dgv;
        private System.Windows.Forms.DataGridViewTextBoxColumn oi_dgv;
        private System.Windows.Forms.DataGridViewTextBoxColumn token_dgv;
        private Nevron.UI.WinForm.Controls.NButton reloadBtn;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Mwpl));
            this.nuiPanel1 = new Nevron.UI.WinForm.Controls.NUIPanel();
            this.reloadBtn = new Nevron.UI.WinForm.Controls.NButton();
            this.contractSearch1 = new ContractSearch();
            this.addBtn = new Nevron.UI.WinForm.Controls.NButton();
            this.bannedInstDataGridView = new Nevron.UI.WinForm.Controls.NDataGridView();
            this.exchange_dgv = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.instrument_dgv = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.symbol_dgv = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.expiry_dgv = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.strike_dgv = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.optype_dgv = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.trdSymbol_dgv = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.oi_dgv = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.token_dgv = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.nuiPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bannedInstDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // nuiPanel1
            // 
            this.nuiPanel1.Controls.Add(this.reloadBtn);
            this.nuiPanel1.Controls.Add(this.contractSearch1);
            this.nuiPanel1.Controls.Add(this.addBtn);
            this.nuiPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.nuiPanel1.Location = new System.Drawing.Point(0, 0);
            this.nuiPanel1.Name = "nuiPanel1";
            this.nuiPanel1.Size = new System.Drawing.Size(976, 39);
            this.nuiPanel1.TabIndex = 0;
            this.nuiPanel1.Text = "nuiPanel1";
            // 
            // reloadBtn
            // 
            this.reloadBtn.Location = new System.Drawing.Point(861, 8);
            this.reloadBtn.Name = "reloadBtn";
            this.reloadBtn.Size = new System.Drawing.Size(75, 21);
            this.reloadBtn.TabIndex = 10;
            this.reloadBtn.Text = "SYNC";
            this.reloadBtn.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.reloadBtn.UseVisualStyleBackColor = false;
            this.reloadBtn.Click += new System.EventHandler(this.reloadBtn_Click);
            // 
            // contractSearch1
            // 
            this.contractSearch1.Location = new System.Drawing.Point(3, 8);
            this.contractSearch1.Name = "contractSearch1";
            this.contractSearch1.Size = new System.Drawing.Size(771, 21);
            this.contractSearch1.TabIndex = 9;
            // 
            // addBtn
            // 
            this.addBtn.Location = new System.Drawing.Point(780, 8);
            this.addBtn.Name = "addBtn";
            this.addBtn.Size = new System.Drawing.Size(75, 21);
            this.addBtn.TabIndex = 8;
            this.addBtn.Text = "ADD";
            this.addBtn.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.addBtn.UseVisualStyleBackColor = false;
            this.addBtn.Click += new System.EventHandler(this.addBtn_Click);
            // 
            // bannedInstDataGridView
            // 
            this.bannedInstDataGridView.AllowUserToAddRows = false;
            this.bannedInstDataGridView.AllowUserToDeleteRows = false;
            this.bannedInstDataGridView.AllowUserToResizeRows = false;
            this.bannedInstDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.bannedInstDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.exchange_dgv,
            this.instrument_dgv,
            this.symbol_dgv,
            this.expiry_dgv,
            this.strike_dgv,
            this.optype_dgv,
            this.trdSymbol_dgv,
            this.oi_dgv,
            this.token_dgv});
            this.bannedInstDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bannedInstDataGridView.EnableHeadersVisualStyles = false;
            this.bannedInstDataGridView.GridColor = System.Drawing.Color.FromArgb(180, 180, 180);
            this.bannedInstDataGridView.Location = new System.Drawing.Point(0, 39);
            this.bannedInstDataGridView.Name = "bannedInstDataGridView";
            this.bannedInstDataGridView.ReadOnly = true;
            this.bannedInstDataGridView.RowHeadersVisible = false;
            this.bannedInstDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.bannedInstDataGridView.Size = new System.Drawing.Size(976, 255);
            this.bannedInstDataGridView.TabIndex = 1;
            // 
            // exchange_dgv
            // 
            this.exchange_dgv.FillWeight = 15F;
            this.exchange_dgv.HeaderText = "EXNG";
            this.exchange_dgv.Name = "exchange_dgv";
            this.exchange_dgv.ReadOnly = true;
            // 
            // instrument_dgv
            // 
            this.instrument_dgv.FillWeight = 23.22397F;
            this.instrument_dgv.HeaderText = "INSTRUMENT";
            this.instrument_dgv.Name = "instrument_dgv";
            this.instrument_dgv.ReadOnly = true;
            // 
            // symbol_dgv
            // 
            this.symbol_dgv.FillWeight = 35F;
            this.symbol_dgv.HeaderText = "SYMBOL";
            this.symbol_dgv.Name = "symbol_dgv";
            this.symbol_dgv.ReadOnly = true;
            // 
            // expiry_dgv
            // 
            this.expiry_dgv.FillWeight = 23.22397F;
            this.expiry_dgv.HeaderText = "EXPIRY";
            this.expiry_dgv.Name = "expiry_dgv";
            this.expiry_dgv.ReadOnly = true;
            // 
            // strike_dgv
            // 
            this.strike_dgv.FillWeight = 23.22397F;
            this.strike_dgv.HeaderText = "STRIKE";
            this.strike_dgv.Name = "strike_dgv";
            this.strike_dgv.ReadOnly = true;
            // 
            // optype_dgv
            // 
            this.optype_dgv.FillWeight = 23.22397F;
            this.optype_dgv.HeaderText = "OPTYPE";
            this.optype_dgv.Name = "optype_dgv";
            this.optype_dgv.ReadOnly = true;
            // 
            // trdSymbol_dgv
            // 
            this.trdSymbol_dgv.FillWeight = 60F;
            this.trdSymbol_dgv.HeaderText = "TRADING SYMBOL";
            this.trdSymbol_dgv.Name = "trdSymbol_dgv";
            this.trdSymbol_dgv.ReadOnly = true;
            // 
            // oi_dgv
            // 
            this.oi_dgv.FillWeight = 40F;
            this.oi_dgv.HeaderText = "OI";
            this.oi_dgv.Name = "oi_dgv";
            this.oi_dgv.ReadOnly = true;
            // 
            // token_dgv
            // 
            this.token_dgv.HeaderText = "TOKEN";
            this.token_dgv.Name = "token_dgv";
            this.token_dgv.ReadOnly = true;
            this.token_dgv.Visible = false;
            // 
            // Mwpl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.bannedInstDataGridView);
            this.Controls.Add(this.nuiPanel1);
            this.Name = "Mwpl";
            this.Size = new System.Drawing.Size(976, 294);
            this.Load += new System.EventHandler(this.Mwpl_Load);
            this.nuiPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bannedInstDataGridView)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
