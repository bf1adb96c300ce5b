using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CortexUtility;

namespace quarovel.Forms
{
    /// <summary>
    /// Main's running totals, which the net position rebuilds; read again every second.
    /// </summary>
    public class frmPortfolioMtm : Form
    {
        private readonly Main _cygvParent;
        private Label mtmValueLabel;
        private Label realizedValueLabel;
        private Label unrealizedValueLabel;
        private Label buyQtyValueLabel;
        private Label sellQtyValueLabel;
        private Timer refreshTimer;

        private static frmPortfolioMtm _instance;

        private frmPortfolioMtm(Main cyfvParent, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts)
        {
            _cygvParent = cyfvParent;
            InitializeComponent();
            DisplayTotals();
            refreshTimer.Tick += (s, e) => DisplayTotals();
            refreshTimer.Start();
        }

        public static frmPortfolioMtm Instance(Main cyfvParent, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts)
        {
            if (_instance == null || _instance.IsDisposed) _instance = new frmPortfolioMtm(cyfvParent, cyfvContracts);
            return _instance;
        }

        private void DisplayTotals()
        {
            double cyMtm = _cygvParent.Mtm, cyRealized = _cygvParent.RealizedProfit, cyUnrealized = _cygvParent.UnRealizedProfit;
            uint cyBuyQty = _cygvParent.TotalBuyQty, cySellQty = _cygvParent.TotalSellQty;
            mtmValueLabel.Text = cyMtm.ToString("N2");
            mtmValueLabel.ForeColor = cyMtm < 0 ? Color.Red : Color.Green;
            realizedValueLabel.Text = cyRealized.ToString("N2");
            unrealizedValueLabel.Text = cyUnrealized.ToString("N2");
            buyQtyValueLabel.Text = cyBuyQty.ToString();
            sellQtyValueLabel.Text = cySellQty.ToString();
        }

        private Label AddRow(TableLayoutPanel cyfvTable, string cyfvCaption)
        {
            var cyValue = new Label { AutoSize = true, Anchor = AnchorStyles.Right };
            cyfvTable.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            cyfvTable.Controls.Add(new Label { Text = cyfvCaption, AutoSize = true, Anchor = AnchorStyles.Left });
            cyfvTable.Controls.Add(cyValue);
            return cyValue;
        }

        private void InitializeComponent()
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2, Padding = new Padding(6) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            mtmValueLabel = AddRow(table, "MTM");
            mtmValueLabel.Font = new Font(Font, FontStyle.Bold);
            realizedValueLabel = AddRow(table, "Realized P/L");
            unrealizedValueLabel = AddRow(table, "Unrealized P/L");
            buyQtyValueLabel = AddRow(table, "Buy Qty");
            sellQtyValueLabel = AddRow(table, "Sell Qty");
            refreshTimer = new Timer { Interval = 1000 };
            Controls.Add(table);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ClientSize = new Size(240, 90);
            Name = "frmPortfolioMtm";
            Text = "Portfolio MTM";
            TopMost = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) refreshTimer.Dispose();
            base.Dispose(disposing);
        }
    }
}
