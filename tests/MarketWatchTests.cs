/*
 * Drives the market watch screen by reflection against a Main built by TestHost. A
 * BroadcastReceiver writes into the _latest quote dictionary, and the screen is handed that same
 * dictionary. Quotes are pushed by invoking the multicast receiver's private decoding method on a
 * separate thread, and assertions then poll the grid cells. Each test first clears the screen's
 * static _instance so that GetInstance builds a new screen bound to the test's backend connection.
 * Order tests either talk to a backend process started by TestHost on a local port or check the
 * refusal text that SendOrder returns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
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
    // Loading a Main writes the static Global.Products, and WinForms controls are made here: the
    // class runs in StartTests' collection (xunit's default name for it), so the two never overlap.
    [Collection("Test collection for Tests.StartTests")]
    public class MarketWatchTests
    {
        /// <summary>
        /// xunit makes a new instance of this class for every test, so each test gets its own Main,
        /// quote dictionary and receiver.
        /// </summary>
        readonly Main _main = TestHost.NewMain();
        /// <summary>
        /// Holds the last quote per token. The receiver writes it and the screen reads it, which is
        /// how AddContract can show a quote fed before the contract was added.
        /// </summary>
        readonly Dictionary<int, StBcastData> _latest = new Dictionary<int, StBcastData>();
        readonly BroadcastReceiver _receiver;

        public MarketWatchTests()
        {
            // The receiver is built over Main's general and spread contract tables and the shared
            // _latest dictionary. Its private multicast part is what FeedQuote reaches into.
            _receiver = new BroadcastReceiver(_main.GeneralContracts, _main.SpreadContracts, _latest, new Dictionary<long, StBcastSpread>(), new Dictionary<int, StOhlc>(), 3, new RuntimeVariables[3], null, false);
        }

        /// <summary>
        /// A fresh screen (the singleton is reset) with its window handle, so feed threads post to
        /// it.
        /// </summary>
        MarketWatch NewScreen(BackendConnection backend)
        {
            // The static _instance is set to null first. Without this, GetInstance could hand back
            // a screen from an earlier test, still bound to that test's backend and dictionaries.
            typeof(MarketWatch).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            var screen = MarketWatch.GetInstance(_main, _receiver, new Dictionary<int, StOhlc>(), _latest, _main.GeneralContracts, null, backend);
            // Reading Handle makes WinForms create the window handle if it does not exist yet, so
            // this line both forces the handle into being and checks it.
            Assert.NotEqual(IntPtr.Zero, screen.Handle);
            return screen;
        }

        static T Control<T>(MarketWatch screen, string name)
        {
            return TestHost.Field<T>(screen, name);
        }

        static DataGridViewRow Row(MarketWatch screen, string symbol)
        {
            // Finds the row whose symbol cell equals the given text, or returns null if that
            // contract was never added. The cast assumes the cell holds a string.
            return Control<DataGridView>(screen, "marketWatchDataGridView").Rows.Cast<DataGridViewRow>().FirstOrDefault(r => (string)r.Cells["symbol_MWDGV"].Value == symbol);
        }

        /// <summary>
        /// An F&amp;O quote as the multicast receiver decodes it, on a thread of its own.
        /// </summary>
        void FeedQuote(int token, int ltp, int bid, int ask)
        {
            var multicast = TestHost.Field<MulticastReceiver>(_receiver, "_multicastReceiver");
            // The method is picked by its exact parameter types, NsefoMbpData and int, so this
            // overload is chosen whatever else shares the name.
            var cast = typeof(MulticastReceiver).GetMethod("cast_data_to_cortex_bcast_datastructure", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(NsefoMbpData), typeof(int) }, null);
            // Prices are integers in hundredths: 2612345 is shown as 26123.45. The close is always
            // set 1000 below the last price, so every fed quote yields a change of 10.00. The bid
            // and ask quantities, 65 and 130, are one and two lots of contract 35001.
            var quote = new NsefoMbpData { Token = token, LastTradedPrice = ltp, ClosingPrice = ltp - 1000, buy1 = new NseMbpInformation { Price = bid, Quantity = 65 }, sell1 = new NseMbpInformation { Price = ask, Quantity = 130 } };
            // The decode runs on a new thread and Join waits for it to finish. The screen's own
            // update may still be queued to the UI thread, which is why callers poll.
            var thread = new Thread(() => cast.Invoke(multicast, new object[] { quote, 0 }));
            thread.Start();
            thread.Join();
        }

        [Fact]
        public void AddedContractShowsItsLastQuoteAndTheFeedsNextOnes()
        {
            var screen = NewScreen(new BackendConnection(_main.GeneralContracts));
            // This quote arrives before the contract is on screen, so it lands only in _latest,
            // and AddContract has to read it from there.
            FeedQuote(35001, 2612345, 2612300, 2612400);
            TestHost.Call(screen, "AddContract", _main.GeneralContracts[EXCHANGE.NSEFO][35001]);
            var row = Row(screen, "NIFTY27JANFUT");
            // 2612345 hundredths is shown with two decimals as 26123.45.
            Assert.Equal("26123.45", row.Cells["ltp_MWDGV"].Value);

            FeedQuote(35001, 2613000, 2612900, 2613100);
            // The second quote reaches the row asynchronously, so the test waits for the cell to
            // change instead of asserting at once.
            Assert.True(TestHost.WaitFor(() => (string)row.Cells["ltp_MWDGV"].Value == "26130.00"));
            Assert.Equal("26129.00", row.Cells["bidPrice_MWDGV"].Value);
            Assert.Equal("26131.00", row.Cells["askPrice_MWDGV"].Value);
            // Change is the last price minus the close: 2613000 − 2612000 = 1000 hundredths, shown
            // as 10.00.
            Assert.Equal("10.00", row.Cells["change_MWDGV"].Value);
        }

        [Fact]
        public void AfterBrowseBhavcopyANewRowShowsTheFilesCloseUntilTheFeedGivesOne()
        {
            // Points the private file dialog at the sample bhavcopy CSV, so
            // InitializeBhavcopyForTokens reads closes from that file.
            TestHost.Field<OpenFileDialog>(_main, "bhavcopybrowser").FileName = Path.Combine(TestHost.Root, "001_quarovel", "Res", "foBhavcopy.csv");
            TestHost.Call(_main, "InitializeBhavcopyForTokens");
            var screen = NewScreen(new BackendConnection(_main.GeneralContracts));
            TestHost.Call(screen, "AddContract", _main.GeneralContracts[EXCHANGE.NSEFO][35001]);
            TestHost.Call(screen, "AddContract", _main.GeneralContracts[EXCHANGE.NSEFO][40001]);
            var row = Row(screen, "NIFTY27JANFUT");
            // No quote has been fed yet, so the close cells of both the future and the option come
            // from the file.
            Assert.Equal("26245.60", row.Cells["close_MWDGV"].Value);
            Assert.Equal("431.75", Row(screen, "NIFTY27JAN26000CE").Cells["close_MWDGV"].Value);

            FeedQuote(35001, 2613000, 2612900, 2613100);
            // A fed quote replaces the file's close with the feed's close: 2613000 − 1000 =
            // 2612000, shown as 26120.00.
            Assert.True(TestHost.WaitFor(() => (string)row.Cells["close_MWDGV"].Value == "26120.00"));
        }

        [Fact]
        public void PickersAddContracts()
        {
            var screen = NewScreen(new BackendConnection(_main.GeneralContracts));
            var picker = Control<ContractSearch>(screen, "contractSearch");
            var exchanges = TestHost.Field<ComboBox>(picker, "cboExng");
            // Every exchange listed has Main's tables behind it.
            foreach (var exchange in exchanges.Items.Cast<string>().ToList()) exchanges.SelectedItem = exchange;
            exchanges.SelectedItem = "NSEFO";
            TestHost.Field<ComboBox>(picker, "cboSymbol").SelectedItem = "NIFTY";
            // The click handler is called directly with a null sender.
            TestHost.Call(screen, "addButton_Click", null, EventArgs.Empty);
            Assert.NotNull(Row(screen, "NIFTY27JANFUT"));
            // The spread's expiry selects it through the same unique-key lookup.
            TestHost.Field<ComboBox>(picker, "cboNormOrSpd").SelectedItem = "SPREAD";
            // The picker's chosen contract is read from its private Contract field rather than
            // from the grid.
            Assert.Equal(35002, TestHost.Field<StContract>(picker, "Contract").Tokenspd);

            Control<TextBox>(screen, "searchTextBox").Text = "RELI";
            // Enter in the search box with a partial symbol adds the matching cash contract, token
            // 2885, as a row.
            TestHost.Call(screen, "searchTextBox_KeyDown", null, new KeyEventArgs(Keys.Enter));
            Assert.Equal(2885, Row(screen, "RELIANCE_EQ").Cells["token_MWDGV"].Value);
        }

        [Fact]
        public void SavedColumnLayoutIsAppliedAndAColumnTheGridLacksIsSkipped()
        {
            // Entries are separated by '|' and hold name, visibility and width. The first entry
            // names a column the grid does not have, and the trailing '|' leaves an empty last
            // entry. Loading must skip both and still apply the ltp entry.
            _main.AppSettings.StrategySettings.MarketWatchColumns = "gone_MWDGV,True,50|ltp_MWDGV,False,90|";
            var column = Control<DataGridView>(NewScreen(new BackendConnection(_main.GeneralContracts)), "marketWatchDataGridView").Columns["ltp_MWDGV"];
            Assert.False(column.Visible);
            // Both the hidden state and the width of 90 come from the saved entry.
            Assert.Equal(90, column.Width);
        }

        [Fact]
        public void OrdersOfEachTypeAreConfirmedByTheBackend()
        {
            int port;
            // StartBackend returns the process and the port it listens on. The process is killed
            // in finally, so a failed assert does not leave it running.
            var process = TestHost.StartBackend(out port);
            var received = new List<string>();
            // Output lines are raised off the test thread, hence the lock. The null check in the
            // Contains below allows for a null line.
            process.OutputDataReceived += (s, e) => { lock (received) received.Add(e.Data); };
            try
            {
                var backend = new BackendConnection(_main.GeneralContracts) { IpAddress = "127.0.0.1", Port = port, ExgUserId = "trader1", Passwd = "trade123", NewPasswd = "" };
                var orders = new List<StOrderResponse>();
                backend.PendingOrder += (t, o) => { lock (orders) orders.Add(o); };
                backend.Connect();
                backend.Login();
                // Orders are sent only after the exchange login is confirmed.
                Assert.True(TestHost.WaitFor(() => backend.ExgLoggedIn));

                var screen = NewScreen(backend);
                TestHost.Call(screen, "AddContract", _main.GeneralContracts[EXCHANGE.NSEFO][35001]);
                Control<NumericUpDown>(screen, "priceNumericUpDown").Value = 26123.45m;
                Control<NumericUpDown>(screen, "quantityNumericUpDown").Value = 130;
                // Sends a buy once for each of the first three order types. A null return from
                // SendOrder means the order was not refused.
                for (var type = 0; type < 3; type++)
                {
                    Control<ComboBox>(screen, "orderTypeComboBox").SelectedIndex = type;
                    Assert.Null(TestHost.Call(screen, "SendOrder", 'b'));
                }

                // Confirmations arrive asynchronously as PendingOrder events, so the test waits
                // until all three are in the locked list.
                Assert.True(TestHost.WaitFor(() => { lock (orders) return orders.Count == 3; }));
                Assert.All(orders, o =>
                {
                    Assert.Equal((ushort)OrderStatus.OrderConfirmed, o._Status);
                    Assert.Equal(35001u, o._Token);
                    // The 26123.45 entered on screen goes out in hundredths as 2612345.
                    Assert.Equal(2612345, o._OrderPrice);
                    Assert.Equal(130u, o._OrderQty);
                    Assert.Equal('b', o._OrderType);
                });
                // The highest client order id among the three equals the connection's static
                // UserOrderId.
                Assert.Equal(BackendConnection.UserOrderId, orders.Max(o => o._UniqueClientId));
                lock (received)
                    foreach (var code in new[] { "1110", "1126", "1128" })
                        Assert.Contains(received, l => l != null && l.Contains("<- " + code + " "));
            }
            finally
            {
                process.Kill();
            }
        }

        [Fact]
        public void RefusedOrdersSendNothing()
        {
            var backend = new BackendConnection(_main.GeneralContracts);
            var sent = 0;
            backend.MsgUpdate += (t, m) => sent++;
            var screen = NewScreen(backend);
            var quantity = Control<NumericUpDown>(screen, "quantityNumericUpDown");

            // Each assert satisfies one condition and exposes the next, so together they pin down
            // the order of checks in SendOrder: selection, then quantity, then lot size, then
            // login.
            Assert.Equal("Select a contract in the market watch.", TestHost.Call(screen, "SendOrder", 'b'));
            TestHost.Call(screen, "AddContract", _main.GeneralContracts[EXCHANGE.NSEFO][35001]);
            Assert.Equal("Enter a quantity.", TestHost.Call(screen, "SendOrder", 's'));
            quantity.Value = 100;
            // 100 is not a multiple of 65, while 130 is two lots.
            Assert.Equal("The quantity must be a multiple of the lot size 65.", TestHost.Call(screen, "SendOrder", 's'));
            quantity.Value = 130;
            // This connection was never connected, so once the lot rule passes, the login check is
            // the one that refuses.
            Assert.Equal("Log in to place orders.", TestHost.Call(screen, "SendOrder", 's'));
            // Cash contracts have no lot, so any quantity passes the lot rule.
            TestHost.Call(screen, "AddContract", _main.GeneralContracts[EXCHANGE.NSECASH][2885]);
            quantity.Value = 7;
            Assert.Equal("Log in to place orders.", TestHost.Call(screen, "SendOrder", 'b'));
            // MsgUpdate never fired, so none of the refused orders reached the connection.
            Assert.Equal(0, sent);
        }
    }
}
