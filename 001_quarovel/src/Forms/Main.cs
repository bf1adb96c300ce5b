using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CortexUtility;
using DataReceiver;
using Nevron.UI;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;
using quarovel.UserControls;

namespace quarovel.Forms
{
    public partial class Main : NForm
    {
        /// <summary>
        /// Static, so shared by every Main instance; IndexBroadCastRecieve appends each index name
        /// the first time it is seen and nothing here removes one.
        /// </summary>
        public static List<string> IndexList = new List<string>();
        public string ExngUserId = "0";
        public string UserId = "";
        /// <summary>
        /// Milliseconds of user inactivity allowed before frmMainUpdateTimetimer_Tick forces a
        /// relogin; 21,600,000 ms is 6 hours. GetIdleTime returns a uint, and the comparison widens
        /// it to long.
        /// </summary>
        private const long Timeout = 21600000;
        /// <summary>
        /// Holds "NULL" until a successful login replaces it with name, client ID and broker ID;
        /// the header timer pads it to 100 characters before appending the clock, so the
        /// placeholder appears in the title before login.
        /// </summary>
        private string clientInfo = "NULL";
        public const string ClientName = "";
        public int Count;
        public string CurrentMonth;
        /// <summary>
        /// Copied from the strategy settings in InitializeVariousTablesNeededFromDatabase; stays
        /// null if reading the settings throws before this assignment.
        /// </summary>
        public SerializableDictionary<string, decimal> Cost;
        /// <summary>
        /// Keyed first by exchange, then by ReturnHashcodeGivenExngToken of exchange and token.
        /// Trade updates add to the buy and sell totals and broadcasts update the last traded
        /// price; it is emptied when a login success arrives from the connection's thread and is
        /// rebuilt from the trades that follow.
        /// </summary>
        public Dictionary<EXCHANGE, Dictionary<int, CydsInstrumentRecord>> CygvInstrumentRecords;
        /// <summary>
        /// Created empty in main_Load and handed to the strategy, order and trade screens; nothing
        /// in this file adds to it.
        /// </summary>
        public Dictionary<long, CydsStrategyLogicset> CygvLogicsets;
        /// <summary>
        /// Outer key is ReturnHashcodeGivenExngToken applied to the strategy and token of the
        /// response, inner key the exchange ID; only the first response seen for an exchange ID
        /// under that key is kept.
        /// </summary>
        public Dictionary<long, Dictionary<long, StOrderResponse>> CygvOrderErrorSets;
        /// <summary>
        /// Instrument key, then exchange ID, then trade ID; a trade counts toward the totals only
        /// when it is new at the innermost level, so trades sent again are ignored.
        /// </summary>
        public Dictionary<int, Dictionary<long, Dictionary<uint, CydsTrade>>> CygvTradeSets;
        /// <summary>
        /// The same trades grouped by exchange ID and trade ID alone, without the instrument level;
        /// cleared together with CygvTradeSets.
        /// </summary>
        public Dictionary<long, Dictionary<uint, CydsTrade>> Trades;
        /// <summary>
        /// Set by InitializeVariousTablesNeededFromDatabase as the three-letter month plus
        /// two-digit year from the settings, in capitals.
        /// </summary>
        public string FarMonth;
        public string NearMonth;
        /// <summary>
        /// Read from the strategy settings; main_Load opens the portfolio MTM window only when this
        /// is true.
        /// </summary>
        public bool ShowHideMtmBox;
        /// <summary>
        /// Read from the strategy settings; main_Load opens the index display window only when this
        /// is true.
        /// </summary>
        public bool ShowHideIndexBox;
        /// <summary>
        /// True once a login success reaches the UI thread; set false by a login failure, a user
        /// disconnect or a packet error message.
        /// </summary>
        public bool UserLoggedIn;
        public string UserPasswrd;
        public string BrokerId;
        public string CtclId;
        public string UserName;
        /// <summary>
        /// Copied from the logged-in user; 'A' makes the admin menu visible and 'T' the risk
        /// parameters entry.
        /// </summary>
        public char Usertype;
        public double RealizedProfit;
        public double UnRealizedProfit;
        public double Mtm;
        public uint TotalBuyQty;
        public uint TotalSellQty;
        public decimal TotalCost;
        /// <summary>
        /// Starts non-null so InitializeVariousTablesNeededFromDatabase gets past its null check;
        /// Global.XmlRead then receives it by ref together with the settings file path.
        /// </summary>
        public AppSettings AppSettings = new AppSettings();
        private FrmAddUser _addUser;
        /// <summary>
        /// Built in main_Load with GeneralContracts and passed to every screen and dialog that
        /// talks to the backend.
        /// </summary>
        private BackendConnection _cgvBackendConnection;
        /// <summary>
        /// Created empty in main_Load and passed to the strategy trade report and net position
        /// screens.
        /// </summary>
        private Dictionary<long, CydsBadla> _cgvBadla;
        /// <summary>
        /// Base instant to which the second counts in the NSE contract files are added to get dates
        /// and expiries; exposed read-only through CygvNseBasetime.
        /// </summary>
        private DateTime _cygvNseBasetime = new DateTime(1979, 12, 31, 18, 30, 0);
        private CtclLimit _ctclLimits;
        /// <summary>
        /// Future contracts searched by SearchAndReturnUlTokenFromNsecontracts to find an option's
        /// underlying; rebuilt by BuildFutidxContractDictionary.
        /// </summary>
        private Dictionary<EXCHANGE, Dictionary<int, StContract>> _cygvFutidxContracts;
        private Logger _cygvLogger;
        /// <summary>
        /// Three slots read from configuration.ini: slot 0 NSECASH, slot 1 NSEFO, slot 2 NSECUR;
        /// passed whole to the broadcast receiver.
        /// </summary>
        private RuntimeVariables[] _cygvRtvars;
        private DprSettings _dprSettings;
        private LogsDisplay _logsDisplay;
        /// <summary>
        /// Base for turning BSE expiry dates into the integer Expiry second count.
        /// </summary>
        private DateTime _unixBaseTime = new DateTime(1970, 1, 1);
        /// <summary>
        /// These screen fields hold the instance each GetInstance call returns; menu clicks and
        /// layout restore fetch it again before attaching it to a tab.
        /// </summary>
        private MarketWatch _marketWatch;
        private Tbtscreen _tbtScreen;
        private IndexWatch _indexWatch;
        private BroadcastReceiver _broadcastReceiver;
        private Mwpl _mwpl;
        private OrderErrorsDisplay _orderErrorsDisplay;
        private PendingOrderDisplay _pendingOrderDisplay;
        private UserInactiveReLogin _reLogin;
        private RmLimits _rmLimits;
        private StrategyWatch _strategyWatch;
        private BadlaReports _strategyWiseReport;
        private NetPosition _NetPosition;
        private TradeDisplay _tradeDisplay;
        private IContainer components = null;

        /// <summary>
        /// The document RemoveActiveDocument removes; kept current by the insert, active-change and
        /// post-close activation handlers.
        /// </summary>
        private NUIDocument m_ActiveDocument;
        private string m_ActiveDocumentName;
        /// <summary>
        /// Set when a tab that shows a screen starts closing, so the next DocumentActivated event
        /// records the newly active document and clears the flag.
        /// </summary>
        private bool m_Closed = false;
        /// <summary>
        /// Shortcut to m_DockManager.DocumentManager, assigned in the constructor after
        /// InitializeComponent creates the dock manager.
        /// </summary>
        internal NDocumentManager m_DocMan;
        public Dictionary<int, int> _DownloadedStrategies;
        /// <summary>
        /// Created in InitializeAndStartDataReceiver and passed to the broadcast receiver and the
        /// market watch, so they share one instance.
        /// </summary>
        public Dictionary<int, StBcastData> LatestBcastdata;
        /// <summary>
        /// Spread broadcast data keyed by a 64-bit value; created with LatestBcastdata and handed
        /// to the broadcast receiver.
        /// </summary>
        public Dictionary<long, StBcastSpread> LatestSpreadData;
        /// <summary>
        /// One-minute OHLC values keyed by int, shared between the broadcast receiver and the
        /// market watch.
        /// </summary>
        public Dictionary<int, StOhlc> OneMinuteOhlc;
        /// <summary>
        /// Key is exchange, "NORMAL" or "SPREAD", symbol and series joined by underscores; value is
        /// the distinct UniqueSymbolPerExchange strings for that symbol and series.
        /// </summary>
        public Dictionary<string, List<string>> ExchangeSymbolWiseDictionaryOfTrdSymbols;
        /// <summary>
        /// Per exchange name, contracts keyed by the exchange name, an underscore and
        /// UniqueSymbolPerExchange; the bhavcopy loader finds NSEFO contracts through it.
        /// </summary>
        public Dictionary<string, Dictionary<string, StContract>> ExchangeWiseContractDictionary;
        /// <summary>
        /// Per exchange name, contracts keyed by series, symbol and expiry, with the formatted
        /// strike and option type appended for anything that is not a future; NSEFO spreads use
        /// series, symbol and the two-leg expiry.
        /// </summary>
        public Dictionary<string, Dictionary<string, StContract>> UniqueKeyWiseContractDictionary;
        /// <summary>
        /// Segment kinds per exchange name: NSEFO and NSECUR list "NORMAL" and "SPREAD", the other
        /// exchanges only "NORMAL".
        /// </summary>
        public Dictionary<string, List<string>> ExchangeWiseNormalOrSpreadDictionary;
        /// <summary>
        /// Key is exchange plus "_NORMAL" or "_SPREAD"; value is the distinct series, or CFX codes
        /// for Moscow, in first-read order.
        /// </summary>
        public Dictionary<string, List<string>> ExchangeWiseUniqueInstrumentList;
        /// <summary>
        /// Expiry strings per exchange, kind, symbol and series; SortExpiryByDate orders each list
        /// by date once all files are read.
        /// </summary>
        public Dictionary<string, List<string>> ExpiryBasedOnContractDictionary;
        /// <summary>
        /// Key is exchange, kind and series; value is the distinct symbols of that series.
        /// </summary>
        public Dictionary<string, List<string>> InstrumentWiseListOfSymbols;
        /// <summary>
        /// Contracts per exchange. NSECASH, BSECASH, NSEFO and NSECUR are keyed by
        /// ReturnHashcodeGivenExngToken of exchange and token; BSEFO, BSECUR and Moscow by the raw
        /// token.
        /// </summary>
        public Dictionary<EXCHANGE, Dictionary<int, StContract>> GeneralContracts;
        /// <summary>
        /// Contracts keyed by 64-bit values: NSEFO spreads by ReturnSpreadHashCode of both leg
        /// tokens, Moscow contracts by ReturnHashcodeGivenExng64BitToken. NSECASH has no table
        /// here, and this file adds nothing to the BSE or NSECUR tables.
        /// </summary>
        public Dictionary<EXCHANGE, Dictionary<long, StContract>> SpreadContracts;
        /// <summary>
        /// Distinct option types per exchange, kind and series, filled only for series that pass
        /// each exchange's option test.
        /// </summary>
        public Dictionary<string, List<string>> OptionTypeBasedOnInstrument;
        /// <summary>
        /// Formatted strike strings per exchange, kind, symbol, series and expiry; SortStrikeValues
        /// orders each list numerically.
        /// </summary>
        public Dictionary<string, List<string>> StrikeBasedOnContractDictionary;

        /// <summary>
        /// Builds the designer controls, then sets the tab style and hooks the document manager
        /// events; contracts, receiver and connection wait for main_Load.
        /// </summary>
        public Main()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates m_DockManager.
            m_DocMan = m_DockManager.DocumentManager;
            // setup 
            m_DockManager.DocumentStyle.TabAlign = TabAlign.Top;

            // hide the buttons that control window state
            m_DockManager.DocumentStyle.StripButtons = DocumentStripButtons.Close | DocumentStripButtons.Dropdown;

            // configure tabbed document display
            m_DockManager.DocumentStyle.DocumentViewStyle = DocumentViewStyle.TabGroup;
            m_DockManager.DocumentManager.ShowCloseOnEachTab = true;

            // hook up to the document manager events 
            m_DocMan.ActiveDocumentChanged += M_DocMan_OnActiveDocumentChanged;
            m_DocMan.DocumentActivated += M_DocMan_OnDocumentActivated;
            m_DocMan.DocumentClosing += M_DocMan_OnDocumentClosing;
            m_DocMan.DocumentInserted += M_DocMan_OnDocumentInserted;
        }

        /// <summary>
        /// Handler for the broadcast receiver's IndexUpdate event, subscribed in main_Load after
        /// login; logs the index name and value and records the name in IndexList the first time it
        /// appears.
        /// </summary>
        private void IndexBroadCastRecieve(StBcastIndex cyfvindex)
        {
            _logsDisplay.AppendsInLogs("[" + cyfvindex.CyIndexName + "] " + cyfvindex.CyIndexValue);
            if (!IndexList.Contains(cyfvindex.CyIndexName)) IndexList.Add(cyfvindex.CyIndexName);
        }

        /// <summary>
        /// Read-only access to the NSE base time used when contract second counts are turned into
        /// dates.
        /// </summary>
        public DateTime CygvNseBasetime
        {
            get
            {
                return _cygvNseBasetime;
            }
        }

        #region DocMan

        /// <summary>
        /// Tabs restored from a saved layout have no client until PerformLoadAndUpdateLayout
        /// assigns one; those are ignored here, so the stored name and document belong to a tab
        /// showing a screen.
        /// </summary>
        private void M_DocMan_OnActiveDocumentChanged(object sender, DocumentEventArgs e)
        {
            if (e.Document.Client == null)
                return;

            //store the details of instance
            if (e.Document.Client != null)
            {
                m_ActiveDocumentName = e.Document.Client.Name;
                m_ActiveDocument = e.Document;
            }
        }

        /// <summary>
        /// Records the activated document only on the first activation after a close; any other
        /// activation returns at once, leaving m_ActiveDocument as the other handlers set it.
        /// </summary>
        private void M_DocMan_OnDocumentActivated(object sender, DocumentEventArgs e)
        {
            if (m_Closed)
            {
                m_Closed = false;
            }
            else
            {
                return;
            }

            //store the details of instance
            m_ActiveDocument = e.Document;
        }

        /// <summary>
        /// Only closing tabs that show a screen set the flag read by the activation handler.
        /// </summary>
        private void M_DocMan_OnDocumentClosing(object sender, DocumentCancelEventArgs e)
        {
            if (e.Document.Client == null)
                return;

            m_Closed = true;
        }

        /// <summary>
        /// Does nothing when no document has been recorded; otherwise asks the document manager to
        /// remove the last recorded one.
        /// </summary>
        public void RemoveActiveDocument()
        {
            if (m_ActiveDocument == null)
                return;
            m_DockManager.DocumentManager.RemoveDocument(m_ActiveDocument);
        }

        /// <summary>
        /// A newly inserted tab becomes the recorded document even if it has no client yet.
        /// </summary>
        private void M_DocMan_OnDocumentInserted(object sender, DocumentEventArgs e)
        {
            // store a reference to the active document
            m_ActiveDocument = e.Document;
        }

        #endregion

