using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CortexUtility;
using Nevron.UI.WinForm.Controls;
using quarovel.Forms;

namespace quarovel.UserControls
{
    /// <summary>
    /// The users' RM limits as the backend holds them (5001 records until 5002), edited in the
    /// grid and saved one record per user.
    /// </summary>
    public class RmLimits : UserControl
    {
        private static RmLimits _instance;
        private readonly BackendConnection _cygvBackendConnection;
        // The grid row of each user id, so a record downloaded again updates its row.
        private readonly Dictionary<string, DataGridViewRow> _cygvUserRows = new Dictionary<string, DataGridViewRow>();
        private DataGridView rmLimitsDataGridView;
        private NUIPanel panelFooter;
        private NButton reloadBtn;
        private NButton saveBtn;

        private RmLimits(Main cyfvParent, BackendConnection cyfvBackendConnection, Logger cyfvLogger)
        {
            _cygvBackendConnection = cyfvBackendConnection;
            InitializeComponent();
        }

        public static RmLimits GetInstance(Main cyfvParent, BackendConnection cyfvBackendConnection, Logger cyfvLogger)
        {
            return _instance ?? (_instance = new RmLimits(cyfvParent, cyfvBackendConnection, cyfvLogger));
        }

        private void RmLimits_Load(object sender, EventArgs e)
        {
            // Handlers are attached before the download starts so that no early reply is missed.
            _cygvBackendConnection.RmLimitUpdate += _cygvBackendConnection_RmLimitUpdate;
            _cygvBackendConnection.MsgUpdate += _cygvBackendConnection_MsgUpdate;
            _cygvBackendConnection.DownloadRmLimits();
        }

        private void _cygvBackendConnection_MsgUpdate(MessageCode cfvType, string cfvMessage)
        {
            if (InvokeRequired)
            {
                // Not once the window is gone: the link reports its end as the program closes.
                if (IsHandleCreated) BeginInvoke(new MethodInvoker(() => _cygvBackendConnection_MsgUpdate(cfvType, cfvMessage)));
            }
            else if (cfvType == MessageCode.RmLimitsDownloadFailure)
                MessageBox.Show("Unable to browse RM limits.", Global.Appname);
        }

        private void _cygvBackendConnection_RmLimitUpdate(MessageCode cfvType, CydsRmLimits cfvRmLimits)
        {
            // Raised on the backend's reader thread; the grid is changed on the UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => _cygvBackendConnection_RmLimitUpdate(cfvType, cfvRmLimits)));
                return;
            }
            var userId = new string(cfvRmLimits.CyUserId).Split('\0')[0].Trim();
            DataGridViewRow row;
            if (!_cygvUserRows.TryGetValue(userId, out row))
            {
                row = rmLimitsDataGridView.Rows[rmLimitsDataGridView.Rows.Add()];
                _cygvUserRows.Add(userId, row);
            }
            // The cells hold text, as the user's edits do: under Mono a cell given a number takes a
            // numeric type and keeps an edit that is not one from reaching the save's check.
            row.Cells["userId"].Value = userId;
            row.Cells["singleQty"].Value = cfvRmLimits.CySingleQtyLimit.ToString();
            row.Cells["overallQty"].Value = cfvRmLimits.CyOverallQtyLimit.ToString();
            row.Cells["buyQtyUsed"].Value = cfvRmLimits.CyBuyOverallQtyLimitUsed.ToString();
            row.Cells["sellQtyUsed"].Value = cfvRmLimits.CySellOverallQtyLimitUsed.ToString();
            row.Cells["lossLimit"].Value = cfvRmLimits.CyLossLimit.ToString();
            row.Cells["singleOrderValue"].Value = cfvRmLimits.CySingleOrderValue.ToString();
            row.Cells["usedBuyExposure"].Value = cfvRmLimits.CyUsedBuyExposure.ToString();
            row.Cells["usedSellExposure"].Value = cfvRmLimits.CyUsedSellExposure.ToString();
            row.Cells["grossExposure"].Value = cfvRmLimits.CyGrossExposure.ToString();
        }

        private void reloadBtn_Click(object sender, EventArgs e)
        {
            // The records downloaded again update their users' rows. The rows are not cleared:
            // Mono's grid keeps the current cell of cleared rows, and the next click on it throws.
            _cygvBackendConnection.DownloadRmLimits();
        }

        private void saveBtn_Click(object sender, EventArgs e)
        {
            var refusal = SaveRmLimits();
            if (refusal != null)
                MessageBox.Show(refusal, Global.Appname);
            else
                reloadBtn.PerformClick();
        }

