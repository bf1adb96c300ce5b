/*
 * Drives the Strategy Watch and Badla reports screens against a backend process started for each
 * test. The constructor builds a fresh Main, starts the backend on a free port and makes a
 * connection to it. It then shows the watch in a form, connects and logs in, and waits for the
 * strategy download before any test runs. The screens are singletons, so their static instance is
 * reset by reflection before each is built. Private editor members are reached through
 * TestHost.Call and Field, and replies are awaited with WaitFor, which pumps the message loop
 * while it polls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CortexUtility;
using DataReceiver;
using quarovel;
using quarovel.Forms;
using quarovel.UserControls;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Strategy Watch and Strategy Trades as main_Load builds them, against the backend stand-in.
    /// </summary>
    public class StrategyTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test has its own Main, backend and
        /// form.
        /// </summary>
        readonly Main _main = TestHost.NewMain();
        readonly Process _backend;
        readonly BackendConnection _connection;
        readonly StrategyWatch _watch;
        readonly Form _form = new Form();

        public StrategyTests()
        {
            int port;
            _backend = TestHost.StartBackend(out port);
            // Must be set before NewWatch hands it to the watch; tests read what the screen adds
            // and removes through this dictionary.
            _main.CygvLogicsets = new Dictionary<long, CydsStrategyLogicset>();
            _connection = Connection(port);
            // Built before Connect and Login, so the watch exists when the login download arrives.
            _watch = NewWatch(_connection);
            _connection.Connect();
            _connection.Login();
            // Fails if _DownloadedStrategies is not set within WaitFor's default 5000 ms.
            Assert.True(TestHost.WaitFor(() => _main._DownloadedStrategies != null));
        }

        public void Dispose()
        {
            _form.Dispose();
            _backend.Kill();
        }

        BackendConnection Connection(int port)
        {
            return new BackendConnection(_main.GeneralContracts) { IpAddress = "127.0.0.1", Port = port, ExgUserId = "trader1", Passwd = "trade123", NewPasswd = "" };
        }

        static void Reset(Type screen)
        {
            // Nulls the private static _instance, so a screen built by an earlier test is not
            // reused.
            screen.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        // Shown in a form, as in Main's tab, so the screen posts to its UI thread and its buttons click.
        StrategyWatch NewWatch(BackendConnection connection)
        {
            Reset(typeof(StrategyWatch));
            // Only Main's contract tables are filled; the data dictionaries are empty.
            var receiver = new BroadcastReceiver(_main.GeneralContracts, _main.SpreadContracts, new Dictionary<int, StBcastData>(), new Dictionary<long, StBcastSpread>(),
                                                 new Dictionary<int, StOhlc>(), 3, new RuntimeVariables[3], null, false);
            var watch = StrategyWatch.GetInstance(_main, _main.GeneralContracts, connection, _main.CygvLogicsets, null, _main.InstrumentWiseListOfSymbols, receiver);
            watch.Dock = DockStyle.Fill;
            // Clearing first leaves only the newest watch in the form when a test builds a second
            // one.
            _form.Controls.Clear();
            _form.Controls.Add(watch);
            _form.Show();
            return watch;
        }

        // NIFTY Jan and Feb futures, bought and sold one to one.
        static CydsStrategyLogicset NiftySpread()
        {
            // Two NSEFO legs, tokens 35001 and 35002, ratio 1 to 1, flags B then S; unused slots
            // of the four-entry arrays are zero. A buy value of -1050 shows in the grid as
            // "-10.50".
            return new CydsStrategyLogicset
            {
                CyExchange = (uint)EXCHANGE.NSEFO, CyStrategy = (uint)Strategy.SPREAD_2LIOC, CyContractCount = 2,
                CyTokens = new uint[] { 35001, 35002, 0, 0 }, CyQtyRation = new uint[] { 1, 1, 0, 0 },
                CyMarketFlag = "00\0\0".ToCharArray(), CyBuySellFlag = "BS\0\0".ToCharArray(),
                CyBuyQty = 65, CyMaxBuyQty = 650, CyBuyValue = -1050, CySellQty = 65, CyMaxSellQty = 650, CySellValue = -950
            };
        }

        DataGridView Grid(Control screen, string name)
        {
            // Searches nested controls; indexing [0] throws if no control has that name.
            return (DataGridView)screen.Controls.Find(name, true)[0];
        }

        void Click(string button)
        {
            ((Button)_watch.Controls.Find(button, true)[0]).PerformClick();
        }

        CydsStrategyLogicset AddFromEditor()
        {
            // Fills the editor through the private LoadEditor and clicks Add; exactly one logicset
            // is expected because each test starts with an empty dictionary.
            TestHost.Call(_watch, "LoadEditor", NiftySpread());
            Click("AddButton");
            Assert.True(TestHost.WaitFor(() => _main.CygvLogicsets.Count == 1));
            return _main.CygvLogicsets.Values.Single();
        }

        object Cell(string column)
        {
            // Row 0 only, since the grid holds at most one logicset in these tests.
            return Grid(_watch, "logicsetDataGridView").Rows[0].Cells[column].Value;
        }

        // Closes the message boxes the screen shows, from another thread, and counts them.
        static void CloseMessageBoxes(Func<bool> until, HashSet<Form> boxes)
        {
            // Runs on its own thread because a message box blocks the thread that opened it. The
            // set counts a box once even when several polls see it before it closes.
            new Thread(() =>
            {
                while (!until())
                {
                    foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                    {
                        lock (boxes) boxes.Add(box);
                        box.BeginInvoke((Action)box.Close);
                    }
                    Thread.Sleep(50);
                }
            }) { IsBackground = true }.Start();
        }

        [Fact]
        public void LogicsetAddedFromEditorComesBackIntoGridAndLogicsets()
        {
            var ls = AddFromEditor();
            // Only the first two token slots are compared.
            Assert.Equal(new uint[] { 35001, 35002 }, ls.CyTokens.Take(2));
            Assert.Equal("BS", new string(ls.CyBuySellFlag, 0, 2));
            Assert.Equal(65u, ls.CyBuyQty);
            Assert.Equal(-1050, ls.CyBuyValue);
            Assert.Equal(ls.CyLogicsetIdx, Cell("index_SWDGV"));
            Assert.Equal("NIFTY27JANFUT, NIFTY27FEBFUT", Cell("legs_SWDGV"));
            Assert.Equal("SPREAD_2LIOC", Cell("strategy_SWDGV"));
            // -1050 from NiftySpread, shown as "-10.50".
            Assert.Equal("-10.50", Cell("buyValue_SWDGV"));
            // A logicset just added from the editor shows as Paused.
            Assert.Equal("Paused", Cell("status_SWDGV"));
        }

        [Fact]
        public void SelectedLogicsetIsModifiedStartedPausedAndDeleted()
        {
            var idx = AddFromEditor().CyLogicsetIdx;
            var grid = Grid(_watch, "logicsetDataGridView");
            // The Modify, Start, Pause and Delete buttons below act on this selected row.
            grid.CurrentCell = grid.Rows[0].Cells[0];

            // A third leg, the NIFTY Jan 26000 call, shown at its strike as Main's table holds it.
            var changed = NiftySpread();
            changed.CyContractCount = 3;
            changed.CyTokens[2] = 40001;
            changed.CyQtyRation[2] = 1;
            changed.CyBuySellFlag[2] = 'B';
            // A Feb call at another strike is not offered for the Jan expiry.
            var feb = _main.GeneralContracts[EXCHANGE.NSEFO][40001];
            feb.Token = 40999; feb.ExpiryDt = "24FEB27"; feb.Strike = 2700000;
            _main.GeneralContracts[EXCHANGE.NSEFO].Add(feb.Token, feb);
            TestHost.Call(_watch, "LoadEditor", changed);
            // Third leg's strike combo box, from the private _cygvLegs array.
            var strikes = TestHost.Field<ComboBox>(TestHost.Field<InstrumentUc[]>(_watch, "_cygvLegs")[2], "strikeCB");
            Assert.Equal("26000", strikes.Text);
            Assert.Single(strikes.Items);
            TestHost.Field<NumericUpDown>(_watch, "buyQtyUpDown").Value = 130;
            Click("ModifyButton");
            // Buy quantity goes from 65 to 130 once the modify has gone through.
            Assert.True(TestHost.WaitFor(() => _main.CygvLogicsets[idx].CyBuyQty == 130));
            Assert.Equal("NIFTY27JANFUT, NIFTY27FEBFUT, NIFTY27JAN26000CE", Cell("legs_SWDGV"));

            // Each click waits for the status cell to change before the next one.
            Click("StartButton");
            Assert.True(TestHost.WaitFor(() => (string)Cell("status_SWDGV") == "Started"));
            Click("PauseButton");
            Assert.True(TestHost.WaitFor(() => (string)Cell("status_SWDGV") == "Paused"));
            Click("DeleteButton");
            // Delete must empty both the dictionary and the grid.
            Assert.True(TestHost.WaitFor(() => _main.CygvLogicsets.Count == 0 && grid.Rows.Count == 0));
        }

        [Fact]
        public void DownloadAfterLoginFillsGrid()
        {
            var ls = AddFromEditor();
            // Starts through the connection rather than the button; the wait confirms the start
            // before logging out.
            _connection.StartLogicset(ls);
            Assert.True(TestHost.WaitFor(() => _main.CygvLogicsets[ls.CyLogicsetIdx]._cyStatus == 1));
            _connection.Logout();

            // A fresh dictionary, connection and watch on the same port, so the logicset can only
            // come back through the download after login.
            _main.CygvLogicsets = new Dictionary<long, CydsStrategyLogicset>();
            var connection = Connection(_connection.Port);
            var watch = NewWatch(connection);
            connection.Connect();
            connection.Login();
            Assert.True(TestHost.WaitFor(() => Grid(watch, "logicsetDataGridView").Rows.Count == 1));
            Assert.Equal(ls.CyLogicsetIdx, _main.CygvLogicsets.Keys.Single());
            Assert.Equal("Started", Grid(watch, "logicsetDataGridView").Rows[0].Cells["status_SWDGV"].Value);
        }

        [Fact]
        public void BadlaOfStartedLogicsetLandsInStrategyTrades()
        {
            // The reports screen is a singleton too; it is reset and added to the form beside the
            // watch.
            Reset(typeof(BadlaReports));
            var badla = new Dictionary<long, CydsBadla>();
            var reports = BadlaReports.GetInstance(_main, _main.GeneralContracts, _connection, _main.CygvLogicsets, null, badla, null, null);
            _form.Controls.Add(reports);
            var ls = AddFromEditor();
            _connection.StartLogicset(ls);
            Assert.True(TestHost.WaitFor(() => _main.CygvLogicsets[ls.CyLogicsetIdx]._cyStatus == 1));

            // Sends a command line to the backend's standard input; the asserts below expect
            // quantity 2 and executed badla "100.00" from it.
            _backend.StandardInput.WriteLine("badla " + ls.CyLogicsetIdx + " 2 2600000 2610000");
            var grid = Grid(reports, "strategyWiseReportDataGridView");
            Assert.True(TestHost.WaitFor(() => grid.Rows.Count == 1));
            Assert.Single(badla);
            Assert.Equal(ls.CyLogicsetIdx, grid.Rows[0].Cells["logicset_SRDGV"].Value);
            Assert.Equal("NIFTY27JANFUT, NIFTY27FEBFUT", grid.Rows[0].Cells["legs_SRDGV"].Value);
            Assert.Equal("Buy", grid.Rows[0].Cells["side_SRDGV"].Value);
            Assert.Equal("100.00", grid.Rows[0].Cells["executedBadla_SRDGV"].Value);
            // The user-defined badla is the logicset's buy value, -1050 shown as "-10.50".
            Assert.Equal("-10.50", grid.Rows[0].Cells["userdefBadla_SRDGV"].Value);
            Assert.Equal(2, grid.Rows[0].Cells["qty_SRDGV"].Value);
            // The stand-in reports what the logicset executed.
            Assert.True(TestHost.WaitFor(() => _main.CygvLogicsets[ls.CyLogicsetIdx].CyBuyExecQty == 2));
        }

        [Fact]
        public void TradingStatusAndSquareOffAnswersAreShown()
        {
            var answers = new List<MessageCode>();
            // Locked because the event may be raised on the connection's thread while the test
            // reads the list.
            _connection.MsgUpdate += (code, text) => { lock (answers) answers.Add(code); };
            var boxes = new HashSet<Form>();
            var done = false;
            // Started before the clicks because each button opens a message box; setting done in
            // the finally block stops the thread even if the wait fails.
            CloseMessageBoxes(() => done, boxes);
            try
            {
                foreach (var button in new[] { "StarttradingButton", "StatusButton", "StoptradingButton", "SquareoffcurrentButton", "SquareoffnearButton", "SquareofffarButton" })
                    Click(button);
                // One box per button, six in all.
                Assert.True(TestHost.WaitFor(() => { lock (boxes) return boxes.Count == 6; }));
            }
            finally { done = true; }
            // Codes from the login download and debug logging are filtered out, leaving the six
            // answers in click order; Start and Status both answer StrategyStartedState.
            Assert.Equal(new[] { MessageCode.StrategyStartedState, MessageCode.StrategyStartedState, MessageCode.StrategyPausedState,
                                 MessageCode.SquareoffCurMonExpContractSuccess, MessageCode.SquareoffNearMonExpContractSuccess, MessageCode.SquareoffFarMonExpContractSuccess },
                         answers.Where(c => c != MessageCode.DebugPacketLog && c != MessageCode.LogicsetDownloadBegin && c != MessageCode.LogicsetDownloadEnd && c != MessageCode.StrategiesDownloadResponse).ToArray());
        }

        [Fact]
        public void TheLinksEndReportedAfterTheWindowIsGoneIsDropped()
        {
            // As the program closes: the window goes, then the listener reports the end of the
            // link on its own thread.
            _form.Dispose();
            Exception error = null;
            var listener = new Thread(() =>
            {
                // Invokes the handler off the UI thread after the form is gone. The test passes
                // only if nothing throws, including the TargetInvocationException that reflection
                // wraps around an error.
                try { TestHost.Call(_watch, "_cygvBackendConnection_MsgUpdate", MessageCode.UserDisconnected, "Connection was forcibly closed"); }
                catch (Exception e) { error = e; }
            });
            listener.Start();
            listener.Join();
            Assert.Null(error);
        }

        [Fact]
        public void EditorRefusesLegCountMissingContractAndZeroQuantity()
        {
            // read returns null for a valid editor and the error text otherwise.
            var checks = TestHost.Field<CheckBox[]>(_watch, "_cygvLegChecks");
            var read = new Func<string>(() =>
            {
                var args = new object[] { new CydsStrategyLogicset() };
                return (string)TestHost.Call(_watch, "ReadEditor", args);
            });
            TestHost.Call(_watch, "LoadEditor", NiftySpread());
            Assert.Null(read());

            checks[0].Checked = checks[1].Checked = false;
            // Both of the spread's legs are now unchecked, leaving none.
            Assert.Equal("A logicset takes 1 to 4 legs.", read());

            // Leg 3 is checked, but NiftySpread leaves token 0 in that slot.
            checks[0].Checked = checks[2].Checked = true;
            Assert.Equal("Leg 3 has no contract.", read());

            checks[2].Checked = false;
            // A zero sell quantity is refused even though the buy quantity is 65.
            TestHost.Field<NumericUpDown>(_watch, "sellQtyUpDown").Value = 0;
            Assert.Equal("Quantities and ratios must be above 0.", read());
        }
    }
}
