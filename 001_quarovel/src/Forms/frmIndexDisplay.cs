using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CortexUtility;
using DataReceiver;
using quarovel.UserControls;

namespace quarovel.Forms
{
    public class frmIndexDisplay : Form
    {
        private readonly BroadcastReceiver _cygvBroadcastReceiver;
        private DataGridView indexDisplayDataGridView;

        private static frmIndexDisplay _instance;

        private frmIndexDisplay(Main cyfvParent, BroadcastReceiver cyfvBroadcastReceiver, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, Logger cyfvLogger)
        {
            _cygvBroadcastReceiver = cyfvBroadcastReceiver;
            InitializeComponent();
            _cygvBroadcastReceiver.IndexUpdate += _cygvBroadcastReceiver_IndexUpdate;
        }

        public static frmIndexDisplay GetInstance(Main cyfvParent, BroadcastReceiver cyfvBroadcastReceiver, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, Logger cyfvLogger)
        {
            if (_instance == null || _instance.IsDisposed) _instance = new frmIndexDisplay(cyfvParent, cyfvBroadcastReceiver, cyfvContracts, cyfvLogger);
            return _instance;
        }

        /// <summary>
        /// Only the indices picked in the user settings are shown; the row is changed on the UI
        /// thread.
        /// </summary>
        private void _cygvBroadcastReceiver_IndexUpdate(StBcastIndex cyfvIndex)
        {
            if (!IndexSettings.SelectIndexList.Contains(cyfvIndex.CyIndexName)) return;
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(() => _cygvBroadcastReceiver_IndexUpdate(cyfvIndex)));
            else
                IndexWatch.ShowIndex(indexDisplayDataGridView, cyfvIndex);
        }

        private void frmIndexDisplay_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A closed window is disposed, so it stops listening; GetInstance makes a new one.
            _cygvBroadcastReceiver.IndexUpdate -= _cygvBroadcastReceiver_IndexUpdate;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            indexDisplayDataGridView = new DataGridView { Name = "indexDisplayDataGridView", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            IndexWatch.AddIndexColumns(indexDisplayDataGridView);
            Controls.Add(indexDisplayDataGridView);
            ClientSize = new Size(810, 120);
            Name = "frmIndexDisplay";
            Text = "Indices";
            FormClosed += frmIndexDisplay_FormClosed;
            ResumeLayout(false);
        }
    }
}
