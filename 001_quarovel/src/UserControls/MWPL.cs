/*
 * Keeps a grid of banned contracts that is filled from two sources. A contract picked in the
 * search box and added with ADD is shown and also saved to the backend. Bans reported by the
 * backend are looked up in the parent's contract tables by exchange and token, then shown without
 * being saved. A dictionary of rows keyed by exchange and symbol keeps each contract to a single
 * row. One instance is shared through GetInstance, and SYNC asks the backend for the list again.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CortexUtility;
using quarovel.Forms;
using DataReceiver;

namespace quarovel.UserControls
{
    public partial class Mwpl : UserControl
    {
        /// <summary>
        /// The shared control that GetInstance creates on its first call and returns on every later
        /// call.
        /// </summary>
        private static Mwpl _instance;

        /// <summary>
        /// Maps each "exchange_symbol" key to its grid row; entries are added here and never
        /// removed, so the map grows with every new ban.
        /// </summary>
        private readonly Dictionary<string, DataGridViewRow> _bannedContractDgv;

        private readonly BackendConnection _cgvBackendConnetion;


        private readonly Logger _cgvLogger;

        private readonly Main _cgvParent;

        private readonly BroadcastReceiver _multicastReceiver;

        private StContract _contract;


        private Mwpl(Main cgvParent, BroadcastReceiver multicastReceiver, Logger cgvLogger,
            BackendConnection cgvBackendConnetion)
        {
            _multicastReceiver = multicastReceiver;
            _cgvLogger = cgvLogger;
            _cgvBackendConnetion = cgvBackendConnetion;

            _cgvParent = cgvParent;
            InitializeComponent();

            _bannedContractDgv = new Dictionary<string, DataGridViewRow>();
        }

        public static Mwpl GetInstance(Main cygvParent, BroadcastReceiver multicastReceiver, Logger cygvLogger,
            BackendConnection cgvBackendConnetion)
        {
            // The arguments only matter on the first call; later calls return the existing control
            // and ignore them.
            return _instance ?? (_instance = new Mwpl(cygvParent, multicastReceiver, cygvLogger, cgvBackendConnetion));
        }

        private void _cgvBackendConnetion_BannedScriptUpdate(CydsBanScripts cfvScripts)
        {
            // Raised on the backend's reader thread; the grid is changed on the UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => _cgvBackendConnetion_BannedScriptUpdate(cfvScripts)));
                return;
            }
            // The hash of exchange and token is the key of the parent's per-exchange contract
            // table.
            var hashcode = UtilityMain.ReturnHashcodeGivenExngToken((int) cfvScripts.CyExchange, (int) cfvScripts.CyToken);

            // A ban whose contract is not in the parent's table for that exchange is dropped
            // without a row.
            if (_cgvParent.GeneralContracts[(EXCHANGE) (int) cfvScripts.CyExchange].ContainsKey(hashcode))
            {
                var stockData = _cgvParent.GeneralContracts[(EXCHANGE) (int) cfvScripts.CyExchange][hashcode];

                AddContractToDatagrid(stockData, false);
            }
        }

        private void Mwpl_Load(object sender, System.EventArgs e)
        {
            contractSearch1.Init(_cgvParent);

            // The update handler is attached before asking for the ban list, and both wait for
            // the control's handle so that the reply can be re-posted to the UI thread.
            _cgvBackendConnetion.BannedScriptUpdate += _cgvBackendConnetion_BannedScriptUpdate;
            _cgvBackendConnetion.DownloadBannedScripts();
        }

        private void addBtn_Click(object sender, System.EventArgs e)
        {
            // Takes whatever contract the search box currently holds and stores it in the field
            // before adding it.
            _contract = contractSearch1.Contract;
            AddContractToDatagrid(_contract, true);
        }

        private void AddContractToDatagrid(StContract contract, bool cfvSave)
        {
            var searchKey = contract.ExchangeString + "_" + contract.UniqueSymbolPerExchange;

            // The key is the exchange string and the unique symbol joined by "_". It keeps one row
            // and one save per contract; a ban downloaded from the backend is not saved back. A
            // repeat add only selects the existing row.
            if (!_bannedContractDgv.ContainsKey(searchKey))
            {
                var newRow = new DataGridViewRow();
                bannedInstDataGridView.Rows.Insert(0, newRow);
                // The row is read back from the grid at index 0 so that the cells set below belong
                // to the row the grid holds.
                newRow = bannedInstDataGridView.Rows[0];

                newRow.Cells["exchange_dgv"].Value = contract.ExchangeString;
                newRow.Cells["instrument_dgv"].Value = contract.Series;
                newRow.Cells["symbol_dgv"].Value = contract.Symbol;
                newRow.Cells["expiry_dgv"].Value = contract.ExpiryDt;
                // Example: strike 1850000 with divisor 100 shows as 18500 in CurDivisorFormat; a
                // strike of zero or below shows blank.
                newRow.Cells["strike_dgv"].Value = contract.Strike > 0
                    ? (contract.Strike/(double) contract.Divisor).ToString(contract.CurDivisorFormat)
                    : "";
                // Only series containing "OPT" show an option type.
                newRow.Cells["optype_dgv"].Value = contract.Series.Contains("OPT") ? contract.OptionTp : "";
                newRow.Cells["trdSymbol_dgv"].Value = contract.UniqueSymbolPerExchange;
                newRow.Cells["token_dgv"].Value = contract.Token;

                _bannedContractDgv.Add(searchKey, newRow);
                if (cfvSave) SendInformationToBackendAboutBanScripts(contract);
            }
            else
            {
                bannedInstDataGridView.ClearSelection();
                // The earlier row is highlighted where it stands; no new row is inserted.
                _bannedContractDgv[searchKey].Selected = true;
            }
        }

        private void SendInformationToBackendAboutBanScripts(StContract contract)
        {
            // Only exchange and token, cast to uint, are sent to the backend.
            var objToBan = new CydsBanScripts {CyExchange = (uint) contract.Exchange, CyToken = (uint) contract.Token};
            _cgvBackendConnetion.SaveBanScript(objToBan);
        }

        private void reloadBtn_Click(object sender, System.EventArgs e)
        {
            // The reply comes back through BannedScriptUpdate; rows already shown are only
            // selected again, and rows missing from the reply stay in the grid.
            _cgvBackendConnetion.DownloadBannedScripts();
        }
    }
}
