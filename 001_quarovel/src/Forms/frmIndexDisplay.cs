using System.Collections.Generic;
using System.Windows.Forms;
using CortexUtility;
using DataReceiver;

namespace quarovel.Forms
{
    public class frmIndexDisplay : Form
    {
        private readonly Main _cygvParent;
        private readonly BroadcastReceiver _cygvBroadcastReceiver;
        private readonly Dictionary<EXCHANGE, Dictionary<int, StContract>> _cygvContracts;
        private readonly Logger _cygvLogger;

        private static frmIndexDisplay _instance;

        private frmIndexDisplay(Main cyfvParent, BroadcastReceiver cyfvBroadcastReceiver, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, Logger cyfvLogger)
        {
            _cygvParent = cyfvParent;
            _cygvBroadcastReceiver = cyfvBroadcastReceiver;
            _cygvContracts = cyfvContracts;
            _cygvLogger = cyfvLogger;
            InitializeComponent();
        }

        public static frmIndexDisplay GetInstance(Main cyfvParent, BroadcastReceiver cyfvBroadcastReceiver, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, Logger cyfvLogger)
        {
            if (_instance == null || _instance.IsDisposed) _instance = new frmIndexDisplay(cyfvParent, cyfvBroadcastReceiver, cyfvContracts, cyfvLogger);
            return _instance;
        }

        private void InitializeComponent()
        {
            Name = "frmIndexDisplay";
        }
    }
}
