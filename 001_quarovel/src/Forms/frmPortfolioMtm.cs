using System.Collections.Generic;
using System.Windows.Forms;
using CortexUtility;
using DataReceiver;

namespace quarovel.Forms
{
    public class frmPortfolioMtm : Form
    {
        private readonly Main _cygvParent;
        private readonly Dictionary<EXCHANGE, Dictionary<int, StContract>> _cygvContracts;

        private static frmPortfolioMtm _instance;

        private frmPortfolioMtm(Main cyfvParent, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts)
        {
            _cygvParent = cyfvParent;
            _cygvContracts = cyfvContracts;
            InitializeComponent();
        }

        public static frmPortfolioMtm Instance(Main cyfvParent, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts)
        {
            if (_instance == null || _instance.IsDisposed) _instance = new frmPortfolioMtm(cyfvParent, cyfvContracts);
            return _instance;
        }

        private void InitializeComponent()
        {
            Name = "frmPortfolioMtm";
        }
    }
}
