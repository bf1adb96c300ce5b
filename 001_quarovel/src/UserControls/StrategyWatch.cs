/*
 * Shows the user's strategy logicsets in a grid, keeps each row's spread live from broadcast
 * prices, and edits logicsets through a panel of four instrument legs whose requests go to the
 * backend. Backend and receiver events are re-posted to the UI thread before they touch the grid
 * or the logicset dictionary. A download begins with LogicsetDownloadBegin, which clears the grid
 * and the dictionary, fills them one record at a time through LogicsetUpdate, and ends with
 * LogicsetDwln, which registers the legs of all logicsets held with the broadcast receiver in one
 * call. Each tick stores its token's last traded price, and Spread recomputes the rows whose legs
 * use that token.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CortexUtility;
using DataReceiver;
using quarovel.Forms;

namespace quarovel.UserControls
{
    /// <summary>
    /// One instance is made, by GetInstance; its handlers are hooked once in the constructor and
    /// are not unhooked here, since Dispose only hides the control.
    /// </summary>
    public class StrategyWatch : UserControl
    {
        private static StrategyWatch _instance;
        private readonly Main _cygvParent;
        /// <summary>
        /// Contracts by exchange and then by token; Legs looks each logicset token up here
        /// directly, so every token of a shown logicset must be present.
        /// </summary>
        private readonly Dictionary<EXCHANGE, Dictionary<int, StContract>> _cygvContracts;
        private readonly BackendConnection _cygvBackendConnection;
        /// <summary>
        /// Logicsets by index; this is the dictionary the caller passed in, and the backend
        /// handlers keep it in step with the grid rows.
        /// </summary>
        private readonly Dictionary<long, CydsStrategyLogicset> _cygvLogicsets;
        private readonly Dictionary<string, List<string>> _cygvInstrumentWiseListOfSymbols;
        private readonly BroadcastReceiver _cygvBroadcastReceiver;
        // Last traded price per exchange and token of the legs, for the live spread.
        private readonly Dictionary<long, int> _cygvLastPrices = new Dictionary<long, int>();
        /// <summary>
        /// Slot i of the editor is used only when its check box is checked; the InstrumentUc in the
        /// same slot of _cygvLegs holds that leg's instrument.
        /// </summary>
        private readonly CheckBox[] _cygvLegChecks = new CheckBox[4];
        /// <summary>
        /// Rebuilt on each exchange change, so a reference held elsewhere goes stale when the
        /// exchange changes.
        /// </summary>
        private readonly InstrumentUc[] _cygvLegs = new InstrumentUc[4];
        // Set between 6002 and 6003: the legs of the downloaded logicsets are registered together.
        private bool _cygvDownloading;
        private DataGridView logicsetDataGridView;
        private Panel editorPanel;
        private ComboBox exchangeComboBox;
        private ComboBox strategyComboBox;
        private NumericUpDown buyQtyUpDown, maxBuyQtyUpDown, buyValueUpDown, sellQtyUpDown, maxSellQtyUpDown, sellValueUpDown;

        private StrategyWatch(Main cyfvParent, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, BackendConnection cyfvBackendConnection, Dictionary<long, CydsStrategyLogicset> cyfvLogicsets, Logger cyfvLogger, Dictionary<string, List<string>> cyfvInstrumentWiseListOfSymbols, BroadcastReceiver cyfvBroadcastReceiver)
        {
            _cygvParent = cyfvParent;
            _cygvContracts = cyfvContracts;
            _cygvBackendConnection = cyfvBackendConnection;
            _cygvLogicsets = cyfvLogicsets;
            _cygvInstrumentWiseListOfSymbols = cyfvInstrumentWiseListOfSymbols;
            _cygvBroadcastReceiver = cyfvBroadcastReceiver;
            InitializeComponent();

            // Widths set by the load would each save the layout again, so saving is hooked after.
            logicsetDataGridView.LoadColumnLayout(_cygvParent.AppSettings);
            logicsetDataGridView.ColumnWidthChanged += (s, e) => logicsetDataGridView.SaveColumnLayout(_cygvParent.AppSettings);

            // The backend raises these on its own thread; each handler re-posts itself with
            // BeginInvoke before it touches any control.
            _cygvBackendConnection.LogicsetUpdate += _cygvBackendConnection_LogicsetUpdate;
            _cygvBackendConnection.LogicsetDwln += _cygvBackendConnection_LogicsetDwln;
            _cygvBackendConnection.StrategiesDownload += _cygvBackendConnection_StrategiesDownload;
            _cygvBackendConnection.MsgUpdate += _cygvBackendConnection_MsgUpdate;
            _cygvBroadcastReceiver.BcastDataUpdate += _cygvBroadcastReceiver_BcastDataUpdate;
        }

        public static StrategyWatch GetInstance(Main cyfvParent, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, BackendConnection cyfvBackendConnection, Dictionary<long, CydsStrategyLogicset> cyfvLogicsets, Logger cyfvLogger, Dictionary<string, List<string>> cyfvInstrumentWiseListOfSymbols, BroadcastReceiver cyfvBroadcastReceiver)
        {
            return _instance ?? (_instance = new StrategyWatch(cyfvParent, cyfvContracts, cyfvBackendConnection, cyfvLogicsets, cyfvLogger, cyfvInstrumentWiseListOfSymbols, cyfvBroadcastReceiver));
        }

        #region Backend and receiver events

        private void _cygvBackendConnection_LogicsetUpdate(MessageCode cfvType, CydsStrategyLogicset cfvLogicset)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => _cygvBackendConnection_LogicsetUpdate(cfvType, cfvLogicset)));
                return;
            }
            // Looked up before the branch so that a delete can remove the row and an update can
            // reuse it; null means no row has this index yet, and one is added below.
            var row = FindRow(cfvLogicset.CyLogicsetIdx);
            if (cfvType == MessageCode.LogicsetDelSuccess)
            {
                _cygvLogicsets.Remove(cfvLogicset.CyLogicsetIdx);
                if (row != null) logicsetDataGridView.Rows.Remove(row);
                return;
            }
            _cygvLogicsets[cfvLogicset.CyLogicsetIdx] = cfvLogicset;
            ShowLogicset(row ?? logicsetDataGridView.Rows[logicsetDataGridView.Rows.Add()], cfvLogicset);
            // During a download this is skipped; LogicsetDwln then registers the legs of every
            // logicset together.
            if (!_cygvDownloading) _cygvBroadcastReceiver.RegisterSymbol(Legs(cfvLogicset));
        }

        private void _cygvBackendConnection_LogicsetDwln(MessageCode cfvType)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => _cygvBackendConnection_LogicsetDwln(cfvType)));
                return;
            }
            _cygvDownloading = false;
            // The dictionary was cleared at the start of the download, so this covers what the
            // download brought, plus any updates that arrived since.
            _cygvBroadcastReceiver.RegisterSymbol(_cygvLogicsets.Values.SelectMany(Legs));
        }

        private void _cygvBackendConnection_StrategiesDownload(StrategiesDownload cfvStrategies)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => _cygvBackendConnection_StrategiesDownload(cfvStrategies)));
                return;
            }
            // Strategy id -> its place in the download; each download replaces the last.
            _cygvParent._DownloadedStrategies = new Dictionary<int, int>();
            strategyComboBox.Items.Clear();
            // Stops at _count or at the end of the array, whichever comes first: with _count 3 and
            // a 5-entry array, only entries 0 to 2 are read.
            for (var i = 0; i < cfvStrategies._count && i < cfvStrategies._strategies.Length; i++)
            {
                _cygvParent._DownloadedStrategies[cfvStrategies._strategies[i]] = i;
                strategyComboBox.Items.Add((Strategy)cfvStrategies._strategies[i]);
            }
            // Leaves nothing selected when the download is empty, and ReadEditor then refuses with
            // its log-in message.
            if (strategyComboBox.Items.Count > 0) strategyComboBox.SelectedIndex = 0;
        }

        private void _cygvBackendConnection_MsgUpdate(MessageCode cfvType, string cfvMessage)
        {
            if (InvokeRequired)
            {
                // Not once the window is gone: the link reports its end as the program closes.
                if (IsHandleCreated) BeginInvoke(new MethodInvoker(() => _cygvBackendConnection_MsgUpdate(cfvType, cfvMessage)));
                return;
            }
            switch (cfvType)
            {
                // A download brings every logicset the backend holds for the user.
                case MessageCode.LogicsetDownloadBegin:
                    _cygvDownloading = true;
                    _cygvLogicsets.Clear();
                    logicsetDataGridView.Rows.Clear();
                    break;
                // The answers to the trading, status and square-off commands.
                case MessageCode.StrategyStartedState:
                case MessageCode.StrategyPausedState:
                case MessageCode.SquareoffCurMonExpContractSuccess:
                case MessageCode.SquareoffCurMonExpContractFailure:
                case MessageCode.SquareoffNearMonExpContractSuccess:
                case MessageCode.SquareoffNearMonExpContractFailure:
                case MessageCode.SquareoffFarMonExpContractSuccess:
                case MessageCode.SquareoffFarMonExpContractFailure:
                    MessageBox.Show(cfvMessage, Global.Appname);
                    break;
            }
        }

        private void _cygvBroadcastReceiver_BcastDataUpdate(StBcastData cyfvBcast)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => _cygvBroadcastReceiver_BcastDataUpdate(cyfvBcast)));
                return;
            }
            // Stored before the rows are refreshed, so Spread sees this tick's price.
            _cygvLastPrices[PriceKey((uint)cyfvBcast.Exchange, (uint)cyfvBcast.Token)] = cyfvBcast.LastTradePrice;
            // Refreshes only logicsets on the tick's exchange whose first CyContractCount tokens
            // include the tick's token; unused token slots beyond that count do not match.
            foreach (var ls in _cygvLogicsets.Values.Where(l => l.CyExchange == (uint)cyfvBcast.Exchange && l.CyTokens.Take((int)l.CyContractCount).Contains((uint)cyfvBcast.Token)))
                FindRow(ls.CyLogicsetIdx).Cells["spread_SWDGV"].Value = Spread(ls);
        }

        #endregion

        #region Grid

        /// <summary>
        /// Exchange in the high 32 bits and token in the low: exchange 2 and token 35000 give
        /// 8589934592 + 35000 = 8589969592, so the same token on two exchanges gets two keys.
        /// </summary>
        private static long PriceKey(uint cyfvExchange, uint cyfvToken)
        {
            return ((long)cyfvExchange << 32) | cyfvToken;
        }

        private List<StContract> Legs(CydsStrategyLogicset cfvLogicset)
        {
            // Contracts of the used token slots, in leg order; Spread, ShowLogicset and LoadEditor
            // all take the divisor of element 0.
            return cfvLogicset.CyTokens.Take((int)cfvLogicset.CyContractCount).Select(t => _cygvContracts[(EXCHANGE)cfvLogicset.CyExchange][(int)t]).ToList();
        }

        private DataGridViewRow FindRow(uint cyfvIdx)
        {
            // Scans every row; the index cell holds the uint written by ShowLogicset, which the
            // cast here expects.
            return logicsetDataGridView.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => (uint)r.Cells["index_SWDGV"].Value == cyfvIdx);
        }

        /// <summary>
        /// Sell legs' value less buy legs' value at the last traded prices, each leg times its
        /// ratio; empty until every leg has traded.
        /// </summary>
        private string Spread(CydsStrategyLogicset cfvLogicset)
        {
            long spread = 0;
            for (var i = 0; i < cfvLogicset.CyContractCount; i++)
            {
                int ltp;
                // One leg with no price yet makes the whole spread empty, not a partial sum.
                if (!_cygvLastPrices.TryGetValue(PriceKey(cfvLogicset.CyExchange, cfvLogicset.CyTokens[i]), out ltp)) return "";
                // Buy legs subtract and all other flags add. Example: leg 1 buy, ratio 1, price
                // 10000; leg 2 sell, ratio 2, price 5200; -10000 + 10400 = 400, and a divisor of
                // 100 shows 4.00. The long cast keeps price times ratio from overflowing int.
                spread += (char.ToUpper(cfvLogicset.CyBuySellFlag[i]) == 'B' ? -1 : 1) * (long)ltp * cfvLogicset.CyQtyRation[i];
            }
            return (spread / (double)Legs(cfvLogicset)[0].Divisor).ToString("N2");
        }

        private void ShowLogicset(DataGridViewRow cfvRow, CydsStrategyLogicset cfvLogicset)
        {
            var legs = Legs(cfvLogicset);
            // Values are scaled integers like prices, by the first leg's divisor.
            double divisor = legs[0].Divisor;
            var count = (int)cfvLogicset.CyContractCount;
            cfvRow.Cells["index_SWDGV"].Value = cfvLogicset.CyLogicsetIdx;
            cfvRow.Cells["strategy_SWDGV"].Value = ((Strategy)cfvLogicset.CyStrategy).ToString();
            cfvRow.Cells["exchange_SWDGV"].Value = ((EXCHANGE)cfvLogicset.CyExchange).ToString();
            cfvRow.Cells["legs_SWDGV"].Value = string.Join(", ", legs.Select(c => c.UniqueSymbolPerExchange));
            cfvRow.Cells["ratios_SWDGV"].Value = string.Join(":", cfvLogicset.CyQtyRation.Take(count));
            cfvRow.Cells["buySell_SWDGV"].Value = string.Join(",", cfvLogicset.CyBuySellFlag.Take(count));
            cfvRow.Cells["buyQty_SWDGV"].Value = cfvLogicset.CyBuyQty;
            cfvRow.Cells["maxBuyQty_SWDGV"].Value = cfvLogicset.CyMaxBuyQty;
            cfvRow.Cells["buyValue_SWDGV"].Value = (cfvLogicset.CyBuyValue / divisor).ToString("N2");
            cfvRow.Cells["sellQty_SWDGV"].Value = cfvLogicset.CySellQty;
            cfvRow.Cells["maxSellQty_SWDGV"].Value = cfvLogicset.CyMaxSellQty;
            cfvRow.Cells["sellValue_SWDGV"].Value = (cfvLogicset.CySellValue / divisor).ToString("N2");
            cfvRow.Cells["buyExecQty_SWDGV"].Value = cfvLogicset.CyBuyExecQty;
            cfvRow.Cells["buyExecValue_SWDGV"].Value = (cfvLogicset.CyBuyExecValue / divisor).ToString("N2");
            cfvRow.Cells["sellExecQty_SWDGV"].Value = cfvLogicset.CySellExecQty;
            cfvRow.Cells["sellExecValue_SWDGV"].Value = (cfvLogicset.CySellExecValue / divisor).ToString("N2");
            // Any status other than 1 is shown as Paused.
            cfvRow.Cells["status_SWDGV"].Value = cfvLogicset._cyStatus == 1 ? "Started" : "Paused";
            cfvRow.Cells["spread_SWDGV"].Value = Spread(cfvLogicset);
        }

        #endregion

        #region Editor

        /// <summary>
        /// New legs for the exchange: InstrumentUc keeps the instruments of an earlier exchange.
        /// </summary>
        private void exchangeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The old legs are removed and disposed before new ones take their slots; leg i sits
            // 27 pixels below leg i-1, and legs 1 and 3 start as buy, legs 2 and 4 as sell.
            for (var i = 0; i < 4; i++)
            {
                if (_cygvLegs[i] != null)
                {
                    editorPanel.Controls.Remove(_cygvLegs[i]);
                    _cygvLegs[i].Dispose();
                }
                _cygvLegs[i] = new InstrumentUc { Location = new Point(75, 34 + 27 * i) };
                _cygvLegs[i].InitializeInstrumentUc(_cygvContracts, _cygvInstrumentWiseListOfSymbols);
                _cygvLegs[i].GvExchange = exchangeComboBox.Text;
                _cygvLegs[i].GvOrdType = i % 2 == 0 ? "B" : "S";
                _cygvLegs[i].ShowHideActualRatioLbl = false;
                editorPanel.Controls.Add(_cygvLegs[i]);
            }
        }

        /// <summary>
        /// The leg's contract in the exchange, or none: a future's strike is -1 and matches any.
        /// </summary>
        private StContract? LegContract(EXCHANGE cyfvExchange, InstrumentUc cyfvLeg)
        {
            // Returns the first match in dictionary order; for a future, whose strike is -1, only
            // series, symbol and expiry are compared, so the editor's strike and option type are
            // ignored.
            foreach (var c in _cygvContracts[cyfvExchange].Values)
                if (c.Series == cyfvLeg.GvInstrument && c.Symbol == cyfvLeg.GvSymbol && c.ExpiryDt == cyfvLeg.GvExpiry
                    && (c.Strike == -1 || (c.Strike == cyfvLeg.GvStrike && c.OptionTp == cyfvLeg.GvOptype)))
                    return c;
            return null;
        }

        /// <summary>
        /// Fills the logicset from the editor; returns why it is refused, or null.
        /// </summary>
        private string ReadEditor(ref CydsStrategyLogicset cfvLogicset)
        {
            // Indexes of the checked slots, in order; with none checked the request is refused
            // before anything is written.
            var checkedLegs = Enumerable.Range(0, 4).Where(i => _cygvLegChecks[i].Checked).ToList();
            if (checkedLegs.Count < 1 || checkedLegs.Count > 4) return "A logicset takes 1 to 4 legs.";
            if (strategyComboBox.SelectedItem == null) return "No strategy to choose: log in first.";
            // Parses the combo text, which holds the EXCHANGE names added in InitializeComponent.
            var exchange = (EXCHANGE)Enum.Parse(typeof(EXCHANGE), exchangeComboBox.Text);
            cfvLogicset.CyExchange = (uint)exchange;
            cfvLogicset.CyStrategy = (uint)(Strategy)strategyComboBox.SelectedItem;
            // Padded with nulls and cut to 11 characters: "abc" becomes abc followed by eight
            // nulls, and a longer id keeps only its first 11.
            cfvLogicset.CyUserId = _cygvParent.UserId.PadRight(11, '\0').Substring(0, 11).ToCharArray();
            cfvLogicset.CyContractCount = (uint)checkedLegs.Count;
            // All four arrays are always 4 long; slots past CyContractCount stay zero.
            cfvLogicset.CyTokens = new uint[4];
            cfvLogicset.CyQtyRation = new uint[4];
            cfvLogicset.CyMarketFlag = new char[4];
            cfvLogicset.CyBuySellFlag = new char[4];
            var divisor = 0;
            // Checked legs are packed from slot 0: with legs 2 and 4 checked they land in slots 0
            // and 1, while a refusal still names the editor's leg number.
            for (var i = 0; i < checkedLegs.Count; i++)
            {
                var leg = _cygvLegs[checkedLegs[i]];
                var contract = LegContract(exchange, leg);
                if (contract == null) return "Leg " + (checkedLegs[i] + 1) + " has no contract.";
                // The first packed leg's divisor scales both values, as ShowLogicset and
                // LoadEditor divide by it.
                if (i == 0) divisor = contract.Value.Divisor;
                cfvLogicset.CyTokens[i] = (uint)contract.Value.Token;
                // A negative ratio becomes 0, which the check below then refuses.
                cfvLogicset.CyQtyRation[i] = (uint)Math.Max(0, leg.GvQuantityRatio);
                cfvLogicset.CyMarketFlag[i] = leg.GvMarketBit ? '1' : '0';
                cfvLogicset.CyBuySellFlag[i] = leg.GvOrdType == "S" ? 'S' : 'B';
            }
            cfvLogicset.CyBuyQty = (uint)buyQtyUpDown.Value;
            cfvLogicset.CyMaxBuyQty = (uint)maxBuyQtyUpDown.Value;
            cfvLogicset.CySellQty = (uint)sellQtyUpDown.Value;
            cfvLogicset.CyMaxSellQty = (uint)maxSellQtyUpDown.Value;
            if (cfvLogicset.CyBuyQty == 0 || cfvLogicset.CyMaxBuyQty == 0 || cfvLogicset.CySellQty == 0 || cfvLogicset.CyMaxSellQty == 0
                || cfvLogicset.CyQtyRation.Take(checkedLegs.Count).Contains(0u))
                return "Quantities and ratios must be above 0.";
            // Decimal times divisor, then rounded to even at a midpoint: 12.34 with divisor 100
            // gives 1234, and 0.125 gives 12.5, which rounds to 12.
            cfvLogicset.CyBuyValue = (int)Math.Round(buyValueUpDown.Value * divisor);
            cfvLogicset.CySellValue = (int)Math.Round(sellValueUpDown.Value * divisor);
            return null;
        }

        /// <summary>
        /// Puts a logicset of the grid into the editor, to be modified.
        /// </summary>
        private void LoadEditor(CydsStrategyLogicset cfvLogicset)
        {
            var legs = Legs(cfvLogicset);
            exchangeComboBox.Text = ((EXCHANGE)cfvLogicset.CyExchange).ToString();
            // Called directly because setting Text to the exchange already shown does not move the
            // index, and the legs must still be rebuilt before they are filled.
            exchangeComboBox_SelectedIndexChanged(exchangeComboBox, EventArgs.Empty);
            strategyComboBox.SelectedItem = (Strategy)cfvLogicset.CyStrategy;
            // Legs go back into slots 0 up to the count, whichever slots they were typed in first.
            for (var i = 0; i < 4; i++)
            {
                _cygvLegChecks[i].Checked = i < legs.Count;
                if (i >= legs.Count) continue;
                _cygvLegs[i].GvInstrument = legs[i].Series;
                _cygvLegs[i].GvSymbol = legs[i].Symbol;
                _cygvLegs[i].GvExpiry = legs[i].ExpiryDt;
                // A future's strike of -1 is not copied, so the leg keeps its default strike and
                // option type.
                if (legs[i].Strike != -1)
                {
                    _cygvLegs[i].GvStrike = legs[i].Strike;
                    _cygvLegs[i].GvOptype = legs[i].OptionTp;
                }
                _cygvLegs[i].GvQuantityRatio = (int)cfvLogicset.CyQtyRation[i];
                _cygvLegs[i].GvMarketBit = cfvLogicset.CyMarketFlag[i] == '1';
                _cygvLegs[i].GvOrdType = char.ToUpper(cfvLogicset.CyBuySellFlag[i]).ToString();
            }
            // Values scaled by the first leg's divisor are turned back into the editor's decimals;
            // a value outside the up-down's range of plus or minus 1,000,000 throws on assignment.
            decimal divisor = legs[0].Divisor;
            buyQtyUpDown.Value = cfvLogicset.CyBuyQty;
            maxBuyQtyUpDown.Value = cfvLogicset.CyMaxBuyQty;
            buyValueUpDown.Value = cfvLogicset.CyBuyValue / divisor;
            sellQtyUpDown.Value = cfvLogicset.CySellQty;
            maxSellQtyUpDown.Value = cfvLogicset.CyMaxSellQty;
            sellValueUpDown.Value = cfvLogicset.CySellValue / divisor;
        }

        private CydsStrategyLogicset? SelectedLogicset()
        {
            if (logicsetDataGridView.CurrentRow == null)
            {
                MessageBox.Show("Select a logicset first.", Global.Appname);
                return null;
            }
            // The grid allows one full-row selection, so the current row is the one logicset to
            // act on.
            return _cygvLogicsets[(uint)logicsetDataGridView.CurrentRow.Cells["index_SWDGV"].Value];
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            var ls = new CydsStrategyLogicset();
            var refusal = ReadEditor(ref ls);
            if (refusal != null) MessageBox.Show(refusal, Global.Appname);
            else _cygvBackendConnection.AddLogicset(ls);
        }

        private void modifyButton_Click(object sender, EventArgs e)
        {
            var selected = SelectedLogicset();
            if (selected == null) return;
            // Keeps the selected index so the backend updates that logicset; every other field
            // comes from the editor, not from the selected record.
            var ls = new CydsStrategyLogicset { CyLogicsetIdx = selected.Value.CyLogicsetIdx };
            var refusal = ReadEditor(ref ls);
            if (refusal != null) MessageBox.Show(refusal, Global.Appname);
            else _cygvBackendConnection.UpdateLogicset(ls);
        }

        private void deleteButton_Click(object sender, EventArgs e)
        {
            var selected = SelectedLogicset();
            if (selected != null) _cygvBackendConnection.DeleteLogicset(selected.Value);
        }

        private void startButton_Click(object sender, EventArgs e)
        {
            var selected = SelectedLogicset();
            if (selected != null) _cygvBackendConnection.StartLogicset(selected.Value);
        }

        private void pauseButton_Click(object sender, EventArgs e)
        {
            var selected = SelectedLogicset();
            if (selected != null) _cygvBackendConnection.PauseLogicset(selected.Value);
        }

        /// <summary>
        /// The trading and status requests write to the link without looking at it first.
        /// </summary>
        private void SendWhenLoggedIn(Action cyfvRequest)
        {
            // Only these three requests are gated here; the square-off buttons call the backend
            // without this check.
            if (_cygvBackendConnection.ExgLoggedIn) cyfvRequest();
            else MessageBox.Show("User is not logged in.", Global.Appname);
        }

        #endregion

        /// <summary>
        /// Builds the grid, with its columns in display order, and an editor panel laid out left to
        /// right. The up-downs are taken back from the panel in the order they were added, so the
        /// label list fixes which field each one is. Selecting exchange 0 at the end raises the
        /// exchange handler, which builds the first set of legs.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            logicsetDataGridView = new DataGridView { Name = "logicsetDataGridView", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false };
            foreach (var column in new[] {
                new[] { "index_SWDGV", "Index" }, new[] { "strategy_SWDGV", "Strategy" }, new[] { "exchange_SWDGV", "Exchange" }, new[] { "legs_SWDGV", "Legs" },
                new[] { "status_SWDGV", "Status" }, new[] { "spread_SWDGV", "Spread" }, new[] { "ratios_SWDGV", "Ratios" }, new[] { "buySell_SWDGV", "B/S" },
                new[] { "buyQty_SWDGV", "Buy Qty" }, new[] { "maxBuyQty_SWDGV", "Max Buy Qty" }, new[] { "buyValue_SWDGV", "Buy Value" },
                new[] { "sellQty_SWDGV", "Sell Qty" }, new[] { "maxSellQty_SWDGV", "Max Sell Qty" }, new[] { "sellValue_SWDGV", "Sell Value" },
                new[] { "buyExecQty_SWDGV", "Buy Exec Qty" }, new[] { "buyExecValue_SWDGV", "Buy Exec Value" },
                new[] { "sellExecQty_SWDGV", "Sell Exec Qty" }, new[] { "sellExecValue_SWDGV", "Sell Exec Value" } })
                logicsetDataGridView.Columns.Add(column[0], column[1]);
            logicsetDataGridView.Columns["legs_SWDGV"].Width = 250;
            logicsetDataGridView.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) LoadEditor(_cygvLogicsets[(uint)logicsetDataGridView.Rows[e.RowIndex].Cells["index_SWDGV"].Value]); };

            editorPanel = new Panel { Dock = DockStyle.Top, Height = 210 };
            editorPanel.Controls.Add(new Label { Text = "Exchange", Location = new Point(5, 8), AutoSize = true });
            exchangeComboBox = new ComboBox { Name = "exchangeComboBox", Location = new Point(75, 5), Width = 90, DropDownStyle = ComboBoxStyle.DropDownList };
            // The exchanges whose instruments InstrumentUc lists.
            exchangeComboBox.Items.AddRange(new object[] { EXCHANGE.NSEFO.ToString(), EXCHANGE.NSECUR.ToString() });
            exchangeComboBox.SelectedIndexChanged += exchangeComboBox_SelectedIndexChanged;
            editorPanel.Controls.Add(exchangeComboBox);
            editorPanel.Controls.Add(new Label { Text = "Strategy", Location = new Point(185, 8), AutoSize = true });
            strategyComboBox = new ComboBox { Name = "strategyComboBox", Location = new Point(245, 5), Width = 150, DropDownStyle = ComboBoxStyle.DropDownList };
            editorPanel.Controls.Add(strategyComboBox);
            for (var i = 0; i < 4; i++)
            {
                _cygvLegChecks[i] = new CheckBox { Text = "Leg " + (i + 1), Location = new Point(5, 34 + 27 * i), Width = 65 };
                editorPanel.Controls.Add(_cygvLegChecks[i]);
            }
            var x = 5;
            foreach (var field in new[] { "Buy qty", "Max buy qty", "Buy value", "Sell qty", "Max sell qty", "Sell value" })
            {
                editorPanel.Controls.Add(new Label { Text = field, Location = new Point(x, 148), AutoSize = true });
                var upDown = new NumericUpDown { Location = new Point(x + 75, 145), Width = 90, Maximum = int.MaxValue };
                if (field.EndsWith("value"))
                {
                    upDown.DecimalPlaces = 2;
                    upDown.Minimum = -1000000;
                    upDown.Maximum = 1000000;
                }
                editorPanel.Controls.Add(upDown);
                x += 175;
            }
            var upDowns = editorPanel.Controls.OfType<NumericUpDown>().ToArray();
            buyQtyUpDown = upDowns[0]; maxBuyQtyUpDown = upDowns[1]; buyValueUpDown = upDowns[2];
            sellQtyUpDown = upDowns[3]; maxSellQtyUpDown = upDowns[4]; sellValueUpDown = upDowns[5];
            x = 5;
            foreach (var button in new[] {
                Tuple.Create("Add", (EventHandler)addButton_Click), Tuple.Create("Modify", (EventHandler)modifyButton_Click),
                Tuple.Create("Delete", (EventHandler)deleteButton_Click), Tuple.Create("Start", (EventHandler)startButton_Click),
                Tuple.Create("Pause", (EventHandler)pauseButton_Click),
                Tuple.Create("Start trading", (EventHandler)((s, e) => SendWhenLoggedIn(_cygvBackendConnection.StartTrading))),
                Tuple.Create("Stop trading", (EventHandler)((s, e) => SendWhenLoggedIn(_cygvBackendConnection.StopTrading))),
                Tuple.Create("Status", (EventHandler)((s, e) => SendWhenLoggedIn(() => _cygvBackendConnection.GetStrategyStatus()))),
                Tuple.Create("Square off current", (EventHandler)((s, e) => _cygvBackendConnection.SquareoffTodaysCurMonPositions())),
                Tuple.Create("Square off near", (EventHandler)((s, e) => _cygvBackendConnection.SquareoffTodaysNearMonPositions())),
                Tuple.Create("Square off far", (EventHandler)((s, e) => _cygvBackendConnection.SquareoffTodaysFarMonPositions())) })
            {
                var b = new Button { Name = button.Item1.Replace(" ", "") + "Button", Text = button.Item1, Location = new Point(x, 178), AutoSize = true };
                b.Click += button.Item2;
                editorPanel.Controls.Add(b);
                x += b.PreferredSize.Width + 6;
            }

            Controls.Add(logicsetDataGridView);
            Controls.Add(editorPanel);
            Name = "StrategyWatch";
            ResumeLayout(false);
            exchangeComboBox.SelectedIndex = 0;
        }

        protected override void Dispose(bool disposing)
        {
            // Closing the tab only hides the control, so GetInstance can show it again.
            Hide();
        }
    }
}
