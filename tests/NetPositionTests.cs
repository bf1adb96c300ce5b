/*
 * Checks Main's net position, MTM and user settings paths by wiring together by hand the pieces
 * that main_Load would join. The first two tests start a backend process, log in, place orders
 * with PlaceNormalOrder, and have the backend fill them through commands written to its standard
 * input. Fills reach Main through its private _cgvBackendConnection_TradeUpdate, which each test
 * attaches to the connection's TradeUpdate event. The third test saves settings through
 * UserSettings into a temporary file and reads them back into a second Main. Private members are
 * read and set by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using CortexUtility;
using DataReceiver;
using quarovel;
using quarovel.Forms;
using quarovel.UserControls;
using Xunit;

namespace Tests
{
    public class NetPositionTests
    {
        /// <summary>
        /// Uses the runtime type of target, so target must not be null. Static fields go through
        /// the overload that takes the type.
        /// </summary>
        static void SetField(object target, string field, object value)
        {
            SetField(target, target.GetType(), field, value);
        }

        static void SetField(object target, Type type, string field, object value)
        {
            // The flags cover static and instance, public and non-public fields, so the same
            // helper clears a static singleton when target is null.
            type.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        static string Cell(DataGridView grid, string column)
        {
            // Reads the first row only, since these tests put a single contract in the grid.
            return Convert.ToString(grid.Rows[0].Cells[column].Value);
        }

        [Fact]
        public void TradesFromTheBackendGiveNetPositionAndMtmAgainstTheLivePrice()
        {
            int port;
            var backend = TestHost.StartBackend(out port);
            try
            {
                // NetPosition keeps a static _instance. Clearing it makes the menu handler build a
                // new screen for this Main.
                SetField(null, typeof(NetPosition), "_instance", null);
                // The pieces main_Load joins: records, the backend link with Main's trade handler,
                // the receiver, the net position from its menu item.
                var main = TestHost.NewMain();
                // Main's record and trade tables start as empty dictionaries, and the forwarded
                // trade handler fills them.
                main.CygvInstrumentRecords = new Dictionary<EXCHANGE, Dictionary<int, CydsInstrumentRecord>>();
                main.CygvTradeSets = new Dictionary<int, Dictionary<long, Dictionary<uint, CydsTrade>>>();
                main.Trades = new Dictionary<long, Dictionary<uint, CydsTrade>>();
                // A cost rate of 100 is given for NSEFO only; the TotalCost check below is derived
                // from it.
                main.AppSettings.StrategySettings.Cost = new SerializableDictionary<string, decimal> { { "NSEFO", 100m } };
                var receiver = new BroadcastReceiver(main.GeneralContracts, main.SpreadContracts, new Dictionary<int, StBcastData>(), new Dictionary<long, StBcastSpread>(), new Dictionary<int, StOhlc>(), 3, new RuntimeVariables[3], null, false);
                SetField(main, "_broadcastReceiver", receiver);
                var connection = new BackendConnection(main.GeneralContracts) { IpAddress = "127.0.0.1", Port = port, ExgUserId = "trader1", Passwd = "trade123", NewPasswd = "" };
                SetField(main, "_cgvBackendConnection", connection);
                connection.TradeUpdate += (t, trade) => TestHost.Call(main, "_cgvBackendConnection_TradeUpdate", t, trade);
                // Calling the menu handler creates the net position screen and stores it in Main's
                // _NetPosition field.
                TestHost.Call(main, "netpositionToolStripMenuitem_Click", null, null);
                var netPosition = TestHost.Field<NetPosition>(main, "_NetPosition");
                var grid = TestHost.Field<DataGridView>(netPosition, "instrumentWiseReportDataGridView");

                var confirmed = 0;
                connection.PendingOrder += (t, order) => confirmed++;
                connection.Connect();
                connection.Login();
                Assert.True(TestHost.WaitFor(() => connection.ExgLoggedIn));

                // Buy 130 NIFTY Jan at 26100.00, sell 65 at 26150.00, both filled.
                connection.PlaceNormalOrder((uint)EXCHANGE.NSEFO, "trader1", 'l', 1, "NIFTY27JANFUT", 35001, 'b', 130, 0, 2610000);
                connection.PlaceNormalOrder((uint)EXCHANGE.NSEFO, "trader1", 'l', 2, "NIFTY27JANFUT", 35001, 's', 65, 0, 2615000);
                // Both orders must be confirmed before fills are asked for.
                Assert.True(TestHost.WaitFor(() => confirmed == 2));
                // Each line is a command to the backend process. "fill" with an order number and
                // no quantity fills the whole of that order.
                backend.StandardInput.WriteLine("fill 1");
                backend.StandardInput.WriteLine("fill 2");
                // Each poll runs DisplayNetPosition again and waits until it returns null and the
                // sell fill has reached Main's TotalSellQty.
                Assert.True(TestHost.WaitFor(() => TestHost.Call(netPosition, "DisplayNetPosition") == null && main.TotalSellQty == 65));

                // The contract is registered with the receiver, so its live price reaches Main.
                var registered = (System.Collections.IDictionary)TestHost.Field<object>(TestHost.Field<object>(receiver, "_multicastReceiver"), "_cygvRegisteredSymbols");
                Assert.True(registered.Contains(35001));
                // Calling the broadcast handler directly sets the live price, 26123.45, that the
                // unrealized P&L is marked against.
                TestHost.Call(main, "_broadcastReceiver_BcastDataUpdate", new StBcastData { Exchange = EXCHANGE.NSEFO, Token = 35001, LastTradePrice = 2612345 });
                TestHost.Call(netPosition, "DisplayNetPosition");

                Assert.Equal("NIFTY27JANFUT", Cell(grid, "symbol_NPDGV"));
                Assert.Equal("130", Cell(grid, "buyQty_NPDGV"));
                Assert.Equal("26100.00", Cell(grid, "avgBuyPrice_NPDGV"));
                Assert.Equal("26150.00", Cell(grid, "avgSellPrice_NPDGV"));
                // Net quantity is bought minus sold: 130 − 65 = 65.
                Assert.Equal("65", Cell(grid, "netQty_NPDGV"));
                // Realized P&L covers the 65 matched: 65 × (26150 − 26100) = 3,250.00.
                Assert.Equal("3,250.00", Cell(grid, "realizedPl_NPDGV"));
                // Unrealized P&L is the open 65 bought at 26100 marked at 26123.45: 65 × 23.45 =
                // 1,524.25.
                Assert.Equal("1,524.25", Cell(grid, "unrealizedPl_NPDGV"));
                // Cost: 100 a crore of 130 × 26100 + 65 × 26150 = 5092750 turnover is 50.9275.
                Assert.Equal(50.9275m, main.TotalCost);
                // Mtm is realized plus unrealized less cost, 4723.3225. It is compared to six
                // decimals because it is a double.
                Assert.Equal(3250 + 1524.25 - 50.9275, main.Mtm, 6);

                var mtmWindow = frmPortfolioMtm.Instance(main, main.GeneralContracts);
                TestHost.Call(mtmWindow, "DisplayTotals");
                // The MTM window shows the same total rounded to two places with a thousands
                // separator.
                Assert.Equal("4,723.32", TestHost.Field<Label>(mtmWindow, "mtmValueLabel").Text);
                Assert.Equal("65", TestHost.Field<Label>(mtmWindow, "sellQtyValueLabel").Text);
                mtmWindow.Dispose();
            }
            finally
            {
                backend.Kill();
            }
        }

        [Fact]
        public void AfterLogoutAndLoginTheTotalsComeBackFromTheTradesThatFollow()
        {
            int port;
            var backend = TestHost.StartBackend(out port);
            try
            {
                var main = TestHost.NewMain();
                main.CygvInstrumentRecords = new Dictionary<EXCHANGE, Dictionary<int, CydsInstrumentRecord>>();
                main.CygvTradeSets = new Dictionary<int, Dictionary<long, Dictionary<uint, CydsTrade>>>();
                main.Trades = new Dictionary<long, Dictionary<uint, CydsTrade>>();
                // A window of its own, so the link's events are posted to it as to the program's.
                Assert.NotEqual(IntPtr.Zero, main.Handle);
                var connection = new BackendConnection(main.GeneralContracts) { IpAddress = "127.0.0.1", Port = port, ExgUserId = "trader1", Passwd = "trade123", NewPasswd = "" };
                // Both events go to Main's private handlers by name. The login handler is what
                // sets the UserLoggedIn that the waits below poll.
                connection.LoginSuccess += (t, user) => TestHost.Call(main, "_cgvBackendConnection_LoginSuccess", t, user);
                connection.TradeUpdate += (t, trade) => TestHost.Call(main, "_cgvBackendConnection_TradeUpdate", t, trade);
                // Returns the total bought quantity of token 35001 from Main's NSEFO instrument
                // records, or 0 until a trade has created the record.
                Func<uint> bought = () =>
                {
                    var records = main.CygvInstrumentRecords.ContainsKey(EXCHANGE.NSEFO) ? main.CygvInstrumentRecords[EXCHANGE.NSEFO] : null;
                    return records != null && records.ContainsKey(35001) ? records[35001].CyTotalBuyQty : 0;
                };
                var confirmed = false;
                connection.PendingOrder += (t, order) => confirmed = true;
                connection.Connect();
                connection.Login();
                Assert.True(TestHost.WaitFor(() => main.UserLoggedIn));
                connection.PlaceNormalOrder((uint)EXCHANGE.NSEFO, "trader1", 'l', 1, "NIFTY27JANFUT", 35001, 'b', 130, 0, 2610000);
                Assert.True(TestHost.WaitFor(() => confirmed));
                backend.StandardInput.WriteLine("fill 1");
                // The fill has reached Main once the bought total is 130.
                Assert.True(TestHost.WaitFor(() => bought() == 130));

                connection.Logout();
                // Waits until the connection reports that the exchange session has ended.
                Assert.True(TestHost.WaitFor(() => !connection.ExgLoggedIn));
                // Cleared by hand so that the next wait only passes once the second login's
                // handler has set it again.
                main.UserLoggedIn = false;
                connection.Connect();
                connection.Login();
                Assert.True(TestHost.WaitFor(() => main.UserLoggedIn));
                // After the second login the bought total for the contract reads 130.
                Assert.True(TestHost.WaitFor(() => bought() == 130));
            }
            finally
            {
                backend.Kill();
            }
        }

        [Fact]
        public void UserSettingsComeBackAsMainLoadReadsThem()
        {
            // Under the test host Application.StartupPath is the SDK's folder, so the settings
            // go to a file of the test's own.
            var file = Path.GetTempFileName();
            // Properties.Settings is internal to the program.
            var type = typeof(Main).Assembly.GetType("quarovel.Properties.Settings");
            // Settings.Default is the program's shared settings object. Its IndexList is kept here
            // so that finally can restore it, because SaveSettings writes to it.
            var defaults = type.GetProperty("Default").GetValue(null);
            var indexList = type.GetProperty("IndexList").GetValue(defaults);
            try
            {
                var main = TestHost.NewMain();
                var settings = new UserSettings(main);
                // Redirects the private settings path to the temporary file.
                SetField(settings, "_cygvSettingsFile", file);
                TestHost.Field<DateTimePicker>(settings, "nearMonthPicker").Value = new DateTime(2027, 2, 23);
                var costs = TestHost.Field<DataGridView>(settings, "costDataGridView");
                // The cost is entered as text in the second row, and SaveSettings parses it.
                costs.Rows[1].Cells["cost_USDGV"].Value = "250.5";
                TestHost.Field<CheckBox>(settings, "showMtmWindowCheckBox").Checked = true;
                TestHost.Field<TextBox>(settings, "indexListTextBox").Text = "Nifty 50,Nifty Bank";
                // A null return from SaveSettings means it reported no error.
                Assert.Null(TestHost.Call(settings, "SaveSettings"));

                var next = TestHost.NewMain();
                var appSettings = next.AppSettings;
                // XmlRead takes the settings by ref, so the object it loads is assigned back to
                // next.AppSettings.
                Global.XmlRead(ref appSettings, file);
                next.AppSettings = appSettings;
                // This method turns AppSettings into Main's NearMonth, Cost and ShowHideMtmBox
                // values.
                TestHost.Call(next, "InitializeVariousTablesNeededFromDatabase");
                Assert.Equal("FEB27", next.NearMonth);
                // The cost is looked up under the key shown in the same row of the grid.
                Assert.Equal(250.5m, next.Cost[(string)costs.Rows[1].Cells["key_USDGV"].Value]);
                Assert.True(next.ShowHideMtmBox);
                // The index list is stored in Settings.Default rather than in the file.
                Assert.Equal("Nifty 50,Nifty Bank", type.GetProperty("IndexList").GetValue(defaults));

                // A cost that is not a number is refused and nothing is written.
                var written = File.ReadAllText(file);
                costs.Rows[0].Cells["cost_USDGV"].Value = "abc";
                TestHost.Field<CheckBox>(settings, "showMtmWindowCheckBox").Checked = false;
                Assert.Contains("not a number", (string)TestHost.Call(settings, "SaveSettings"));
                // The file is unchanged, including the cleared check box, so the cost check runs
                // before anything is written.
                Assert.Equal(written, File.ReadAllText(file));
            }
            finally
            {
                File.Delete(file);
                type.GetProperty("IndexList").SetValue(defaults, indexList);
                // Puts back the earlier IndexList and saves it, so the stored user settings end as
                // they were before the test.
                type.GetMethod("Save").Invoke(defaults, null);
            }
        }
    }
}