        /// <summary>
        /// Fires every 2500 ms per the designer; off the UI thread it re-posts itself with
        /// BeginInvoke, and on it rebuilds the title from header text, version, padded client info
        /// and the current time.
        /// </summary>
        private void frmHeaderUpdateTimer_Tick(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => frmHeaderUpdateTimer_Tick(sender, e)));
            }
            else
            {
                Text = Global.HeaderText + " [ Version " + Application.ProductVersion + "] ";
                // ToUpper turns the month abbreviation in the time stamp into capitals.
                Text = Text + clientInfo.PadRight(100) + " [ " + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss").ToUpper() + " ] ";
            }
        }

        /// <summary>
        /// Start-up sequence. Each step depends on the ones before it: contract tables feed the
        /// receiver and connection, the empty collections feed the screens, the screens must exist
        /// before login and layout restore, and broadcast handlers are attached last.
        /// </summary>
        private void main_Load(object sender, EventArgs e)
        {
            Text = Global.HeaderText + " [ Version " + Application.ProductVersion + "] ";
            // This first title carries only the date and time; the header timer started next
            // replaces it with the fuller form on each tick.
            Text = Text + DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss");
            frmHeaderUpdateTimer.Start();

            // Created first because the broadcast receiver and the screens take the same logger.
            _cygvLogger = new Logger();

            // Builds GeneralContracts and SpreadContracts, which the receiver and backend
            // connection take next; the NSEFO and NSECUR inner tables are swapped for new ones
            // inside this call, so they are final before being handed on.
            InitializeContractStructure();
            // Reads configuration.ini and starts the broadcast receiver before any login.
            InitializeAndStartDataReceiver();

            // The connection takes the finished contract table; its events are subscribed only
            // further down.
            _cgvBackendConnection = new BackendConnection(GeneralContracts);

            // Created before any screen so that the handlers filling them and the screens reading
            // them share one set of instances.
            CygvLogicsets = new Dictionary<long, CydsStrategyLogicset>();
            CygvInstrumentRecords = new Dictionary<EXCHANGE, Dictionary<int, CydsInstrumentRecord>>();
            CygvTradeSets = new Dictionary<int, Dictionary<long, Dictionary<uint, CydsTrade>>>();
            Trades = new Dictionary<long, Dictionary<uint, CydsTrade>>();
            CygvOrderErrorSets = new Dictionary<long, Dictionary<long, StOrderResponse>>();
            _cgvBadla = new Dictionary<long, CydsBadla>();

            // Reads the user settings; a failure there shows a message but load continues.
            InitializeVariousTablesNeededFromDatabase();

            // Clicking these commands creates the report, watch and net position screens and their
            // tabs; they are hidden while the modal login runs and shown afterwards, and
            // PerformLoadAndUpdateLayout reattaches these same instances to restored tabs.
            strategyReportToolStripMenuItem.PerformClick();
            strategyWatchToolStripMenuItem.PerformClick();
            netpositionToolStripMenuitem.PerformClick();
            _strategyWatch.Hide();
            _strategyWiseReport.Hide();
            _NetPosition.Hide();

            // Subscribed before the login dialog opens, so a login success and early messages are
            // handled while it is up.
            _cgvBackendConnection.LoginSuccess += _cgvBackendConnection_LoginSuccess;
            _cgvBackendConnection.MsgUpdate += _cgvBackendConnection_MsgUpdate;
            _cgvBackendConnection.ErrorMessage += _cgvBackendConnection_ErrorMessage;
            _cgvBackendConnection.TradeUpdate += _cgvBackendConnection_TradeUpdate;
            _cgvBackendConnection.OrderError += _cgvBackendConnection_OrderError;

            // Set before the dialog opens because the message and error handlers write to it.
            _logsDisplay = LogsDisplay.GetInstance();
            BackendLogin loginform = new BackendLogin(this, _cgvBackendConnection);
            // Blocks until the login dialog closes; the rest of main_Load runs after that whether
            // or not the login succeeded.
            loginform.ShowDialog();

            _strategyWatch.Show();
            _strategyWiseReport.Show();
            _NetPosition.Show();
            // The tabs left open at the last close come back, now that the screens they reattach exist.
            PerformLoadAndUpdateLayout();
            // The admin menu shows only if a login succeeded for a user of type 'A'.
            adminToolStripMenuItem.Properties.Visible = UserLoggedIn && Usertype == 'A';
            NUIManager.Palette.Scheme = ColorScheme.Office2010_Silver;
            NUIManager.SetPredefinedFrame(PredefinedFrame.Office2010);
            NUIManager.ApplyPalette();

            // The saved index list is comma-separated; empty entries are skipped and each trimmed
            // name is added to IndexSettings.SelectIndexList once. For "A, B,,A" the list gains
            // "A" and "B".
            foreach (var indexName in quarovel.Properties.Settings.Default.IndexList.Split(','))
            {
                if (indexName == "") continue;
                if (!IndexSettings.SelectIndexList.Contains(indexName.Trim()))
                    IndexSettings.SelectIndexList.Add(indexName.Trim());
            }

            // Broadcast handlers are attached only after login and layout restore, so updates
            // before this point do not reach them.
            _broadcastReceiver.IndexUpdate += IndexBroadCastRecieve;
            _broadcastReceiver.BcastDataUpdate += _broadcastReceiver_BcastDataUpdate;

            // Optional windows chosen in the user settings, opened as separate windows outside the
            // tab area.
            if (ShowHideMtmBox)
            {
                frmPortfolioMtm portfolioMtm = frmPortfolioMtm.Instance(this, GeneralContracts);
                portfolioMtm.Show();

            }

            if (ShowHideIndexBox)
            {
                frmIndexDisplay index = frmIndexDisplay.GetInstance(this, _broadcastReceiver, GeneralContracts, _cygvLogger);
                index.Show();
            }
        }

        /// <summary>
        /// Broadcast handler: the price goes only to instruments already in CygvInstrumentRecords,
        /// which trade updates create; broadcasts for any other exchange or token are dropped. The
        /// record is read, given the new last traded price and stored back under the same key.
        /// </summary>
        void _broadcastReceiver_BcastDataUpdate(StBcastData cyfvBcast)
        {
            // Same key formula as the trade path, so a broadcast lands on the record its trades
            // built.
            int clvHashcode = UtilityMain.ReturnHashcodeGivenExngToken((int)cyfvBcast.Exchange, cyfvBcast.Token);
            if (!this.CygvInstrumentRecords.ContainsKey(cyfvBcast.Exchange)) return;
            if (!CygvInstrumentRecords[cyfvBcast.Exchange].ContainsKey(clvHashcode)) return;
            CydsInstrumentRecord clvRecord = CygvInstrumentRecords[cyfvBcast.Exchange][clvHashcode];
            clvRecord.CyLtp = cyfvBcast.LastTradePrice;
            CygvInstrumentRecords[cyfvBcast.Exchange][clvHashcode] = clvRecord;
        }

        /// <summary>
        /// When raised on the connection's thread it clears the per-login collections there and
        /// re-posts itself; the UI-thread pass updates the idle timer, status bar, title, user
        /// fields and menus. A call already on the UI thread does only the second part.
        /// </summary>
        private void _cgvBackendConnection_LoginSuccess(MessageCode cfvMessageCode, CydsUsers cfvUser)
        {
            if (InvokeRequired)
            {
                // Instrument records and the trades already seen are cleared on each successful
                // login, here on the link's thread before it reads the trade updates that follow.
                // Totals are then rebuilt from them.
                CygvInstrumentRecords.Clear();
                CygvTradeSets.Clear();
                Trades.Clear();
                BeginInvoke(new MethodInvoker(() => { _cgvBackendConnection_LoginSuccess(cfvMessageCode, cfvUser); }));
            }
            else
            {
                // The idle check starts only once a user is logged in.
                frmMainUpdateTimetimer.Start();
                UserLoggedIn = true;
                nConnectionStatusBar.Icon = Properties.Resources.green;
                nConnectionStatusBar.Text = "Online";
                // User fields arrive as char arrays; Trim removes NUL padding and spaces from both
                // ends before they are shown and stored.
                clientInfo = " Name: " + new string(cfvUser.CyUserName).Trim('\0', ' ') + "  ClientID: " + new string(cfvUser.CyUserId).Trim('\0', ' ') + "  BrokerID: " + new string(cfvUser.CyBrokerId).Trim('\0', ' ');
                Text = Global.HeaderText + " [ Version " + Application.ProductVersion + "] ";
                Text = Text + clientInfo.PadRight(100) + " [ " + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss").ToUpper() + " ] ";
                UserId = new string(cfvUser.CyUserId).Trim('\0', ' ');
                BrokerId = new string(cfvUser.CyBrokerId).Trim('\0', ' ');
                CtclId = new string(cfvUser.CyCtclId).Trim('\0', ' ');
                UserName = new string(cfvUser.CyUserName).Trim('\0', ' ');
                Usertype = cfvUser.CyUserType;
                // Visibility follows the user type on each login: 'A' shows the admin menu, 'T'
                // the risk parameters entry, and any other type hides both.
                adminToolStripMenuItem.Properties.Visible = cfvUser.CyUserType == 'A';
                nRiskParamsMenuItem.Properties.Visible = cfvUser.CyUserType == 'T';
            }
        }

        /// <summary>
        /// Runs on whatever thread raises the event. The key reuses the exchange-token hash with
        /// the strategy number in the exchange position; a later error whose exchange ID is already
        /// stored under that key is ignored.
        /// </summary>
        private void _cgvBackendConnection_OrderError(MessageCode cfvtype, StOrderResponse cfvorder)
        {
            long cyKey = UtilityMain.ReturnHashcodeGivenExngToken((int)cfvorder._Strategy, (int)cfvorder._Token);

            if (!CygvOrderErrorSets.ContainsKey(cyKey))
            {
                // The first error for this key starts a new inner table holding just this
                // response.
                Dictionary<long, StOrderResponse> clvSet = new Dictionary<long, StOrderResponse>() { { cfvorder._ExchangeId, cfvorder } };
                CygvOrderErrorSets.Add(cyKey, clvSet);
            }
            else
            {
                Dictionary<long, StOrderResponse> clvSet = CygvOrderErrorSets[cyKey];
                if (!clvSet.ContainsKey(cfvorder._ExchangeId))
                {
                    clvSet.Add(cfvorder._ExchangeId, cfvorder);
                    CygvOrderErrorSets[cyKey] = clvSet;
                }
            }
        }

        /// <summary>
        /// Turns one new trade into a buy or sell delta and adds it to the instrument's running
        /// record. Value is price times quantity times the contract multiplier: price 1500,
        /// quantity 40, multiplier 1 gives 60000. Order types other than 'b' and 's' add a record
        /// with zero quantities and values.
        /// </summary>
        private void _update_strategy_netposition_profit_loss_on_new_trade_update(int clvKey, CydsTrade cfvTrade)
        {
            // Trades whose token is not a key in that exchange's GeneralContracts table leave the
            // totals untouched; the lookup uses the raw trade token.
            if (!GeneralContracts[(EXCHANGE)cfvTrade.CyExchange].ContainsKey((int)cfvTrade.CyToken)) return;

            // The multiplier is 1 for every exchange except NSECUR, where it comes from the
            // contract file.
            int clvMultiplier = GeneralContracts[(EXCHANGE)cfvTrade.CyExchange][(int)cfvTrade.CyToken].Multiplier;

            CydsInstrumentRecord clvRecord = new CydsInstrumentRecord() { CyExchange = (EXCHANGE)cfvTrade.CyExchange, CyToken = cfvTrade.CyToken, CyExchangeId = cfvTrade.CyExchangeId };

            if (cfvTrade.CyOrderType == 'b')
            {
                clvRecord.CyTotalBuyQty = cfvTrade.CyTradeQty;
                // The operands are widened to ulong before multiplying, so the product is computed
                // in 64 bits.
                clvRecord.CyTotalBuyValue = (ulong)cfvTrade.CyTradePrice * cfvTrade.CyTradeQty * (ulong)clvMultiplier;
            }
            else if (cfvTrade.CyOrderType == 's')
            {
                clvRecord.CyTotalSellQty = cfvTrade.CyTradeQty;
                clvRecord.CyTotalSellValue = (ulong)cfvTrade.CyTradePrice * cfvTrade.CyTradeQty * (ulong)clvMultiplier;
            }

            // The first trade on an exchange creates that exchange's inner table.
            if (!CygvInstrumentRecords.ContainsKey((EXCHANGE)cfvTrade.CyExchange)) CygvInstrumentRecords.Add((EXCHANGE)cfvTrade.CyExchange, new Dictionary<int, CydsInstrumentRecord>());

            // New instrument: the delta itself becomes the record. Known instrument: its four
            // totals are increased and the record is stored back.
            if (!CygvInstrumentRecords[(EXCHANGE)cfvTrade.CyExchange].ContainsKey(clvKey))
            {
                Dictionary<int, CydsInstrumentRecord> clvSet = CygvInstrumentRecords[(EXCHANGE)cfvTrade.CyExchange];
                clvSet.Add(clvKey, clvRecord);
                CygvInstrumentRecords[(EXCHANGE)cfvTrade.CyExchange] = clvSet;
            }
            else
            {
                CydsInstrumentRecord clvSet = CygvInstrumentRecords[(EXCHANGE)cfvTrade.CyExchange][clvKey];
                clvSet.CyTotalBuyQty += clvRecord.CyTotalBuyQty;
                clvSet.CyTotalSellQty += clvRecord.CyTotalSellQty;
                clvSet.CyTotalBuyValue += clvRecord.CyTotalBuyValue;
                clvSet.CyTotalSellValue += clvRecord.CyTotalSellValue;
                CygvInstrumentRecords[(EXCHANGE)cfvTrade.CyExchange][clvKey] = clvSet;
            }
        }

        /// <summary>
        /// Records the trade in Trades, then in CygvTradeSets, and updates the totals only when the
        /// trade is new at the instrument, exchange ID and trade ID level. Runs on the raising
        /// thread, not marshalled to the UI.
        /// </summary>
        private void _cgvBackendConnection_TradeUpdate(MessageCode cfvtype, CydsTrade cfvorder)
        {
            // Trades is keyed by exchange ID and trade ID only; a repeat of that pair leaves it
            // unchanged.
            if (!Trades.ContainsKey(cfvorder.CyExchangeId))
                Trades.Add(cfvorder.CyExchangeId, new Dictionary<uint, CydsTrade>() { { cfvorder.CyTradeId, cfvorder } });
            else
            {
                Dictionary<uint, CydsTrade> clvTrades = Trades[cfvorder.CyExchangeId];
                if (!clvTrades.ContainsKey(cfvorder.CyTradeId))
                    clvTrades.Add(cfvorder.CyTradeId, cfvorder);
            }

            // Same key as the instrument records and the broadcast handler.
            int clvKey = UtilityMain.ReturnHashcodeGivenExngToken((int)cfvorder.CyExchange, (int)cfvorder.CyToken);

            // Three cases add the trade and update totals: an unseen instrument, an unseen
            // exchange ID for a known instrument, or an unseen trade ID under a known exchange ID;
            // a full repeat does nothing.
            if (!CygvTradeSets.ContainsKey(clvKey))
            {
                Dictionary<long, Dictionary<uint, CydsTrade>> clvSet = new Dictionary<long, Dictionary<uint, CydsTrade>>() { { cfvorder.CyExchangeId, new Dictionary<uint, CydsTrade>() { { cfvorder.CyTradeId, cfvorder } } } };
                CygvTradeSets.Add(clvKey, clvSet);
                _update_strategy_netposition_profit_loss_on_new_trade_update(clvKey, cfvorder);
            }
            else
            {
                Dictionary<long, Dictionary<uint, CydsTrade>> clvSet = CygvTradeSets[clvKey];
                if (!clvSet.ContainsKey(cfvorder.CyExchangeId))
                {
                    clvSet.Add(cfvorder.CyExchangeId, new Dictionary<uint, CydsTrade>() { { cfvorder.CyTradeId, cfvorder } });
                    CygvTradeSets[clvKey] = clvSet;
                    _update_strategy_netposition_profit_loss_on_new_trade_update(clvKey, cfvorder);
                }
                else
                {
                    Dictionary<uint, CydsTrade> clvTrades = clvSet[cfvorder.CyExchangeId];
                    if (!clvTrades.ContainsKey(cfvorder.CyTradeId))
                    {
                        clvTrades.Add(cfvorder.CyTradeId, cfvorder);
                        clvSet[cfvorder.CyExchangeId] = clvTrades;
                        _update_strategy_netposition_profit_loss_on_new_trade_update(clvKey, cfvorder);
                    }
                }
            }
        }

        /// <summary>
        /// Handles status text from the connection; after the filtering below, the UI pass shows it
        /// in the session log, the message list and, for connection changes, the status bar.
        /// </summary>
        private void _cgvBackendConnection_MsgUpdate(MessageCode cfvType, string cfvMessage)
        {
            // Every message is written to the file log once, before filtering, so debug packet logs
            // reach the file but never the screen. One posted to the UI thread below is written
            // there.
            if (!InvokeRequired || cfvType == MessageCode.DebugPacketLog || cfvType == MessageCode.None)
                _cygvLogger.Write("[" + cfvType + "] " + cfvMessage, Logger.LogFlag.ERROR);

            // Debug packet logs and None messages stop here, before any UI work.
            if (cfvType == MessageCode.DebugPacketLog || cfvType == MessageCode.None) return;

            if (InvokeRequired)
            {
                // Not once the window is gone: the link reports its end as the program closes.
                if (IsHandleCreated) BeginInvoke(new MethodInvoker(() => _cgvBackendConnection_MsgUpdate(cfvType, cfvMessage)));
            }
            else
            {
                // Every message reaching the UI pass goes to the session log screen.
                _logsDisplay.AppendsInLogs("[" + cfvType + "] " + cfvMessage);

                // Logic set, order, badla and trade notifications stay out of the message list;
                // all other kinds are inserted at the top so the newest is first.
                if (cfvType != MessageCode.LogicsetUpdated && cfvType != MessageCode.OrderNotification && cfvType != MessageCode.BadlaNotification && cfvType != MessageCode.TradeNotification)
                {
                    string message = DateTime.Now + ":[" + cfvType + "] " + cfvMessage;
                    msgListView.Items.Insert(0, message);
                }
                // A login failure alerts the user with a message box and marks the session
                // offline.
                if (cfvType == MessageCode.LoginFailure)
                {
                    MessageBox.Show(cfvMessage, Global.Appname);
                    UserLoggedIn = false;
                    nConnectionStatusBar.Icon = Properties.Resources.disconnected;
                    nConnectionStatusBar.Text = "Offline";

                    adminToolStripMenuItem.Properties.Visible = false;
                }

                // Disconnects and packet errors mark the session offline without a message box.
                if (cfvType == MessageCode.UserDisconnected || cfvType == MessageCode.PacketError)
                {
                    UserLoggedIn = false;
                    nConnectionStatusBar.Icon = Properties.Resources.disconnected;
                    nConnectionStatusBar.Text = "Offline";

                    adminToolStripMenuItem.Properties.Visible = false;
                }
            }
        }

        /// <summary>
        /// Maps the error code to text through the connection, then writes it to the file log, the
        /// session log and the top of the message list; a message box is added only when the error
        /// did not come as a backend notification.
        /// </summary>
        private void _cgvBackendConnection_ErrorMessage(ErrCode cfvType, bool cfvBackendNotification)
        {
            if (InvokeRequired) BeginInvoke(new MethodInvoker(() => _cgvBackendConnection_ErrorMessage(cfvType, cfvBackendNotification)));
            else
            {
                string msg = _cgvBackendConnection.GetErrorMessageFromErrorCode(cfvType);
                _cygvLogger.Write(msg, Logger.LogFlag.ERROR);
                _logsDisplay.AppendsInLogs(msg);
                string message = DateTime.Now + " : " + msg;
                msgListView.Items.Insert(0, message);
                if (!cfvBackendNotification)
                    MessageBox.Show(msg, Global.Appname);
            }
        }

        /// <summary>
        /// Modal about box owned by this form.
        /// </summary>
        private void aboutUsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Aboutus aboutbox = new Aboutus(this);
            aboutbox.ShowDialog();
        }

        #region Predefined tables used for performance

        private void InitializeVariousTablesNeededFromDatabase()
        {
            if (AppSettings == null)
                return;
            // Unlike the contract files, this path is built from Application.StartupPath.
            Global.XmlRead(ref AppSettings, Application.StartupPath + "\\Res\\usersettings.xml");
            try
            {
                // "MMMyy" upper-cased gives a three-letter month and two-digit year in capitals.
                CurrentMonth = AppSettings.StrategySettings.CurrentMonth.ToString("MMMyy").ToUpper();
                NearMonth = AppSettings.StrategySettings.NearMonth.ToString("MMMyy").ToUpper();
                FarMonth = AppSettings.StrategySettings.FarMonth.ToString("MMMyy").ToUpper();
                ShowHideMtmBox = AppSettings.StrategySettings.ShowHideMtmWindow;
                ShowHideIndexBox = AppSettings.StrategySettings.ShowHideIndexBox;
                Cost = AppSettings.StrategySettings.Cost;
            }
            catch
            {
                MessageBox.Show("You need to update user settings in Strategy->Strategy Settings", Global.Appname);
            }
        }

        /// <summary>
        /// Sorts each expiry list ascending. Spread lists hold two-leg strings of the form
        /// ddMMMyy-ddMMMyy, so only the first seven characters, the near leg, are parsed; other
        /// lists parse the whole string with Convert.ToDateTime under the current culture. A value
        /// that does not parse throws out of the sort and out of contract loading.
        /// </summary>
        private void SortExpiryByDate()
        {
            foreach (KeyValuePair<string, List<string>> kvp in ExpiryBasedOnContractDictionary)
            {
                if (kvp.Key.Contains("SPREAD"))
                {
                    kvp.Value.Sort((a, b) => Convert.ToDateTime(a.Substring(0, 7)).CompareTo(Convert.ToDateTime(b.Substring(0, 7))));
                }
                else
                {
                    kvp.Value.Sort((a, b) => Convert.ToDateTime(a).CompareTo(Convert.ToDateTime(b)));
                }
            }
        }

        /// <summary>
        /// Sorts strike strings by numeric value rather than as text, so "95.00" comes before
        /// "100.00", where ordinal text order would put "100.00" first. A string that is not a
        /// number throws FormatException.
        /// </summary>
        private void SortStrikeValues()
        {
            foreach (KeyValuePair<string, List<string>> kvp in StrikeBasedOnContractDictionary)
            {
                kvp.Value.Sort((a, b) => Convert.ToDouble(a).CompareTo(Convert.ToDouble(b)));
            }
        }

        /// <summary>
        /// Builds every contract table from the files under Res, resolved against the current
        /// directory. Each file's first line is read and discarded as a header. A row that fails to
        /// convert, or a key that is already present, throws and ends contract loading.
        /// </summary>
        private void InitializeContractStructure()
        {
            // Every exchange gets an empty table up front, so later lookups by exchange find one
            // even when its file adds nothing.
            GeneralContracts = new Dictionary<EXCHANGE, Dictionary<int, StContract>>
                                   {
                                       { EXCHANGE.BSEFO, new Dictionary<int, StContract>() },
	                                   { EXCHANGE.BSECUR, new Dictionary<int, StContract>() },
	                                   { EXCHANGE.BSECASH, new Dictionary<int, StContract>() },
	                                   { EXCHANGE.NSECASH, new Dictionary<int, StContract>() },
	                                   { EXCHANGE.NSEFO, new Dictionary<int, StContract>() },
	                                   { EXCHANGE.NSECUR, new Dictionary<int, StContract>() },
	                                   { EXCHANGE.Moscow, new Dictionary<int, StContract>() }
                                   };

            // Six exchanges get spread tables; NSECASH has none.
            SpreadContracts = new Dictionary<EXCHANGE, Dictionary<long, StContract>>
                                 {
                                     { EXCHANGE.BSECASH, new Dictionary<long, StContract>() },
	                                 { EXCHANGE.BSEFO, new Dictionary<long, StContract>() },
	                                 { EXCHANGE.BSECUR, new Dictionary<long, StContract>() },
	                                 { EXCHANGE.NSEFO, new Dictionary<long, StContract>() },
	                                 { EXCHANGE.NSECUR, new Dictionary<long, StContract>() },
	                                 { EXCHANGE.Moscow, new Dictionary<long, StContract>() },
                                 };

            InstrumentWiseListOfSymbols = new Dictionary<string, List<string>>();
            ExchangeWiseContractDictionary = new Dictionary<string, Dictionary<string, StContract>>();
            UniqueKeyWiseContractDictionary = new Dictionary<string, Dictionary<string, StContract>>();
            ExchangeWiseUniqueInstrumentList = new Dictionary<string, List<string>>();
            ExpiryBasedOnContractDictionary = new Dictionary<string, List<string>>();
            StrikeBasedOnContractDictionary = new Dictionary<string, List<string>>();
            ExchangeSymbolWiseDictionaryOfTrdSymbols = new Dictionary<string, List<string>>();
            ExchangeWiseNormalOrSpreadDictionary = new Dictionary<string, List<string>>();
            OptionTypeBasedOnInstrument = new Dictionary<string, List<string>>();

            #region Equity - NSE

            // Each exchange name gets its contract and unique-key tables before its file is read,
            // so the per-row adds can index them directly.
            ExchangeWiseContractDictionary.Add(EXCHANGE.NSECASH.ToString(), new Dictionary<string, StContract>());
            UniqueKeyWiseContractDictionary.Add(EXCHANGE.NSECASH.ToString(), new Dictionary<string, StContract>());
            ExchangeWiseNormalOrSpreadDictionary.Add(EXCHANGE.NSECASH.ToString(), new List<string>() { "NORMAL" });

            // Pipe-delimited NSE cash security list.
            StreamReader srNseCash = new StreamReader("Res\\security.txt");
            // Declared once and refilled on every row; fields this loop never sets, such as Expiry
            // and LotSize, keep their initial values.
            StContract clvNseCashContract = new StContract();
            // Reads the header line; the loop's own ReadLine then starts at the first data row.
            string data = srNseCash.ReadLine();
            DateTime expDt;
            while ((data = srNseCash.ReadLine()) != null)
            {
                #region Updating All Contracts
                string[] clvContractetails = data.Split('|');
                clvNseCashContract.Exchange = EXCHANGE.NSECASH;
                clvNseCashContract.ExchangeString = EXCHANGE.NSECASH.ToString();
                clvNseCashContract.CurDivisorFormat = "0.00##";
                // Field positions: 0 token, 1 symbol, 2 series, 21 company name, 26, 34 and 35
                // second counts from the NSE base, 42 news text.
                clvNseCashContract.Token = Convert.ToInt32(clvContractetails[0]);
                clvNseCashContract.Symbol = clvContractetails[1];
                clvNseCashContract.Series = clvContractetails[2];
                clvNseCashContract.CompanyName = clvContractetails[21];
                clvNseCashContract.DivDate = _cygvNseBasetime.AddSeconds(Convert.ToInt32(clvContractetails[26]));
                clvNseCashContract.BCstartDate = _cygvNseBasetime.AddSeconds(Convert.ToInt32(clvContractetails[34]));
                clvNseCashContract.BCendDate = _cygvNseBasetime.AddSeconds(Convert.ToInt32(clvContractetails[35]));
                clvNseCashContract.DivNews = clvContractetails[42];
                clvNseCashContract.OptionTp = "";
                clvNseCashContract.Strike = -1;
                // Divisor 100 goes with the format "0.00##": a raw value of 12345 divided by it
                // and formatted gives 123.45.
                clvNseCashContract.Divisor = 100;
                clvNseCashContract.Multiplier = 1;
                clvNseCashContract.Precision = 2;
                clvNseCashContract.CFXCode = "";

                // Symbol and series joined by an underscore, e.g. "SYM_S1"; it keys the contract
                // and the traded-symbol list.
                clvNseCashContract.UniqueSymbolPerExchange = clvNseCashContract.Symbol + "_" + clvNseCashContract.Series;

                // Exchange and token hashed into one int, the same function the trade and
                // broadcast handlers use for instrument keys.
                int clvKey = UtilityMain.ReturnHashcodeGivenExngToken((int)EXCHANGE.NSECASH, clvNseCashContract.Token);

                // A token already present makes Add throw ArgumentException and stops contract
                // loading.
                GeneralContracts[EXCHANGE.NSECASH].Add(clvKey, clvNseCashContract);
                ExchangeWiseContractDictionary[EXCHANGE.NSECASH.ToString()].Add(EXCHANGE.NSECASH + "_" + clvNseCashContract.UniqueSymbolPerExchange, clvNseCashContract);

                // Distinct series for the exchange's NORMAL segment, kept in first-seen order.
                if (!ExchangeWiseUniqueInstrumentList.ContainsKey(EXCHANGE.NSECASH + "_NORMAL")) ExchangeWiseUniqueInstrumentList.Add(EXCHANGE.NSECASH + "_NORMAL", new List<string>());

                List<string> series = ExchangeWiseUniqueInstrumentList[EXCHANGE.NSECASH + "_NORMAL"];
                if (!series.Contains(clvNseCashContract.Series)) series.Add(clvNseCashContract.Series);


                // Symbols listed under exchange, NORMAL and series.
                string indx = clvNseCashContract.ExchangeString + "_NORMAL_" + clvNseCashContract.Series;
                if (!InstrumentWiseListOfSymbols.ContainsKey(indx))
                    InstrumentWiseListOfSymbols.Add(indx, new List<string>());
                List<string> lsym = InstrumentWiseListOfSymbols[indx];
                if (!lsym.Contains(clvNseCashContract.Symbol))
                    lsym.Add(clvNseCashContract.Symbol);

                // Traded-symbol list keyed by exchange, NORMAL, symbol and series.
                string key = clvNseCashContract.ExchangeString + "_NORMAL_" + clvNseCashContract.Symbol + "_" + clvNseCashContract.Series;

                if (!ExchangeSymbolWiseDictionaryOfTrdSymbols.ContainsKey(key)) ExchangeSymbolWiseDictionaryOfTrdSymbols.Add(key, new List<string>());
                List<string> value = ExchangeSymbolWiseDictionaryOfTrdSymbols[key];
                if (!value.Contains(clvNseCashContract.UniqueSymbolPerExchange)) value.Add(clvNseCashContract.UniqueSymbolPerExchange);

                #endregion
            }
            srNseCash.Close();

            #endregion
            #region Entitlement - BSE

            // BSE cash block, same shape as NSE cash but without dates, reading SCRIPS.txt.
            ExchangeWiseContractDictionary.Add(EXCHANGE.BSECASH.ToString(), new Dictionary<string, StContract>());
            UniqueKeyWiseContractDictionary.Add(EXCHANGE.BSECASH.ToString(), new Dictionary<string, StContract>());
            ExchangeWiseNormalOrSpreadDictionary.Add(EXCHANGE.BSECASH.ToString(), new List<string>() { "NORMAL" });

            StreamReader srEnt = new StreamReader("Res\\SCRIPS.txt");
            StContract clvEntContract = new StContract();
            data = srEnt.ReadLine();
            while ((data = srEnt.ReadLine()) != null)
            {
                #region Updating All Contracts
                string[] clvContractetails = data.Split('|');
                clvEntContract.Exchange = EXCHANGE.BSECASH;
                clvEntContract.ExchangeString = EXCHANGE.BSECASH.ToString();
                clvEntContract.CurDivisorFormat = "0.00##";
                // Field positions: 0 token, 2 symbol, 5 series, 21 company name.
                clvEntContract.Token = Convert.ToInt32(clvContractetails[0]);
                clvEntContract.Symbol = clvContractetails[2];
                clvEntContract.Series = clvContractetails[5];
                clvEntContract.CompanyName = clvContractetails[21];
                clvEntContract.OptionTp = "";
                clvEntContract.Strike = -1;
                clvEntContract.Divisor = 100;
                clvEntContract.Multiplier = 1;
                clvEntContract.Precision = 2;
                clvEntContract.CFXCode = "";

                clvEntContract.UniqueSymbolPerExchange = clvEntContract.Symbol + "_" + clvEntContract.Series;

                // Keyed the same way as NSE cash; a repeated token throws from Add.
                int clvKey = UtilityMain.ReturnHashcodeGivenExngToken((int)EXCHANGE.BSECASH, clvEntContract.Token);

                GeneralContracts[EXCHANGE.BSECASH].Add(clvKey, clvEntContract);
                ExchangeWiseContractDictionary[EXCHANGE.BSECASH.ToString()].Add(EXCHANGE.BSECASH + "_" + clvEntContract.UniqueSymbolPerExchange, clvEntContract);

                if (!ExchangeWiseUniqueInstrumentList.ContainsKey(EXCHANGE.BSECASH + "_NORMAL")) ExchangeWiseUniqueInstrumentList.Add(EXCHANGE.BSECASH + "_NORMAL", new List<string>());

                List<string> series = ExchangeWiseUniqueInstrumentList[EXCHANGE.BSECASH + "_NORMAL"];
                if (!series.Contains(clvEntContract.Series)) series.Add(clvEntContract.Series);


                string indx = clvEntContract.ExchangeString + "_NORMAL_" + clvEntContract.Series;
                if (!InstrumentWiseListOfSymbols.ContainsKey(indx))
                    InstrumentWiseListOfSymbols.Add(indx, new List<string>());
                List<string> lsym = InstrumentWiseListOfSymbols[indx];
                if (!lsym.Contains(clvEntContract.Symbol))
                    lsym.Add(clvEntContract.Symbol);

                string key = clvEntContract.ExchangeString + "_NORMAL_" + clvEntContract.Symbol + "_" + clvEntContract.Series;

                if (!ExchangeSymbolWiseDictionaryOfTrdSymbols.ContainsKey(key)) ExchangeSymbolWiseDictionaryOfTrdSymbols.Add(key, new List<string>());
                List<string> value = ExchangeSymbolWiseDictionaryOfTrdSymbols[key];
                if (!value.Contains(clvEntContract.UniqueSymbolPerExchange)) value.Add(clvEntContract.UniqueSymbolPerExchange);

                #endregion
            }
            srEnt.Close();

            #endregion
            #region Moscow

            // Moscow block. Its contracts go into both SpreadContracts and GeneralContracts, under
            // different keys.
            ExchangeWiseContractDictionary.Add(EXCHANGE.Moscow.ToString(), new Dictionary<string, StContract>());
            UniqueKeyWiseContractDictionary.Add(EXCHANGE.Moscow.ToString(), new Dictionary<string, StContract>());
            ExchangeWiseNormalOrSpreadDictionary.Add(EXCHANGE.Moscow.ToString(), new List<string>() { "NORMAL" });

            StreamReader srMoscow = new StreamReader("Res\\moscow_fut.txt");
            StContract clvMoscowContract = new StContract();
            data = srMoscow.ReadLine();
            while ((data = srMoscow.ReadLine()) != null)
            {
                #region Updating All Contracts
                string[] clvContractetails = data.Split('|');
                // Fields 0 to 6 are read below, so shorter rows are skipped instead of throwing.
                if (clvContractetails.Length < 7)
                {
                    continue;
                }

                clvMoscowContract.Exchange = EXCHANGE.Moscow;
                clvMoscowContract.ExchangeString = EXCHANGE.Moscow.ToString();
                clvMoscowContract.CurDivisorFormat = "0.00000##";
                // Field positions: 2 token, 0 symbol, 6 CFX code (also used as the series), 3
                // company name.
                clvMoscowContract.Token = Convert.ToInt32(clvContractetails[2]);
                clvMoscowContract.Symbol = clvContractetails[0];
                clvMoscowContract.CFXCode = clvContractetails[6];
                clvMoscowContract.Series = clvContractetails[6];
                clvMoscowContract.CompanyName = clvContractetails[3];
                // The expiry is taken from the fourth-from-last field as yyyyMMdd with the
                // invariant culture, so rows may carry a variable number of middle fields. Rows
                // with fewer than 7 fields are skipped above.
                clvMoscowContract.BCendDate = DateTime.ParseExact(clvContractetails[clvContractetails.Length - 4], "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                // Expiry text here is yyyy-MM-dd, unlike the ddMMMyy form of the NSE blocks.
                clvMoscowContract.ExpiryDt = clvMoscowContract.BCendDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                clvMoscowContract.DivNews = "";
                clvMoscowContract.OptionTp = "";
                clvMoscowContract.Strike = -1;
                // Divisor 100000, precision 5 and "0.00000##" go together: a raw value of 123456
                // divided by it gives 1.23456.
                clvMoscowContract.Divisor = 100000;
                clvMoscowContract.Multiplier = 1;
                clvMoscowContract.Precision = 5;
                // Symbol and CFX code joined by an underscore, e.g. "SYM_C1".
                clvMoscowContract.UniqueSymbolPerExchange = clvMoscowContract.Symbol + "_" + clvMoscowContract.CFXCode;

                // A 64-bit hash of exchange and token keys the spread table.
                long clvSpreadKey = UtilityMain.ReturnHashcodeGivenExng64BitToken((int)EXCHANGE.Moscow, clvMoscowContract.Token);

                SpreadContracts[EXCHANGE.Moscow].Add(clvSpreadKey, clvMoscowContract);
                ExchangeWiseContractDictionary[EXCHANGE.Moscow.ToString()].Add(EXCHANGE.Moscow + "_" + clvMoscowContract.UniqueSymbolPerExchange, clvMoscowContract);

                if (!ExchangeWiseUniqueInstrumentList.ContainsKey(EXCHANGE.Moscow + "_NORMAL")) ExchangeWiseUniqueInstrumentList.Add(EXCHANGE.Moscow + "_NORMAL", new List<string>());

                List<string> series = ExchangeWiseUniqueInstrumentList[EXCHANGE.Moscow + "_NORMAL"];
                // For Moscow the instrument list holds CFX codes instead of series.
                if (!series.Contains(clvMoscowContract.CFXCode)) series.Add(clvMoscowContract.CFXCode);


                string indx = clvMoscowContract.ExchangeString + "_NORMAL_" + clvMoscowContract.CFXCode;
                if (!InstrumentWiseListOfSymbols.ContainsKey(indx))
                    InstrumentWiseListOfSymbols.Add(indx, new List<string>());
                List<string> lsym = InstrumentWiseListOfSymbols[indx];
                if (!lsym.Contains(clvMoscowContract.Symbol))
                    lsym.Add(clvMoscowContract.Symbol);

                string key = clvMoscowContract.ExchangeString + "_NORMAL_" + clvMoscowContract.Symbol + "_" + clvMoscowContract.CFXCode;

                if (!ExchangeSymbolWiseDictionaryOfTrdSymbols.ContainsKey(key)) ExchangeSymbolWiseDictionaryOfTrdSymbols.Add(key, new List<string>());
                List<string> value = ExchangeSymbolWiseDictionaryOfTrdSymbols[key];
                if (!value.Contains(clvMoscowContract.UniqueSymbolPerExchange)) value.Add(clvMoscowContract.UniqueSymbolPerExchange);

                // Keyed by the raw token, not a hash; a repeated token throws from Add after the
                // row has already gone into the other tables.
                GeneralContracts[EXCHANGE.Moscow].Add(clvMoscowContract.Token, clvMoscowContract);
                #endregion
            }
            srMoscow.Close();

            #endregion
            #region NseFNO

            // NSE F&O block: contract.txt for single contracts, then spd_contract.txt for spreads.
            ExchangeWiseContractDictionary.Add(EXCHANGE.NSEFO.ToString(), new Dictionary<string, StContract>());
            UniqueKeyWiseContractDictionary.Add(EXCHANGE.NSEFO.ToString(), new Dictionary<string, StContract>());
            ExchangeWiseNormalOrSpreadDictionary.Add(EXCHANGE.NSEFO.ToString(), new List<string>() { "NORMAL", "SPREAD" });

            StreamReader sr = new StreamReader("Res\\contract.txt");
            StContract clvContract = new StContract();
            data = sr.ReadLine();
            while ((data = sr.ReadLine()) != null)
            {
                #region Updating All Contracts
                string[] contratcsUpdate = data.Split('|');
                // Rows with an empty symbol field are skipped.
                if (contratcsUpdate[3] == null || contratcsUpdate[3] == "") continue;
                clvContract.Exchange = EXCHANGE.NSEFO;
                clvContract.ExchangeString = EXCHANGE.NSEFO.ToString();
                clvContract.CurDivisorFormat = "0.00##";
                // Field positions: 0 token, 1 underlying token, 2 series, 3 symbol, 6 expiry in
                // seconds from the NSE base, 7 strike, 8 option type, 11 reserved ID, 30 lot size,
                // 53 unique symbol.
                clvContract.Token = Convert.ToInt32(contratcsUpdate[0]);
                clvContract.UlToken = Convert.ToInt32(contratcsUpdate[1]);
                clvContract.Series = contratcsUpdate[2];
                clvContract.Symbol = contratcsUpdate[3];
                clvContract.Expiry = Convert.ToInt32(contratcsUpdate[6]);
                expDt = _cygvNseBasetime.AddSeconds(clvContract.Expiry);
                // ddMMMyy upper-cased gives day, capital month abbreviation and two-digit year.
                clvContract.ExpiryDt = expDt.ToString("ddMMMyy").ToUpper();

                // Contracts expiring more than 90 days from now are left out of every table; those
                // already expired give a negative span and are kept. An expiry 120 days away is
                // skipped, one 30 days away is loaded.
                if (expDt.Subtract(DateTime.Now).TotalDays > 90)
                {
                    continue;
                }

                // The strike stays in raw units; lists and keys show it divided by Divisor, so
                // 1850000 becomes "18500.00".
                clvContract.Strike = Convert.ToInt32(contratcsUpdate[7]);
                clvContract.Divisor = 100;
                clvContract.OptionTp = contratcsUpdate[8];
                clvContract.ReservedId = contratcsUpdate[11];
                clvContract.LotSize = Convert.ToInt32(contratcsUpdate[30]);

                clvContract.Multiplier = 1;
                clvContract.Precision = 2;
                clvContract.CFXCode = "";
                clvContract.UniqueSymbolPerExchange = contratcsUpdate[53];
                int clvKey = UtilityMain.ReturnHashcodeGivenExngToken((int)EXCHANGE.NSEFO, clvContract.Token);

                GeneralContracts[EXCHANGE.NSEFO].Add(clvKey, clvContract);
                ExchangeWiseContractDictionary[EXCHANGE.NSEFO.ToString()].Add(EXCHANGE.NSEFO + "_" + clvContract.UniqueSymbolPerExchange, clvContract);

                // Futures are keyed without strike and option type, e.g.
                // "NSEFO_<series>_<symbol>_<expiry>"; options add the formatted strike and option
                // type. Two contracts with the same key throw from Add.
                if (clvContract.Series.Contains("FUT"))
                {
                    UniqueKeyWiseContractDictionary[EXCHANGE.NSEFO.ToString()].Add(EXCHANGE.NSEFO + "_" + clvContract.Series + "_" + clvContract.Symbol + "_" + clvContract.ExpiryDt, clvContract);
                }
                else
                {
                    UniqueKeyWiseContractDictionary[EXCHANGE.NSEFO.ToString()].Add(EXCHANGE.NSEFO + "_" + clvContract.Series + "_" + clvContract.Symbol + "_" + clvContract.ExpiryDt + "_" + ((double)clvContract.Strike / clvContract.Divisor).ToString(clvContract.CurDivisorFormat) + "_" + clvContract.OptionTp, clvContract);
                }

                if (!ExchangeWiseUniqueInstrumentList.ContainsKey(EXCHANGE.NSEFO + "_NORMAL")) ExchangeWiseUniqueInstrumentList.Add(EXCHANGE.NSEFO + "_NORMAL", new List<string>());

                List<string> series = ExchangeWiseUniqueInstrumentList[EXCHANGE.NSEFO + "_NORMAL"];
                if (!series.Contains(clvContract.Series)) series.Add(clvContract.Series);


                string instrument = clvContract.ExchangeString + "_NORMAL_" + clvContract.Series;
                if (!InstrumentWiseListOfSymbols.ContainsKey(instrument))
                    InstrumentWiseListOfSymbols.Add(instrument, new List<string>());
                List<string> lsym = InstrumentWiseListOfSymbols[instrument];
                if (!lsym.Contains(clvContract.Symbol))
                    lsym.Add(clvContract.Symbol);

                string key = clvContract.ExchangeString + "_NORMAL_" + clvContract.Symbol + "_" + clvContract.Series;
                if (!ExchangeSymbolWiseDictionaryOfTrdSymbols.ContainsKey(key)) ExchangeSymbolWiseDictionaryOfTrdSymbols.Add(key, new List<string>());
                List<string> value = ExchangeSymbolWiseDictionaryOfTrdSymbols[key];
                if (!value.Contains(clvContract.UniqueSymbolPerExchange)) value.Add(clvContract.UniqueSymbolPerExchange);

                // Expiry list keyed like the traded-symbol list, so one symbol and series lists
                // all its loaded expiries.
                if (!ExpiryBasedOnContractDictionary.ContainsKey(key)) ExpiryBasedOnContractDictionary.Add(key, new List<string>());
                List<string> vlaueOfExpDay = ExpiryBasedOnContractDictionary[key];
                if (!vlaueOfExpDay.Contains(clvContract.ExpiryDt)) vlaueOfExpDay.Add(clvContract.ExpiryDt);

                // Strike list per expiry; futures add their own formatted strike too.
                string strikekey = clvContract.ExchangeString + "_NORMAL_" + clvContract.Symbol + "_" + clvContract.Series + "_" + clvContract.ExpiryDt;
                if (!StrikeBasedOnContractDictionary.ContainsKey(strikekey)) StrikeBasedOnContractDictionary.Add(strikekey, new List<string>());
                List<string> vlaueOfStrike = StrikeBasedOnContractDictionary[strikekey];
                if (!vlaueOfStrike.Contains(((double)clvContract.Strike / clvContract.Divisor).ToString(clvContract.CurDivisorFormat)))
                    vlaueOfStrike.Add(((double)clvContract.Strike / clvContract.Divisor).ToString(clvContract.CurDivisorFormat));

                // Option types are collected only for series containing "OPT".
                if (clvContract.Series.Contains("OPT"))
                {
                    string optiontypekey = clvContract.ExchangeString + "_NORMAL_" + clvContract.Series;
                    if (!OptionTypeBasedOnInstrument.ContainsKey(optiontypekey)) OptionTypeBasedOnInstrument.Add(optiontypekey, new List<string>());
                    List<string> optiontypeconatiner = OptionTypeBasedOnInstrument[optiontypekey];
                    if (!optiontypeconatiner.Contains(clvContract.OptionTp))
                        optiontypeconatiner.Add(clvContract.OptionTp);
                }

                #endregion
            }
            sr.Close();

            // Spread contracts file; each row describes two legs.
            StreamReader srFndspdscript = new StreamReader("Res\\spd_contract.txt");
            StContract clvContractSpread = new StContract();
            data = srFndspdscript.ReadLine();
            while ((data = srFndspdscript.ReadLine()) != null)
            {
                #region Updating All Contracts
                string[] contratcsUpdate = data.Split('|');
                if (contratcsUpdate[3] == null || contratcsUpdate[3] == "") continue;

                clvContractSpread.Exchange = EXCHANGE.NSEFO;
                clvContractSpread.ExchangeString = EXCHANGE.NSEFO.ToString();
                clvContractSpread.CurDivisorFormat = "0.00##";
                // Field positions: 0 first-leg token, 1 second-leg token, 2 series, 3 symbol, 5
                // and 12 the two expiries in seconds from the NSE base, 22 and 25 the two lot
                // sizes.
                clvContractSpread.Token = Convert.ToInt32(contratcsUpdate[0]);
                clvContractSpread.Tokenspd = Convert.ToInt32(contratcsUpdate[1]);
                clvContractSpread.Series = contratcsUpdate[2];
                clvContractSpread.Symbol = contratcsUpdate[3];
                clvContractSpread.Expiry = Convert.ToInt32(contratcsUpdate[5]);
                clvContractSpread.ExpirySpd = Convert.ToInt32(contratcsUpdate[12]);
                expDt = _cygvNseBasetime.AddSeconds(clvContractSpread.Expiry);

                // The two expiries join as ddMMMyy-ddMMMyy, 15 characters; SortExpiryByDate parses
                // only the first seven.
                clvContractSpread.ExpiryDt = expDt.ToString("ddMMMyy-").ToUpper();
                expDt = _cygvNseBasetime.AddSeconds(clvContractSpread.ExpirySpd);
                clvContractSpread.ExpiryDt = clvContractSpread.ExpiryDt + expDt.ToString("ddMMMyy").ToUpper();


                clvContractSpread.Divisor = 100;
                int lotSize1 = Convert.ToInt32(contratcsUpdate[22]);
                int lotSize2 = Convert.ToInt32(contratcsUpdate[25]);
                // The lot size comes from MelvetorUtility.Lcm applied to the two legs' lot sizes.
                clvContractSpread.LotSize = MelvetorUtility.Lcm(lotSize1, lotSize2);
                clvContractSpread.Multiplier = 1;
                clvContractSpread.Precision = 2;
                clvContractSpread.CFXCode = "";
                // Symbol and two-leg expiry concatenated with no separator.
                clvContractSpread.UniqueSymbolPerExchange = clvContractSpread.Symbol + clvContractSpread.ExpiryDt;
                // Key built from both leg tokens, so two rows with the same legs collide and Add
                // throws.
                long clvSpreadKey = UtilityMain.ReturnSpreadHashCode(clvContractSpread.Token, clvContractSpread.Tokenspd);

                SpreadContracts[EXCHANGE.NSEFO].Add(clvSpreadKey, clvContractSpread);
                ExchangeWiseContractDictionary[EXCHANGE.NSEFO.ToString()].Add(EXCHANGE.NSEFO + "_" + clvContractSpread.UniqueSymbolPerExchange, clvContractSpread);
                // Spreads are keyed by series, symbol and two-leg expiry only.
                UniqueKeyWiseContractDictionary[EXCHANGE.NSEFO.ToString()].Add(EXCHANGE.NSEFO + "_" + clvContractSpread.Series + "_" + clvContractSpread.Symbol + "_" + clvContractSpread.ExpiryDt, clvContractSpread);

                // Spreads fill the "_SPREAD" lists; no strike or option-type entries are made for
                // them.
                if (!ExchangeWiseUniqueInstrumentList.ContainsKey(EXCHANGE.NSEFO + "_SPREAD")) ExchangeWiseUniqueInstrumentList.Add(EXCHANGE.NSEFO + "_SPREAD", new List<string>());

                List<string> series = ExchangeWiseUniqueInstrumentList[EXCHANGE.NSEFO + "_SPREAD"];
                if (!series.Contains(clvContractSpread.Series)) series.Add(clvContractSpread.Series);


                string instrument = clvContractSpread.ExchangeString + "_SPREAD_" + clvContractSpread.Series;
                if (!InstrumentWiseListOfSymbols.ContainsKey(instrument))
                    InstrumentWiseListOfSymbols.Add(instrument, new List<string>());
                List<string> lsym = InstrumentWiseListOfSymbols[instrument];
                if (!lsym.Contains(clvContractSpread.Symbol))
                    lsym.Add(clvContractSpread.Symbol);

                string key = clvContractSpread.ExchangeString + "_SPREAD_" + clvContractSpread.Symbol + "_" + clvContractSpread.Series;
                if (!ExchangeSymbolWiseDictionaryOfTrdSymbols.ContainsKey(key)) ExchangeSymbolWiseDictionaryOfTrdSymbols.Add(key, new List<string>());
                List<string> value = ExchangeSymbolWiseDictionaryOfTrdSymbols[key];
                if (!value.Contains(clvContractSpread.UniqueSymbolPerExchange)) value.Add(clvContractSpread.UniqueSymbolPerExchange);

                if (!ExpiryBasedOnContractDictionary.ContainsKey(key)) ExpiryBasedOnContractDictionary.Add(key, new List<string>());
                List<string> vlaueOfExpDay = ExpiryBasedOnContractDictionary[key];
                if (!vlaueOfExpDay.Contains(clvContractSpread.ExpiryDt)) vlaueOfExpDay.Add(clvContractSpread.ExpiryDt);
                #endregion
            }
            srFndspdscript.Close();

            // NSE currency block reading cd_contract.txt; unlike NSEFO it applies no 90-day expiry
            // filter.
            ExchangeWiseContractDictionary.Add(EXCHANGE.NSECUR.ToString(), new Dictionary<string, StContract>());
            UniqueKeyWiseContractDictionary.Add(EXCHANGE.NSECUR.ToString(), new Dictionary<string, StContract>());
            ExchangeWiseNormalOrSpreadDictionary.Add(EXCHANGE.NSECUR.ToString(), new List<string>() { "NORMAL", "SPREAD" });

            StreamReader srCurcontract = new StreamReader("Res\\cd_contract.txt");
            StContract clvCurContract = new StContract();

            data = srCurcontract.ReadLine();
            while ((data = srCurcontract.ReadLine()) != null)
            {
                #region Updating All Contracts
                string[] contratcsUpdate = data.Split('|');
                // Rows with an empty symbol field are skipped.
                if (contratcsUpdate[3] == null || contratcsUpdate[3] == "") continue;

                clvCurContract.Exchange = EXCHANGE.NSECUR;
                clvCurContract.ExchangeString = EXCHANGE.NSECUR.ToString();
                // Four to six decimals for currency prices and strikes.
                clvCurContract.CurDivisorFormat = "0.0000##";
                clvCurContract.Token = Convert.ToInt32(contratcsUpdate[0]);
                clvCurContract.UlToken = Convert.ToInt32(contratcsUpdate[1]);
                clvCurContract.Series = contratcsUpdate[2];
                clvCurContract.Symbol = contratcsUpdate[3];
                clvCurContract.Expiry = Convert.ToInt32(contratcsUpdate[6]);
                // An expiry of zero or less formats the NSE base time itself.
                if (clvCurContract.Expiry > 0)
                {
                    expDt = _cygvNseBasetime.AddSeconds(clvCurContract.Expiry);
                    clvCurContract.ExpiryDt = expDt.ToString("ddMMMyy").ToUpper();
                }
                else
                {
                    expDt = _cygvNseBasetime.AddSeconds(0);
                    clvCurContract.ExpiryDt = expDt.ToString("ddMMMyy").ToUpper();
                }
                clvCurContract.Strike = Convert.ToInt32(contratcsUpdate[7]);
                // Divisor 10000000: a raw strike of 825000000 shows as "82.5000".
                clvCurContract.Divisor = 10000000;
                clvCurContract.Precision = 4;
                clvCurContract.OptionTp = contratcsUpdate[8];
                clvCurContract.ReservedId = contratcsUpdate[11];
                clvCurContract.LotSize = Convert.ToInt32(contratcsUpdate[30]);
                // Field 51 is the multiplier, the only one in these tables not fixed at 1; trade
                // values for these contracts are scaled by it.
                clvCurContract.Multiplier = Convert.ToInt32(contratcsUpdate[51]);
                // Field 53 is the unique symbol, as in the NSEFO file.
                clvCurContract.UniqueSymbolPerExchange = contratcsUpdate[53];
                clvCurContract.CFXCode = "";
                int clvKey = UtilityMain.ReturnHashcodeGivenExngToken((int)EXCHANGE.NSECUR, clvCurContract.Token);

                GeneralContracts[EXCHANGE.NSECUR].Add(clvKey, clvCurContract);
                ExchangeWiseContractDictionary[EXCHANGE.NSECUR.ToString()].Add(EXCHANGE.NSECUR + "_" + clvCurContract.UniqueSymbolPerExchange, clvCurContract);

                // Futures are keyed without strike, others with the formatted strike and option
                // type, as in NSEFO.
                if (clvCurContract.Series.Contains("FUT"))
                {
                    UniqueKeyWiseContractDictionary[EXCHANGE.NSECUR.ToString()].Add(EXCHANGE.NSECUR + "_" + clvCurContract.Series + "_" + clvCurContract.Symbol + "_" + clvCurContract.ExpiryDt, clvCurContract);
                }
                else
                {
                    UniqueKeyWiseContractDictionary[EXCHANGE.NSECUR.ToString()].Add(EXCHANGE.NSECUR + "_" + clvCurContract.Series + "_" + clvCurContract.Symbol + "_" + clvCurContract.ExpiryDt + "_" + ((double)clvCurContract.Strike / clvCurContract.Divisor).ToString(clvCurContract.CurDivisorFormat) + "_" + clvCurContract.OptionTp, clvCurContract);
                }

                if (!ExchangeWiseUniqueInstrumentList.ContainsKey(EXCHANGE.NSECUR + "_NORMAL")) ExchangeWiseUniqueInstrumentList.Add(EXCHANGE.NSECUR + "_NORMAL", new List<string>());

                List<string> series = ExchangeWiseUniqueInstrumentList[EXCHANGE.NSECUR + "_NORMAL"];
                if (!series.Contains(clvCurContract.Series)) series.Add(clvCurContract.Series);

                string instrument = clvCurContract.ExchangeString + "_NORMAL_" + clvCurContract.Series;
                if (!InstrumentWiseListOfSymbols.ContainsKey(instrument))
                    InstrumentWiseListOfSymbols.Add(instrument, new List<string>());
                List<string> lsym = InstrumentWiseListOfSymbols[instrument];
                if (!lsym.Contains(clvCurContract.Symbol))
                    lsym.Add(clvCurContract.Symbol);


                string key = clvCurContract.ExchangeString + "_NORMAL_" + clvCurContract.Symbol + "_" + clvCurContract.Series;
                if (!ExchangeSymbolWiseDictionaryOfTrdSymbols.ContainsKey(key)) ExchangeSymbolWiseDictionaryOfTrdSymbols.Add(key, new List<string>());
                List<string> value = ExchangeSymbolWiseDictionaryOfTrdSymbols[key];
                if (!value.Contains(clvCurContract.UniqueSymbolPerExchange)) value.Add(clvCurContract.UniqueSymbolPerExchange);

                if (!ExpiryBasedOnContractDictionary.ContainsKey(key)) ExpiryBasedOnContractDictionary.Add(key, new List<string>());
                List<string> vlaueOfExpDay = ExpiryBasedOnContractDictionary[key];
                if (!vlaueOfExpDay.Contains(clvCurContract.ExpiryDt)) vlaueOfExpDay.Add(clvCurContract.ExpiryDt);

                string keystrkcont = clvCurContract.ExchangeString + "_NORMAL_" + clvCurContract.Symbol + "_" + clvCurContract.Series + "_" + clvCurContract.ExpiryDt;
                if (!StrikeBasedOnContractDictionary.ContainsKey(keystrkcont)) StrikeBasedOnContractDictionary.Add(keystrkcont, new List<string>());
                List<string> vlaueOfStrike = StrikeBasedOnContractDictionary[keystrkcont];
                if (!vlaueOfStrike.Contains(((double)clvCurContract.Strike / clvCurContract.Divisor).ToString(clvCurContract.CurDivisorFormat)))
                    vlaueOfStrike.Add(((double)clvCurContract.Strike / clvCurContract.Divisor).ToString(clvCurContract.CurDivisorFormat));

                // Option types only for series containing "OPT".
                if (clvCurContract.Series.Contains("OPT"))
                {
                    string optiontypekey = clvCurContract.ExchangeString + "_NORMAL_" + clvCurContract.Series;
                    if (!OptionTypeBasedOnInstrument.ContainsKey(optiontypekey)) OptionTypeBasedOnInstrument.Add(optiontypekey, new List<string>());
                    List<string> optiontypeconatiner = OptionTypeBasedOnInstrument[optiontypekey];
                    if (!optiontypeconatiner.Contains(clvCurContract.OptionTp))
                        optiontypeconatiner.Add(clvCurContract.OptionTp);
                }
                #endregion
            }
            srCurcontract.Close();

            #endregion
            #region BFO - Bseindices

            // BSE F&O block from a comma-separated file.
            ExchangeWiseContractDictionary.Add(EXCHANGE.BSEFO.ToString(), new Dictionary<string, StContract>());
            UniqueKeyWiseContractDictionary.Add(EXCHANGE.BSEFO.ToString(), new Dictionary<string, StContract>());
            ExchangeWiseNormalOrSpreadDictionary.Add(EXCHANGE.BSEFO.ToString(), new List<string>() { "NORMAL" });

            StreamReader srBseFo = new StreamReader("Res\\EQD_CO.csv");
            StContract clvBseFoContract = new StContract();
            data = srBseFo.ReadLine();
            while ((data = srBseFo.ReadLine()) != null)
            {
                #region Updating All Contracts
                string[] contratcsUpdate = data.Split(',');
                clvBseFoContract.Exchange = EXCHANGE.BSEFO;
                clvBseFoContract.ExchangeString = EXCHANGE.BSEFO.ToString();
                clvBseFoContract.CurDivisorFormat = "0.00##";
                clvBseFoContract.Divisor = 100;
                clvBseFoContract.Multiplier = 1;
                clvBseFoContract.Precision = 2;
                // Field positions: 0 token, 1 underlying token, 2 series, 4 symbol, 6 expiry date,
                // 7 strike, 8 option type, 28 product ID, 30 lot size, 53 unique symbol.
                clvBseFoContract.Token = Convert.ToInt32(contratcsUpdate[0]);
                clvBseFoContract.UlToken = Convert.ToInt32(contratcsUpdate[1]);
                clvBseFoContract.Series = contratcsUpdate[2];
                clvBseFoContract.Symbol = contratcsUpdate[4];
                clvBseFoContract.CFXCode = "";
                // ExpiryDt is the date text with hyphens removed.
                clvBseFoContract.ExpiryDt = contratcsUpdate[6].Replace("-", "");
                expDt = Convert.ToDateTime(contratcsUpdate[6]);
                // 15.5 hours, 55,800 seconds, are added to the parsed date before Expiry is taken
                // as whole seconds since _unixBaseTime.
                expDt = expDt.AddSeconds(15.5 * 60 * 60);
                clvBseFoContract.Expiry = (int)expDt.Subtract(_unixBaseTime).TotalSeconds;
                clvBseFoContract.Strike = Convert.ToInt32(contratcsUpdate[7]);
                clvBseFoContract.OptionTp = contratcsUpdate[8];
                clvBseFoContract.ProductID = Convert.ToInt32(contratcsUpdate[28]);
                clvBseFoContract.LotSize = Convert.ToInt32(contratcsUpdate[30]);
                // The unique symbol is field 53 with every occurrence of field 3's text replaced
                // by field 4's text.
                clvBseFoContract.UniqueSymbolPerExchange = contratcsUpdate[53].Replace(contratcsUpdate[3], contratcsUpdate[4]);

                // Global.Products keeps the first contract read for each product ID.
                if (!Global.Products[EXCHANGE.BSEFO].ContainsKey(clvBseFoContract.ProductID)) Global.Products[EXCHANGE.BSEFO].Add(clvBseFoContract.ProductID, clvBseFoContract);

                // Keyed by the raw token; a repeated token throws from Add.
                GeneralContracts[EXCHANGE.BSEFO].Add(clvBseFoContract.Token, clvBseFoContract);
                ExchangeWiseContractDictionary[EXCHANGE.BSEFO.ToString()].Add(EXCHANGE.BSEFO + "_" + clvBseFoContract.UniqueSymbolPerExchange, clvBseFoContract);

                if (!ExchangeWiseUniqueInstrumentList.ContainsKey(EXCHANGE.BSEFO + "_NORMAL")) ExchangeWiseUniqueInstrumentList.Add(EXCHANGE.BSEFO + "_NORMAL", new List<string>());

                List<string> series = ExchangeWiseUniqueInstrumentList[EXCHANGE.BSEFO + "_NORMAL"];
                if (!series.Contains(clvBseFoContract.Series)) series.Add(clvBseFoContract.Series);

                string instrument = clvBseFoContract.ExchangeString + "_NORMAL_" + clvBseFoContract.Series;
                if (!InstrumentWiseListOfSymbols.ContainsKey(instrument))
                    InstrumentWiseListOfSymbols.Add(instrument, new List<string>());
                List<string> lsym = InstrumentWiseListOfSymbols[instrument];
                if (!lsym.Contains(clvBseFoContract.Symbol))
                    lsym.Add(clvBseFoContract.Symbol);

                string key = clvBseFoContract.ExchangeString + "_NORMAL_" + clvBseFoContract.Symbol + "_" + clvBseFoContract.Series;
                if (!ExchangeSymbolWiseDictionaryOfTrdSymbols.ContainsKey(key)) ExchangeSymbolWiseDictionaryOfTrdSymbols.Add(key, new List<string>());
                List<string> value = ExchangeSymbolWiseDictionaryOfTrdSymbols[key];
                if (!value.Contains(clvBseFoContract.UniqueSymbolPerExchange)) value.Add(clvBseFoContract.UniqueSymbolPerExchange);

                if (!ExpiryBasedOnContractDictionary.ContainsKey(key)) ExpiryBasedOnContractDictionary.Add(key, new List<string>());
                List<string> vlaueOfExpDay = ExpiryBasedOnContractDictionary[key];
                // Expiries here are hyphen-free date strings; SortExpiryByDate later parses them
                // with Convert.ToDateTime.
                if (!vlaueOfExpDay.Contains(clvBseFoContract.ExpiryDt)) vlaueOfExpDay.Add(clvBseFoContract.ExpiryDt);

                string strikekey = clvBseFoContract.ExchangeString + "_NORMAL_" + clvBseFoContract.Symbol + "_" + clvBseFoContract.Series + "_" + clvBseFoContract.ExpiryDt;
                if (!StrikeBasedOnContractDictionary.ContainsKey(strikekey)) StrikeBasedOnContractDictionary.Add(strikekey, new List<string>());
                List<string> vlaueOfStrike = StrikeBasedOnContractDictionary[strikekey];
                if (!vlaueOfStrike.Contains(((double)clvBseFoContract.Strike / clvBseFoContract.Divisor).ToString(clvBseFoContract.CurDivisorFormat)))
                    vlaueOfStrike.Add(((double)clvBseFoContract.Strike / clvBseFoContract.Divisor).ToString(clvBseFoContract.CurDivisorFormat));

                // Option types are collected for series containing "IO" or "SO".
                if (clvBseFoContract.Series.Contains("IO") || clvBseFoContract.Series.Contains("SO"))
                {
                    string optiontypekey = clvBseFoContract.ExchangeString + "_NORMAL_" + clvBseFoContract.Series;
                    if (!OptionTypeBasedOnInstrument.ContainsKey(optiontypekey)) OptionTypeBasedOnInstrument.Add(optiontypekey, new List<string>());
                    List<string> optiontypeconatiner = OptionTypeBasedOnInstrument[optiontypekey];
                    if (!optiontypeconatiner.Contains(clvBseFoContract.OptionTp))
                        optiontypeconatiner.Add(clvBseFoContract.OptionTp);
                }

                #endregion
            }
            srBseFo.Close();

            #endregion
            #region BCD - Bsedollex

            // BSE currency block from a comma-separated file.
            ExchangeWiseContractDictionary.Add(EXCHANGE.BSECUR.ToString(), new Dictionary<string, StContract>());
            UniqueKeyWiseContractDictionary.Add(EXCHANGE.BSECUR.ToString(), new Dictionary<string, StContract>());
            ExchangeWiseNormalOrSpreadDictionary.Add(EXCHANGE.BSECUR.ToString(), new List<string>() { "NORMAL" });

            StreamReader srBseCur = new StreamReader("Res\\BFX_CO.csv");
            StContract clvBseCurContract = new StContract();
            data = srBseCur.ReadLine();
            while ((data = srBseCur.ReadLine()) != null)
            {
                #region Updating All Contracts
                string[] contratcsUpdate = data.Split(',');
                clvBseCurContract.Exchange = EXCHANGE.BSECUR;
                clvBseCurContract.ExchangeString = EXCHANGE.BSECUR.ToString();
                clvBseCurContract.CurDivisorFormat = "0.0000##";
                clvBseCurContract.Divisor = 10000;
                clvBseCurContract.Multiplier = 1;
                clvBseCurContract.Precision = 4;
                clvBseCurContract.CFXCode = "";
                clvBseCurContract.Token = Convert.ToInt32(contratcsUpdate[0]);
                clvBseCurContract.UlToken = Convert.ToInt32(contratcsUpdate[1]);
                clvBseCurContract.Series = contratcsUpdate[2];
                // Unlike BSEFO, the symbol is field 3 and field 53 is used unchanged as the unique
                // symbol.
                clvBseCurContract.Symbol = contratcsUpdate[3];
                clvBseCurContract.ExpiryDt = contratcsUpdate[6].Replace("-", "");
                expDt = Convert.ToDateTime(contratcsUpdate[6]);
                expDt = expDt.AddSeconds(15.5 * 60 * 60);
                clvBseCurContract.Expiry = (int)expDt.Subtract(_unixBaseTime).TotalSeconds;
                // Integer division by 1000 before storing, then display divides by Divisor 10000:
                // a field value of 82500000 becomes 82500 and shows as "8.2500". Remainders below
                // 1000 are dropped.
                clvBseCurContract.Strike = Convert.ToInt32(contratcsUpdate[7]) / 1000;
                clvBseCurContract.OptionTp = contratcsUpdate[8];
                clvBseCurContract.ProductID = Convert.ToInt32(contratcsUpdate[28]);
                clvBseCurContract.LotSize = Convert.ToInt32(contratcsUpdate[30]);
                clvBseCurContract.UniqueSymbolPerExchange = contratcsUpdate[53];

                if (!Global.Products[EXCHANGE.BSECUR].ContainsKey(clvBseCurContract.ProductID)) Global.Products[EXCHANGE.BSECUR].Add(clvBseCurContract.ProductID, clvBseCurContract);

                // Keyed by the raw token.
                GeneralContracts[EXCHANGE.BSECUR].Add(clvBseCurContract.Token, clvBseCurContract);
                ExchangeWiseContractDictionary[EXCHANGE.BSECUR.ToString()].Add(EXCHANGE.BSECUR + "_" + clvBseCurContract.UniqueSymbolPerExchange, clvBseCurContract);

                if (clvBseCurContract.Series.Contains("FUT"))
                {
                    UniqueKeyWiseContractDictionary[EXCHANGE.BSECUR.ToString()].Add(EXCHANGE.BSECUR + "_" + clvBseCurContract.Series + "_" + clvBseCurContract.Symbol + "_" + clvBseCurContract.ExpiryDt, clvBseCurContract);
                }
                else
                {
                    UniqueKeyWiseContractDictionary[EXCHANGE.BSECUR.ToString()].Add(EXCHANGE.BSECUR + "_" + clvBseCurContract.Series + "_" + clvBseCurContract.Symbol + "_" + clvBseCurContract.ExpiryDt + "_" + ((double)clvBseCurContract.Strike / clvBseCurContract.Divisor).ToString(clvBseCurContract.CurDivisorFormat) + "_" + clvBseCurContract.OptionTp, clvBseCurContract);
                }

                if (!ExchangeWiseUniqueInstrumentList.ContainsKey(EXCHANGE.BSECUR + "_NORMAL")) ExchangeWiseUniqueInstrumentList.Add(EXCHANGE.BSECUR + "_NORMAL", new List<string>());

                List<string> series = ExchangeWiseUniqueInstrumentList[EXCHANGE.BSECUR + "_NORMAL"];
                if (!series.Contains(clvBseCurContract.Series)) series.Add(clvBseCurContract.Series);

                string instrument = clvBseCurContract.ExchangeString + "_NORMAL_" + clvBseCurContract.Series;
                if (!InstrumentWiseListOfSymbols.ContainsKey(instrument))
                    InstrumentWiseListOfSymbols.Add(instrument, new List<string>());
                List<string> lsym = InstrumentWiseListOfSymbols[instrument];
                if (!lsym.Contains(clvBseCurContract.Symbol))
                    lsym.Add(clvBseCurContract.Symbol);

                string key = clvBseCurContract.ExchangeString + "_NORMAL_" + clvBseCurContract.Symbol + "_" + clvBseCurContract.Series;

                if (!ExchangeSymbolWiseDictionaryOfTrdSymbols.ContainsKey(key)) ExchangeSymbolWiseDictionaryOfTrdSymbols.Add(key, new List<string>());
                List<string> value = ExchangeSymbolWiseDictionaryOfTrdSymbols[key];
                if (!value.Contains(clvBseCurContract.UniqueSymbolPerExchange)) value.Add(clvBseCurContract.UniqueSymbolPerExchange);

                if (!ExpiryBasedOnContractDictionary.ContainsKey(key)) ExpiryBasedOnContractDictionary.Add(key, new List<string>());
                List<string> vlaueOfExpDay = ExpiryBasedOnContractDictionary[key];
                if (!vlaueOfExpDay.Contains(clvBseCurContract.ExpiryDt)) vlaueOfExpDay.Add(clvBseCurContract.ExpiryDt);

                string strikekey = clvBseCurContract.ExchangeString + "_NORMAL_" + clvBseCurContract.Symbol + "_" + clvBseCurContract.Series + "_" + clvBseCurContract.ExpiryDt;
                if (!StrikeBasedOnContractDictionary.ContainsKey(strikekey)) StrikeBasedOnContractDictionary.Add(strikekey, new List<string>());
                List<string> vlaueOfStrike = StrikeBasedOnContractDictionary[strikekey];
                if (!vlaueOfStrike.Contains(((double)clvBseCurContract.Strike / clvBseCurContract.Divisor).ToString(clvBseCurContract.CurDivisorFormat)))
                    vlaueOfStrike.Add(((double)clvBseCurContract.Strike / clvBseCurContract.Divisor).ToString(clvBseCurContract.CurDivisorFormat));

                // Option types are collected for FUTCUR series as well as OPTCUR.
                if (clvBseCurContract.Series.Contains("OPTCUR") || clvBseCurContract.Series.Contains("FUTCUR"))
                {
                    string optiontypekey = clvBseCurContract.ExchangeString + "_NORMAL_" + clvBseCurContract.Series;
                    if (!OptionTypeBasedOnInstrument.ContainsKey(optiontypekey)) OptionTypeBasedOnInstrument.Add(optiontypekey, new List<string>());
                    List<string> optiontypeconatiner = OptionTypeBasedOnInstrument[optiontypekey];
                    if (!optiontypeconatiner.Contains(clvBseCurContract.OptionTp))
                        optiontypeconatiner.Add(clvBseCurContract.OptionTp);
                }
                #endregion
            }
            srBseCur.Close();

            #endregion

            // Sorting runs once every file is loaded, so each list is ordered after all its
            // entries are in.
            SortExpiryByDate();
            SortStrikeValues();

            // Underlying tokens are filled last, after every future has been loaded.
            SetUnderlineTokenForNseIndicesOptions();
        }

        /// <summary>
        /// Reads the bhavcopy chosen in bhavcopybrowser and sets ClosingPrice on NSEFO contracts
        /// found by a key rebuilt from the row. Fields: 0 instrument kind, 1 symbol, 2 date, 3
        /// strike, 4 option type, 8 closing price. Rows whose key has no match are ignored.
        /// </summary>
        private void InitializeBhavcopyForTokens()
        {
            StreamReader sr = new StreamReader(bhavcopybrowser.FileName);
            string data = sr.ReadLine();
            while ((data = sr.ReadLine()) != null)
            {
                string[] fields = data.Split(',');
                if (fields[0].Contains("FUT"))
                {
                    // Key is "NSEFO_", the symbol, characters 9 and 10 of the date field, the
                    // upper-cased text after its first hyphen, then "FUT". For a date shaped
                    // dd-Mmm-yyyy this gives the last two year digits followed by the month, and
                    // it matches only contracts whose unique symbol has that same form.
                    string key = EXCHANGE.NSEFO.ToString() + "_" + fields[1] + fields[2][9] + fields[2][10] + fields[2].Split('-')[1].ToUpper() + "FUT";
                    if (ExchangeWiseContractDictionary[EXCHANGE.NSEFO.ToString()].ContainsKey(key))
                    {
                        StContract contract = ExchangeWiseContractDictionary[EXCHANGE.NSEFO.ToString()][key];
                        // Convert.ToInt32 rounds to the nearest integer, so a closing price of
                        // 245.35 with divisor 100 is stored as 24535.
                        contract.ClosingPrice = Convert.ToInt32(Convert.ToDouble(fields[8]) * contract.Divisor);
                        ExchangeWiseContractDictionary[EXCHANGE.NSEFO.ToString()][key] = contract;
                        // The updated contract is also written into GeneralContracts[NSEFO] under
                        // its token.
                        GeneralContracts[EXCHANGE.NSEFO][contract.Token] = contract;
                    }
                }
                else if (fields[0].Contains("OPT"))
                {
                    // Options use the same key form with strike and option type in place of "FUT".
                    string key = EXCHANGE.NSEFO.ToString() + "_" + fields[1] + fields[2][9] + fields[2][10] + fields[2].Split('-')[1].ToUpper() + fields[3] + fields[4];
                    if (ExchangeWiseContractDictionary[EXCHANGE.NSEFO.ToString()].ContainsKey(key))
                    {
                        StContract contract = ExchangeWiseContractDictionary[EXCHANGE.NSEFO.ToString()][key];
                        contract.ClosingPrice = Convert.ToInt32(Convert.ToDouble(fields[8]) * contract.Divisor);
                        ExchangeWiseContractDictionary[EXCHANGE.NSEFO.ToString()][key] = contract;
                        GeneralContracts[EXCHANGE.NSEFO][contract.Token] = contract;
                    }
                }
            }
            sr.Close();
        }

        /// <summary>
        /// Collects futures used to find option underlyings: NSEFO FUTIDX into the NSEFO table,
        /// NSECUR FUTCUR and BSEFO FUTCUR into the NSECUR table. Keys are copied from
        /// GeneralContracts, so a BSEFO key equal to an NSECUR one makes Add throw.
        /// </summary>
        private void BuildFutidxContractDictionary()
        {
            _cygvFutidxContracts = new Dictionary<EXCHANGE, Dictionary<int, StContract>>
				                   {
				                       { EXCHANGE.BSECASH, new Dictionary<int, StContract>() },
				                       { EXCHANGE.BSEFO, new Dictionary<int, StContract>() },
				                       { EXCHANGE.BSECUR, new Dictionary<int, StContract>() },
				                       { EXCHANGE.NSECASH, new Dictionary<int, StContract>() },
				                       { EXCHANGE.NSEFO, new Dictionary<int, StContract>() },
				                       { EXCHANGE.NSECUR, new Dictionary<int, StContract>() },
				                       { EXCHANGE.Moscow, new Dictionary<int, StContract>() }
				                   };

            foreach (var general in GeneralContracts[EXCHANGE.NSEFO])
            {
                if (general.Value.Series == "FUTIDX")
                {
                    _cygvFutidxContracts[EXCHANGE.NSEFO].Add(general.Key, general.Value);
                }
            }
            foreach (var general in GeneralContracts[EXCHANGE.NSECUR])
            {
                if (general.Value.Series == "FUTCUR")
                {
                    _cygvFutidxContracts[EXCHANGE.NSECUR].Add(general.Key, general.Value);
                }
            }
            foreach (var general in GeneralContracts[EXCHANGE.BSEFO])  //Spl. Case for BSEFO INTERNALLY NSECUR CONTRACT ARE USED
            {
                if (general.Value.Series == "FUTCUR")
                {
                    _cygvFutidxContracts[EXCHANGE.NSECUR].Add(general.Key, general.Value);
                }
            }
        }

        /// <summary>
        /// Linear scan for the first future in the exchange's table whose series starts with "FUT"
        /// and whose Expiry and Symbol match; returns that future's Token, not its dictionary key,
        /// or 0 when none matches.
        /// </summary>
        private int SearchAndReturnUlTokenFromNsecontracts(EXCHANGE fvExchange, StContract cyfvContract)
        {
            foreach (var nfut in _cygvFutidxContracts[fvExchange])
            {
                if (nfut.Value.Series.Substring(0, 3) == "FUT" && nfut.Value.Expiry == cyfvContract.Expiry && nfut.Value.Symbol == cyfvContract.Symbol)
                {
                    return nfut.Value.Token;
                }
            }
            return 0;
        }

        /// <summary>
        /// Replaces the NSEFO and NSECUR inner tables with rebuilt ones in which each OPTIDX or
        /// OPTCUR contract carries the token of its matching future as UlToken; other contracts go
        /// across unchanged. main_Load calls this through InitializeContractStructure, before
        /// handing GeneralContracts to the receiver and connection.
        /// </summary>
        private void SetUnderlineTokenForNseIndicesOptions()
        {
            //Special case for nse contract BFO underlying is NFO using same NSECUR contracts
            BuildFutidxContractDictionary();

            Dictionary<int, StContract> newContractsForNsefo = new Dictionary<int, StContract>();
            foreach (var gContract in GeneralContracts[EXCHANGE.NSEFO])
            {
                if (gContract.Value.Series == "OPTIDX")
                {
                    StContract cyruscontract = gContract.Value;
                    // An option with no matching future gets UlToken 0.
                    cyruscontract.UlToken = SearchAndReturnUlTokenFromNsecontracts(EXCHANGE.NSEFO, gContract.Value);
                    newContractsForNsefo.Add(gContract.Key, cyruscontract);
                }
                else
                {
                    newContractsForNsefo.Add(gContract.Key, gContract.Value);
                }
            }
            // The rebuilt table replaces the old one under the same exchange key.
            GeneralContracts[EXCHANGE.NSEFO] = newContractsForNsefo;

            Dictionary<int, StContract> newContractsForNsecur = new Dictionary<int, StContract>();
            foreach (var gContract in GeneralContracts[EXCHANGE.NSECUR])
            {
                if (gContract.Value.Series == "OPTCUR")
                {
                    StContract cyruscontract = gContract.Value;
                    cyruscontract.UlToken = SearchAndReturnUlTokenFromNsecontracts(EXCHANGE.NSECUR, gContract.Value);
                    newContractsForNsecur.Add(gContract.Key, cyruscontract);
                }
                else
                {
                    newContractsForNsecur.Add(gContract.Key, gContract.Value);
                }
            }
            GeneralContracts[EXCHANGE.NSECUR] = newContractsForNsecur;
        }

        #endregion

        /// <summary>
        /// Reads configuration.ini, where each recognised section line is followed by its value on
        /// the next line, fills the three runtime slots, then creates and starts the broadcast
        /// receiver over the contract tables and three fresh market-data tables.
        /// </summary>
        private void InitializeAndStartDataReceiver()
        {
            _cygvRtvars = new RuntimeVariables[3];
            OneMinuteOhlc = new Dictionary<int, StOhlc>();
            LatestBcastdata = new Dictionary<int, StBcastData>();
            LatestSpreadData = new Dictionary<long, StBcastSpread>();

            string data;
            StreamReader sr = new StreamReader("Res\\configuration.ini");
            while ((data = sr.ReadLine()) != null)
            {
                // Unrecognised lines are ignored and missing sections leave their slot fields at
                // their defaults; a port line that is not a number throws FormatException.
                switch (data)
                {
                    case "[NSECASH_MULTICAST_IP]":
                        _cygvRtvars[0].MulticastIp = sr.ReadLine();
                        break;

                    case "[NSECASH_LOCAL_IP]":
                        _cygvRtvars[0].MulticastLocalIp = sr.ReadLine();
                        break;

                    case "[NSECASH_PORT]":
                        _cygvRtvars[0].MulticastPort = Convert.ToInt32(sr.ReadLine());
                        break;

                    case "[NSEFO_MULTICAST_IP]":
                        _cygvRtvars[1].MulticastIp = sr.ReadLine();
                        break;

                    case "[NSEFO_LOCAL_IP]":
                        _cygvRtvars[1].MulticastLocalIp = sr.ReadLine();
                        break;

                    case "[NSEFO_PORT]":
                        _cygvRtvars[1].MulticastPort = Convert.ToInt32(sr.ReadLine());
                        break;

                    case "[NSECUR_MULTICAST_IP]":
                        _cygvRtvars[2].MulticastIp = sr.ReadLine();
                        break;

                    case "[NSECUR_LOCAL_IP]":
                        _cygvRtvars[2].MulticastLocalIp = sr.ReadLine();
                        break;

                    case "[NSECUR_PORT]":
                        _cygvRtvars[2].MulticastPort = Convert.ToInt32(sr.ReadLine());
                        break;
                }
            }
            sr.Close();

            // The 3 matches the number of runtime slots.
            _broadcastReceiver = new BroadcastReceiver(GeneralContracts, SpreadContracts, LatestBcastdata, LatestSpreadData, OneMinuteOhlc, 3, _cygvRtvars, _cygvLogger, false);

            // Started before the backend connection exists, so market data is received from load
            // onward.
            _broadcastReceiver.StartBroadcastReceiver();
        }

        /// <summary>
        /// Each tab menu handler follows this pattern: fetch the screen singleton, then activate
        /// the first tab whose title matches, or add a new tab around the screen. The titles must
        /// stay identical to those in PerformLoadAndUpdateLayout for restored tabs to be
        /// reattached.
        /// </summary>
        private void marketWatchToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            _marketWatch = MarketWatch.GetInstance(this, _broadcastReceiver, OneMinuteOhlc, LatestBcastdata, GeneralContracts, _cygvLogger, _cgvBackendConnection);
            _marketWatch.Dock = DockStyle.Fill;
            NUIDocument ndoc = null;
            bool isExist = false;
            // Only the first match is taken; the loop breaks right after it.
            foreach (NUIDocument doc in m_DocMan.Documents.Where(doc => doc.Text == "Market Watch"))
            {
                ndoc = doc;
                isExist = true;
                break;
            }
            // An existing tab is activated and no second tab is added.
            if (isExist)
            {
                m_DocMan.ActiveDocument = ndoc;
            }
            else
            {
                NUIDocument document = new NUIDocument("Market Watch", -1, _marketWatch);
                m_DockManager.DocumentManager.AddDocument(document);
            }
        }

        /// <summary>
        /// Strategy Watch tab; main_Load clicks this command itself to create the screen before
        /// login.
        /// </summary>
        private void strategyWatchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _strategyWatch = StrategyWatch.GetInstance(this, GeneralContracts, _cgvBackendConnection, CygvLogicsets, _cygvLogger, InstrumentWiseListOfSymbols, _broadcastReceiver);
            _strategyWatch.Dock = DockStyle.Fill;
            NUIDocument ndoc = null;
            bool isExist = false;
            foreach (NUIDocument doc in m_DocMan.Documents.Where(doc => doc.Text == "Strategy Watch"))
            {
                ndoc = doc;
                isExist = true;
                break;
            }
            if (isExist)
            {
                m_DocMan.ActiveDocument = ndoc;
            }
            else
            {
                NUIDocument document = new NUIDocument("Strategy Watch", -1, _strategyWatch);
                m_DockManager.DocumentManager.AddDocument(document);
            }
        }

        /// <summary>
        /// Opens a fresh login dialog each time, modal over the main window.
        /// </summary>
        private void loginLogoutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BackendLogin firstform = new BackendLogin(this, _cgvBackendConnection);
            firstform.ShowDialog();
        }

        /// <summary>
        /// The tab is titled "Strategy Trade", which PerformLoadAndUpdateLayout uses to reattach
        /// it; main_Load also clicks this command before login.
        /// </summary>
        private void strategyReportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _strategyWiseReport = BadlaReports.GetInstance(this, GeneralContracts, _cgvBackendConnection, CygvLogicsets, CygvTradeSets, _cgvBadla, _cygvLogger, _broadcastReceiver);
            _strategyWiseReport.Dock = DockStyle.Fill;
            NUIDocument ndoc = null;
            bool isExist = false;
            foreach (NUIDocument doc in m_DocMan.Documents.Where(doc => doc.Text == "Strategy Trade"))
            {
                ndoc = doc;
                isExist = true;
                break;
            }
            if (isExist)
            {
                m_DocMan.ActiveDocument = ndoc;
            }
            else
            {
                NUIDocument document = new NUIDocument("Strategy Trade", -1, _strategyWiseReport);
                m_DockManager.DocumentManager.AddDocument(document);
            }
        }

        /// <summary>
        /// Modal downloader dialog over the shared connection and logger.
        /// </summary>
        private void downldToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Downloader downloader = new Downloader(this, _cgvBackendConnection, _cygvLogger);
            downloader.ShowDialog();
        }

        /// <summary>
        /// Order Errors tab; the screen receives CygvOrderErrorSets, the table the order error
        /// handler fills.
        /// </summary>
        private void orderErrorsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _orderErrorsDisplay = OrderErrorsDisplay.GetInstance(this, GeneralContracts, _cgvBackendConnection, CygvLogicsets, CygvOrderErrorSets, _cygvLogger);
            _orderErrorsDisplay.Dock = DockStyle.Fill;
            NUIDocument ndoc = null;
            bool isExist = false;
            foreach (NUIDocument doc in m_DocMan.Documents.Where(doc => doc.Text == "Order Errors"))
            {
                ndoc = doc;
                isExist = true;
                break;
            }
            if (isExist)
            {
                m_DocMan.ActiveDocument = ndoc;
            }
            else
            {
                NUIDocument document = new NUIDocument("Order Errors", -1, _orderErrorsDisplay);
                m_DockManager.DocumentManager.AddDocument(document);
            }
        }

        /// <summary>
        /// Trade Book tab; the screen receives CygvTradeSets, the table the trade handler fills.
        /// </summary>
        private void tradeInformationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _tradeDisplay = TradeDisplay.GetInstance(this, GeneralContracts, _cgvBackendConnection, CygvLogicsets, CygvTradeSets, _cygvLogger);
            _tradeDisplay.Dock = DockStyle.Fill;
            NUIDocument ndoc = null;
            bool isExist = false;
            foreach (NUIDocument doc in m_DocMan.Documents.Where(doc => doc.Text == "Trade Book"))
            {
                ndoc = doc;
                isExist = true;
                break;
            }
            if (isExist)
            {
                m_DocMan.ActiveDocument = ndoc;
            }
            else
            {
                NUIDocument document = new NUIDocument("Trade Book", -1, _tradeDisplay);
                m_DockManager.DocumentManager.AddDocument(document);
            }
        }

        /// <summary>
        /// Order Book tab.
        /// </summary>
        private void pendingOrdersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _pendingOrderDisplay = PendingOrderDisplay.GetInstance(this, GeneralContracts, _cgvBackendConnection, CygvLogicsets, _cygvLogger);
            _pendingOrderDisplay.Dock = DockStyle.Fill;
            NUIDocument ndoc = null;
            bool isExist = false;
            foreach (NUIDocument doc in m_DocMan.Documents.Where(doc => doc.Text == "Order Book"))
            {
                ndoc = doc;
                isExist = true;
                break;
            }
            if (isExist)
            {
                m_DocMan.ActiveDocument = ndoc;
            }
            else
            {
                NUIDocument document = new NUIDocument("Order Book", -1, _pendingOrderDisplay);
                m_DockManager.DocumentManager.AddDocument(document);
            }
           
        }

        /// <summary>
        /// Session Logs tab; LogsDisplay.GetInstance takes no arguments.
        /// </summary>
        private void sessionLogsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _logsDisplay = LogsDisplay.GetInstance();
            _logsDisplay.Dock = DockStyle.Fill;
            NUIDocument ndoc = null;
            bool isExist = false;
            foreach (NUIDocument doc in m_DocMan.Documents.Where(doc => doc.Text == "Session Logs"))
            {
                ndoc = doc;
                isExist = true;
                break;
            }
            if (isExist)
            {
                m_DocMan.ActiveDocument = ndoc;
            }
            else
            {
                NUIDocument document = new NUIDocument("Session Logs", -1, _logsDisplay);
                m_DockManager.DocumentManager.AddDocument(document);
            }
        }

        /// <summary>
        /// RM Limit tab; also opened from the risk parameters entry.
        /// </summary>
        private void setRMLimitsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _rmLimits = RmLimits.GetInstance(this, _cgvBackendConnection, _cygvLogger);
            _rmLimits.Dock = DockStyle.Fill;
            NUIDocument ndoc = null;
            bool isExist = false;
            foreach (NUIDocument doc in m_DocMan.Documents.Where(doc => doc.Text == "RM Limit"))
            {
                ndoc = doc;
                isExist = true;
                break;
            }
            if (isExist)
            {
                m_DocMan.ActiveDocument = ndoc;
            }
            else
            {
                NUIDocument document = new NUIDocument("RM Limit", -1, _rmLimits);
                m_DockManager.DocumentManager.AddDocument(document);
            }
        }

        /// <summary>
        /// Add User tab.
        /// </summary>
        private void addUsersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _addUser = FrmAddUser.GetInstance(this, _cygvLogger, _cgvBackendConnection);
            _addUser.Dock = DockStyle.Fill;
            NUIDocument ndoc = null;
            bool isExist = false;
            foreach (NUIDocument doc in m_DocMan.Documents.Where(doc => doc.Text == "Add User"))
            {
                ndoc = doc;
                isExist = true;
                break;
            }
            if (isExist)
            {
                m_DocMan.ActiveDocument = ndoc;
            }
            else
            {
                NUIDocument document = new NUIDocument("Add User", -1, _addUser);
                m_DockManager.DocumentManager.AddDocument(document);
            }
        }

        #region Idle Application timer

        /// <summary>
        /// Mirrors the Win32 LASTINPUTINFO layout: the byte size of the structure, then the tick
        /// count of the last input.
        /// </summary>
        private struct Lastinputinfo
        {
            public uint cbSize;
            public uint dwTime;
        }

        [DllImport("User32.dll")]
        public static extern bool LockWorkStation();

        /// <summary>
        /// Fills the structure with the tick count of the last keyboard or mouse input in the
        /// session.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern bool GetLastInputInfo(ref Lastinputinfo lastInputInfo);

        /// <summary>
        /// Milliseconds since the last input. cbSize has to be set before the call. Both tick
        /// counts wrap at 2^32, and the unsigned subtraction still gives the right span across a
        /// wrap: a tick of 100 after a last input at 4294967200 yields 196.
        /// </summary>
        private static uint GetIdleTime()
        {
            var lastInPut = new Lastinputinfo();
            lastInPut.cbSize = (uint)Marshal.SizeOf(lastInPut);
            GetLastInputInfo(ref lastInPut);

            return ((uint)Environment.TickCount - lastInPut.dwTime);
        }

        /// <summary>
        /// The designer sets 6,000,000 ms, 100 minutes, between checks, and login success starts
        /// the timer, so the relogin prompt appears somewhere between 6 hours and 7 hours 40
        /// minutes of inactivity. The timer is stopped while the modal prompt is open and restarted
        /// after it closes.
        /// </summary>
        private void frmMainUpdateTimetimer_Tick(object sender, EventArgs e)
        {
            if (GetIdleTime() <= Timeout) return;
            _reLogin = new UserInactiveReLogin(this, _cgvBackendConnection);
            frmMainUpdateTimetimer.Stop();
            _reLogin.ShowDialog();
            frmMainUpdateTimetimer.Start();
        }

        #endregion

        /// <summary>
        /// DPR Setting tab; not among the titles PerformLoadAndUpdateLayout reattaches.
        /// </summary>
        private void nInputDprToolStripMenu_Click(object sender, CommandEventArgs e)
        {

            _dprSettings = DprSettings.GetInstance(this, _cygvLogger, _cgvBackendConnection, GeneralContracts);
            _dprSettings.Dock = DockStyle.Fill;
            NUIDocument ndoc = null;
            bool isExist = false;
            foreach (NUIDocument doc in m_DocMan.Documents.Where(doc => doc.Text == "DPR Setting"))
            {
                ndoc = doc;
                isExist = true;
                break;
            }
            if (isExist)
            {
                m_DocMan.ActiveDocument = ndoc;
            }
            else
            {
                NUIDocument document = new NUIDocument("DPR Setting", -1, _dprSettings);
                m_DockManager.DocumentManager.AddDocument(document);
            }
        }

        /// <summary>
        /// Individual Limit tab.
        /// </summary>
        private void ctclLimitToolStripMenu_Click(object sender, CommandEventArgs e)
        {

            _ctclLimits = CtclLimit.GetInstance(this, _cgvBackendConnection, _cygvLogger);
            _ctclLimits.Dock = DockStyle.Fill;
            NUIDocument ndoc = null;
            bool isExist = false;
            foreach (NUIDocument doc in m_DocMan.Documents.Where(doc => doc.Text == "Individual Limit"))
            {
                ndoc = doc;
                isExist = true;
                break;
            }
            if (isExist)
            {
                m_DocMan.ActiveDocument = ndoc;
            }
            else
            {
                NUIDocument document = new NUIDocument("Individual Limit", -1, _ctclLimits);
                m_DockManager.DocumentManager.AddDocument(document);
            }
        }

        /// <summary>
        /// Mwpl Editor tab.
        /// </summary>
        private void mwplToolStripMenu_Click(object sender, CommandEventArgs e)
        {

            _mwpl = Mwpl.GetInstance(this, _broadcastReceiver, _cygvLogger, _cgvBackendConnection);
            _mwpl.Dock = DockStyle.Fill;
            NUIDocument ndoc = null;
            bool isExist = false;
            foreach (NUIDocument doc in m_DocMan.Documents.Where(doc => doc.Text == "Mwpl Editor"))
            {
                ndoc = doc;
                isExist = true;
                break;
            }
            if (isExist)
            {
                m_DocMan.ActiveDocument = ndoc;
            }
            else
            {
                NUIDocument document = new NUIDocument("Mwpl Editor", -1, _mwpl);
                m_DockManager.DocumentManager.AddDocument(document);
            }
        }

        /// <summary>
        /// Restores the saved layout, then gives each restored tab with no client the screen its
        /// title names. Strategy Trade, Strategy Watch and Net Position reuse the instances
        /// main_Load created; the others are fetched through GetInstance. Tabs with other titles
        /// stay empty. Finally the last Strategy Trade or Net Position tab found is activated when
        /// the strategy report exists.
        /// </summary>
        public void PerformLoadAndUpdateLayout()
        {
            // load layout of docked formatting forms
            LoadLayout();

            // set controls of each document
            NUIDocument reportDoc = null;
            foreach (NUIDocument document in m_DocMan.Documents)
            {
                // Only empty tabs are touched; a tab that already has a screen is left alone.
                if (document != null && document.Client == null)
                {
                    if (document.Text == "Strategy Trade")
                    {
                        // Uses the instance created before login rather than a new one.
                        document.Client = _strategyWiseReport;
                        reportDoc = document;
                    }
                    else if (document.Text == "Strategy Watch")
                    {
                        document.Client = _strategyWatch;
                    }
                    else if (document.Text == "Market Watch")
                    {
                        _marketWatch = MarketWatch.GetInstance(this, _broadcastReceiver, OneMinuteOhlc, LatestBcastdata, GeneralContracts, _cygvLogger, _cgvBackendConnection);
                        _marketWatch.Dock = DockStyle.Fill;
                        document.Client = _marketWatch;
                    }
                    else if (document.Text == "Trade Book")
                    {
                        _tradeDisplay = TradeDisplay.GetInstance(this, GeneralContracts, _cgvBackendConnection, CygvLogicsets, CygvTradeSets, _cygvLogger);
                        _tradeDisplay.Dock = DockStyle.Fill;
                        document.Client = _tradeDisplay;
                    }
                    else if (document.Text == "Order Book")
                    {
                        _pendingOrderDisplay = PendingOrderDisplay.GetInstance(this, GeneralContracts, _cgvBackendConnection, CygvLogicsets, _cygvLogger);
                        _pendingOrderDisplay.Dock = DockStyle.Fill;
                        document.Client = _pendingOrderDisplay;
                    }
                    else if (document.Text == "Order Errors")
                    {
                        _orderErrorsDisplay = OrderErrorsDisplay.GetInstance(this, GeneralContracts, _cgvBackendConnection, CygvLogicsets, CygvOrderErrorSets, _cygvLogger);
                        _orderErrorsDisplay.Dock = DockStyle.Fill;
                        document.Client = _orderErrorsDisplay;
                    }
                    else if (document.Text == "Session Logs")
                    {
                        _logsDisplay = LogsDisplay.GetInstance();
                        _logsDisplay.Dock = DockStyle.Fill;
                        document.Client = _logsDisplay;
                    }
                    else if (document.Text == "Index Watch")
                    {
                        _indexWatch = IndexWatch.GetInstance(this, _broadcastReceiver, GeneralContracts, _cygvLogger);
                        _indexWatch.Dock = DockStyle.Fill;
                        document.Client = _indexWatch;
                    }
                    else if (document.Text == "Tbt Screen")
                    {
                        _tbtScreen = Tbtscreen.GetInstance(this, _cgvBackendConnection);
                        _tbtScreen.Dock = DockStyle.Fill;
                        document.Client = _tbtScreen;
                    }
                    else if (document.Text == "Net Position")
                    {
                        document.Client = _NetPosition;
                        reportDoc = document;
                    }
                }
            }

            // Brings the report tab forward after restore.
            if (_strategyWiseReport != null && reportDoc != null) m_DockManager.DocumentManager.ActiveDocument = reportDoc;
        }

        /// <summary>
        /// Saves the dock and document state as XML to a file named "Layout" in the current
        /// directory.
        /// </summary>
        public void SaveLayout()
        {
            NDockingFrameworkState state = new NDockingFrameworkState(m_DockManager);
            state.Format = Nevron.Serialization.PersistencyFormat.Xml;

            // save the document manager and dock manager state
            state.Save("Layout");
        }

        /// <summary>
        /// Without a saved "Layout" file the layout is left as built in code.
        /// </summary>
        public void LoadLayout()
        {
            // load the saved state in a NDockingFrameworkState
            NDockingFrameworkState state = new NDockingFrameworkState(m_DockManager);
            state.Format = Nevron.Serialization.PersistencyFormat.Xml;

            // load the layout of the dock manager
            if (System.IO.File.Exists("Layout"))
                state.Load("Layout");
        }

        /// <summary>
        /// Saves the layout before disposing, so the tabs open at close are the ones restored at
        /// the next start.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // store docking manager and document manager layout
            SaveLayout();

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Index Watch tab.
        /// </summary>
        private void indexToolStripMenuItem_Click(object sender, CommandEventArgs e)
        {
            _indexWatch = IndexWatch.GetInstance(this, _broadcastReceiver, GeneralContracts, _cygvLogger);
            _indexWatch.Dock = DockStyle.Fill;
            NUIDocument ndoc = null;
            bool isExist = false;
            foreach (NUIDocument doc in m_DocMan.Documents.Where(doc => doc.Text == "Index Watch"))
            {
                ndoc = doc;
                isExist = true;
                break;
            }
            if (isExist)
            {
                m_DocMan.ActiveDocument = ndoc;
            }
            else
            {
                NUIDocument document = new NUIDocument("Index Watch", -1, _indexWatch);
                m_DockManager.DocumentManager.AddDocument(document);
            }
           
        }

        /// <summary>
        /// Net Position tab; main_Load clicks this command too, before login.
        /// </summary>
        private void netpositionToolStripMenuitem_Click(object sender, CommandEventArgs e)
        {
            _NetPosition = NetPosition.GetInstance(this, GeneralContracts, _cgvBackendConnection, CygvLogicsets, CygvTradeSets, _cgvBadla, _cygvLogger, _broadcastReceiver);
            _NetPosition.Dock = DockStyle.Fill;
            NUIDocument ndoc = null;
            bool isExist = false;
            foreach (NUIDocument doc in m_DocMan.Documents.Where(doc => doc.Text == "Net Position"))
            {
                ndoc = doc;
                isExist = true;
                break;
            }
            if (isExist)
            {
                m_DocMan.ActiveDocument = ndoc;
            }
            else
            {
                NUIDocument document = new NUIDocument("Net Position", -1, _NetPosition);
                m_DockManager.DocumentManager.AddDocument(document);
            }

        }

        /// <summary>
        /// Opens the contract upload dialog in the last used directory; the upload itself runs in
        /// the FileOk handler.
        /// </summary>
        private void uploadContractMenuItem_Click(object sender, CommandEventArgs e)
        {
            contractFileForUpload.InitialDirectory = quarovel.Properties.Settings.Default.Contractfiledir;
            contractFileForUpload.ShowDialog();
        }

        /// <summary>
        /// Saves the chosen file name and directory, then, after a yes/no confirmation, sends the
        /// file to the backend as a start message, a series of compressed chunks and an end
        /// message, all on the UI thread.
        /// </summary>
        private void contractFileForUpload_FileOk(object sender, CancelEventArgs e)
        {
            quarovel.Properties.Settings.Default.Contractfilename = contractFileForUpload.SafeFileName;
            // The directory is the text before the file name: "<dir>\contract.txt" split on
            // "contract.txt" gives "<dir>\".
            quarovel.Properties.Settings.Default.Contractfiledir = contractFileForUpload.FileName.Split(new string[] { contractFileForUpload.SafeFileName }, StringSplitOptions.None)[0];
            quarovel.Properties.Settings.Default.Save();
            if (MessageBox.Show("You will not be able to carry out any other activity.\nChoose Yes to continue.", Global.Appname,
                MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                byte[] buffer = System.IO.File.ReadAllBytes(contractFileForUpload.FileName);
                // The file name is padded with NUL to 128 characters; compression type '1' is sent
                // with it.
                Contractfileupload cfuFile = new Contractfileupload
                {
                    _Filename = quarovel.Properties.Settings.Default.Contractfilename.PadRight(128, '\0').ToCharArray(),
                    _Compressiontype = '1'
                };
                _cgvBackendConnection.SendFileUploadStart(cfuFile);
                int upperlimit = 0;
                int lowerlimit = 0;
                // Chunks cover the file in order, at most 1500 bytes each: a 4000-byte file goes
                // as 1500, 1500 and 1000 bytes. An empty file sends only the start and end
                // messages.
                while (upperlimit < buffer.Length)
                {
                    if (buffer.Length - upperlimit > 1500)
                        upperlimit = upperlimit + 1500;
                    else
                        upperlimit = buffer.Length;

                    // copy a byte chunk of size 1500 to lvbuffer
                    byte[] lvbuffer = (Enumerable.Repeat((byte)0x00, upperlimit - lowerlimit)).ToArray();
                    Buffer.BlockCopy(buffer, lowerlimit, lvbuffer, 0, upperlimit - lowerlimit);
                    lowerlimit = upperlimit;
                    byte[] encBuffer;
                    // Each chunk is compressed on its own, and the compressed length is what is
                    // sent.
                    Compression.CompressData(lvbuffer, out encBuffer);
                    _cgvBackendConnection.SendFileUpload(encBuffer, encBuffer.Length);
                }
                _cgvBackendConnection.SendFileUploadEnd();
            }
        }

        /// <summary>
        /// Saves the bhavcopy file name and directory the same way as the contract upload, then
        /// loads closing prices from it.
        /// </summary>
        private void bhavcopybrowser_FileOk(object sender, CancelEventArgs e)
        {
            quarovel.Properties.Settings.Default.Bhavcopyfilename = bhavcopybrowser.SafeFileName;
            quarovel.Properties.Settings.Default.Bhavcopydir = bhavcopybrowser.FileName.Split(new string[] { bhavcopybrowser.SafeFileName }, StringSplitOptions.None)[0];
            quarovel.Properties.Settings.Default.Save();
            InitializeBhavcopyForTokens();
        }

        /// <summary>
        /// Opens the bhavcopy dialog in the last used directory.
        /// </summary>
        private void uploadBhavcopyMenuItem_Click(object sender, CommandEventArgs e)
        {
            bhavcopybrowser.InitialDirectory = quarovel.Properties.Settings.Default.Bhavcopydir;
            bhavcopybrowser.ShowDialog();
        }

        /// <summary>
        /// Modal user settings dialog.
        /// </summary>
        private void usertools_Click(object sender, CommandEventArgs e)
        {
            UserSettings usersettings = new UserSettings(this);
            usersettings.ShowDialog();
        }

        /// <summary>
        /// Runs the same handler as the RM limits command, opening the RM Limit tab.
        /// </summary>
        private void nRiskParamsMenuItem_Click(object sender, CommandEventArgs e)
        {
            setRMLimitsToolStripMenuItem.PerformClick();
        }

        /// <summary>
        /// Tbt Screen tab.
        /// </summary>
        private void tbtSnapshotMenuItem_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
        {
            _tbtScreen = Tbtscreen.GetInstance(this, _cgvBackendConnection);
            _tbtScreen.Dock = DockStyle.Fill;
            NUIDocument ndoc = null;
            bool isExist = false;
            foreach (NUIDocument doc in m_DocMan.Documents.Where(doc => doc.Text == "Tbt Screen"))
            {
                ndoc = doc;
                isExist = true;
                break;
            }
            if (isExist)
            {
                m_DocMan.ActiveDocument = ndoc;
            }
            else
            {
                NUIDocument document = new NUIDocument("Tbt Screen", -1, _tbtScreen);
                m_DockManager.DocumentManager.AddDocument(document);
            }

        }
    }
}