        /// <summary>
        /// Sends one record per row; nothing is sent while a value is not a number, and the text
        /// that says which is returned.
        /// </summary>
        private string SaveRmLimits()
        {
            // A cell still being edited holds its text in the editor until the edit ends.
            rmLimitsDataGridView.EndEdit();
            var cyLimits = new List<CydsRmLimits>();
            foreach (DataGridViewRow cyRow in rmLimitsDataGridView.Rows)
            {
                var cyColumn = "";
                try
                {
                    var cyLimit = new CydsRmLimits { CyUserId = Convert.ToString(cyRow.Cells["userId"].Value).PadRight(11, '\0').ToCharArray() };
                    cyLimit.CySingleQtyLimit = Convert.ToUInt32(Number(cyRow, cyColumn = "singleQty"));
                    cyLimit.CyOverallQtyLimit = Convert.ToUInt32(Number(cyRow, cyColumn = "overallQty"));
                    cyLimit.CyBuyOverallQtyLimitUsed = Convert.ToUInt32(Number(cyRow, cyColumn = "buyQtyUsed"));
                    cyLimit.CySellOverallQtyLimitUsed = Convert.ToUInt32(Number(cyRow, cyColumn = "sellQtyUsed"));
                    cyLimit.CyLossLimit = Convert.ToInt32(Number(cyRow, cyColumn = "lossLimit"));
                    cyLimit.CySingleOrderValue = Convert.ToInt64(Number(cyRow, cyColumn = "singleOrderValue"));
                    cyLimit.CyUsedBuyExposure = Convert.ToInt64(Number(cyRow, cyColumn = "usedBuyExposure"));
                    cyLimit.CyUsedSellExposure = Convert.ToInt64(Number(cyRow, cyColumn = "usedSellExposure"));
                    cyLimit.CyGrossExposure = Convert.ToInt64(Number(cyRow, cyColumn = "grossExposure"));
                    cyLimits.Add(cyLimit);
                }
                catch (Exception)
                {
                    return rmLimitsDataGridView.Columns[cyColumn].HeaderText + " of " + cyRow.Cells["userId"].Value + " is not a number: " + cyRow.Cells[cyColumn].Value;
                }
            }
            foreach (var cyLimit in cyLimits)
                _cygvBackendConnection.SaveRmLimits(cyLimit);
            return null;
        }

        // Commas are dropped, so "1,000" reads as 1000.
        private static string Number(DataGridViewRow cyRow, string cyColumn)
        {
            return Convert.ToString(cyRow.Cells[cyColumn].Value).Trim().Replace(",", "");
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            rmLimitsDataGridView = new NDataGridView { Name = "rmLimitsDataGridView", Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            foreach (var cyColumn in new[]
            {
                new[] { "userId", "User Id" }, new[] { "singleQty", "Single Qty" }, new[] { "overallQty", "Overall Qty" },
                new[] { "buyQtyUsed", "Buy Qty Used" }, new[] { "sellQtyUsed", "Sell Qty Used" }, new[] { "lossLimit", "Loss Limit" },
                new[] { "singleOrderValue", "Single Order Value" }, new[] { "usedBuyExposure", "Used Buy Exposure" },
                new[] { "usedSellExposure", "Used Sell Exposure" }, new[] { "grossExposure", "Gross Exposure" }
            })
                // Text columns: what is typed reaches the save, which refuses what is not a number.
                rmLimitsDataGridView.Columns.Add(new DataGridViewTextBoxColumn { Name = cyColumn[0], HeaderText = cyColumn[1], ValueType = typeof(string) });
            // What the backend counts is shown, not edited.
            foreach (var cyColumn in new[] { "userId", "buyQtyUsed", "sellQtyUsed", "usedBuyExposure", "usedSellExposure" })
                rmLimitsDataGridView.Columns[cyColumn].ReadOnly = true;

            reloadBtn = new NButton { Name = "reloadBtn", Text = "Reload", Size = new System.Drawing.Size(75, 25), Location = new System.Drawing.Point(557, 3), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            reloadBtn.Click += reloadBtn_Click;
            saveBtn = new NButton { Name = "saveBtn", Text = "Save", Size = new System.Drawing.Size(75, 25), Location = new System.Drawing.Point(638, 3), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            saveBtn.Click += saveBtn_Click;
            panelFooter = new NUIPanel { Name = "panelFooter", Dock = DockStyle.Bottom, Size = new System.Drawing.Size(720, 33) };
            panelFooter.Controls.Add(reloadBtn);
            panelFooter.Controls.Add(saveBtn);

            Controls.Add(rmLimitsDataGridView);
            Controls.Add(panelFooter);
            Name = "RmLimits";
            Size = new System.Drawing.Size(720, 400);
            Load += RmLimits_Load;
            ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            // Closing the tab only hides the control, so GetInstance can show it again.
            Hide();
        }
    }
}
