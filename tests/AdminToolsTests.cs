/*
 * Drives the admin screens through reflection against a backend process that the first login of
 * each test starts. LogIn connects and waits until the login succeeds or, when a message list is
 * given, until a login failure shows in it. Open clears a screen's private static instance so that
 * GetInstance builds a new one, then shows it in a form that Dispose closes. Most tests type into
 * the screen, call its private save handler, then poll with TestHost.WaitFor until the backend's
 * answer comes back into a grid, a box or a file. The refusal tests use a connection that never
 * connects and check that no message code is raised.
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
using quarovel;
using quarovel.Forms;
using quarovel.UserControls;
using Xunit;

namespace Tests
{
    // Mono's WinForms fails when forms are built on two test threads at once: these run alone.
    [CollectionDefinition("admin tools", DisableParallelization = true)]
    public class AdminToolsCollection { }

    /// <summary>
    /// The Admintools screens against the backend stand-in: RM limits, users, DPR, CTCL, banned
    /// scripts and the contract upload.
    /// </summary>
    [Collection("admin tools")]
    public class AdminToolsTests : IDisposable
    {
        /// <summary>
        /// Passed to every screen as its parent, and supplies the contract tables to the DPR and
        /// banned-script screens.
        /// </summary>
        readonly Main _main = TestHost.NewMain();
        /// <summary>
        /// Every form that Open creates, kept so that Dispose can close it after the backend is
        /// gone.
        /// </summary>
        readonly List<Form> _hosts = new List<Form>();
        /// <summary>
        /// Stays null until the first LogIn, so tests that only check refusals start no process;
        /// after that, every connection in the test shares this one backend.
        /// </summary>
        Process _backend;
        /// <summary>
        /// Set by TestHost.StartBackend through its out parameter, and reused by each later LogIn
        /// in the same test.
        /// </summary>
        int _port;

        // The backend goes first, and the disconnections reach the screens while their forms
        // still have handles to re-post them on.
        public void Dispose()
        {
            // A test that never logged in has no process to kill.
            if (_backend != null)
            {
                _backend.Kill();
                _backend.WaitForExit();
                // The condition never holds, so this only waits out the full timeout, leaving the
                // screens time to take the disconnection while their forms still exist.
                TestHost.WaitFor(() => false, 300);
            }
            // Runs only after that pause, so a screen never receives the disconnection after its
            // form is gone.
            foreach (var f in _hosts) f.Dispose();
        }

        /// <summary>
        /// Returns the connection whether the login succeeded or not, so callers check ExgLoggedIn.
        /// Without a message list only success ends the wait, so a refused login then waits out
        /// WaitFor's whole timeout.
        /// </summary>
        BackendConnection LogIn(string user, string password, List<string> messages = null)
        {
            if (_backend == null) _backend = TestHost.StartBackend(out _port);
            var connection = new BackendConnection(_main.GeneralContracts) { IpAddress = "127.0.0.1", Port = _port, ExgUserId = user, Passwd = password, NewPasswd = "" };
            // Each message is stored as its code name, a space, then the text. The list is locked
            // here and in Seen, so a handler running on another thread and the test's reads never
            // use it at the same time.
            if (messages != null) connection.MsgUpdate += (code, text) => { lock (messages) messages.Add(code + " " + text); };
            connection.Connect();
            connection.Login();
            // The result of the wait is ignored: a login that neither succeeds nor fails in time
            // still returns, and its assertion fails instead.
            TestHost.WaitFor(() => connection.ExgLoggedIn || (messages != null && Seen(messages, MessageCode.LoginFailure.ToString())));
            return connection;
        }

        /// <summary>
        /// A prefix match: the code name alone matches any message of that code, and a code with
        /// its text, such as LoginFailure followed by " UserIsInActive", matches only that reason.
        /// </summary>
        static bool Seen(List<string> messages, string start)
        {
            lock (messages) return messages.Any(m => m.StartsWith(start));
        }

        // A new instance of the singleton screen, shown in a form of its own so that Load runs.
        T Open<T>(params object[] args) where T : Control
        {
            // Without this reset, GetInstance would hand back the screen an earlier test built,
            // along with that test's connection.
            typeof(T).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            // The arguments go to GetInstance unchanged, so they must match its parameters in
            // number, order and type; each screen takes a different order.
            var screen = (T)typeof(T).GetMethod("GetInstance").Invoke(null, args);
            var host = new Form();
            _hosts.Add(host);
            screen.Dock = DockStyle.Fill;
            host.Controls.Add(screen);
            host.Show();
            return screen;
        }

        static DataGridViewRow Row(DataGridView grid, string column, object value)
        {
            // Both sides are compared as strings, so the int 35001 matches a cell holding "35001",
            // and a null cell reads as an empty string. Returns the first matching row, or null
            // when none matches, which lets WaitFor poll until the row appears.
            return grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => Equals(Convert.ToString(r.Cells[column].Value), Convert.ToString(value)));
        }

        // As the user types into the cell; the save ends the edit.
        static void Type(DataGridViewCell cell, string text)
        {
            cell.DataGridView.CurrentCell = cell;
            // Fails the test if the grid refuses the edit, for example on a read-only cell.
            Assert.True(cell.DataGridView.BeginEdit(true));
            // The text lands in the editing control, not in the cell's Value; it becomes the Value
            // only when the edit is committed.
            cell.DataGridView.EditingControl.Text = text;
        }

        [Fact]
        public void RmLimitsSavedComeBackInTheTradersDownload()
        {
            var admin = Open<RmLimits>(_main, LogIn("admin", "admin123"), null);
            var grid = TestHost.Field<DataGridView>(admin, "rmLimitsDataGridView");
            Assert.True(TestHost.WaitFor(() => Row(grid, "userId", "trader1") != null));
            Type(Row(grid, "userId", "trader1").Cells["singleQty"], "500");
            Type(Row(grid, "userId", "trader1").Cells["grossExposure"], "1,000,000");
            // A null result means the save accepted the grid; a refusal comes back as a message
            // string, as the next test shows.
            Assert.Null(TestHost.Call(admin, "SaveRmLimits"));

            // Risk-Vars: the trader sees the limits the admin saved.
            var trader = Open<RmLimits>(_main, LogIn("trader1", "trade123"), null);
            var traderGrid = TestHost.Field<DataGridView>(trader, "rmLimitsDataGridView");
            // The trader's download holds exactly one row, its own, not the whole list the admin
            // sees.
            Assert.True(TestHost.WaitFor(() => traderGrid.Rows.Count == 1));
            Assert.Equal("500", traderGrid.Rows[0].Cells["singleQty"].Value);
            // "1,000,000" was typed with separators; the value comes back as "1000000".
            Assert.Equal("1000000", traderGrid.Rows[0].Cells["grossExposure"].Value);
        }

        [Fact]
        public void RmLimitThatIsNotANumberIsRefusedAndNothingSent()
        {
            // Never connected, and no backend is started, so nothing can reach a server.
            var connection = new BackendConnection(_main.GeneralContracts);
            var sent = new List<MessageCode>();
            connection.MsgUpdate += (code, text) => sent.Add(code);
            var screen = Open<RmLimits>(_main, connection, null);
            // Calls the download handler directly, as if a response had arrived, to fill the grid.
            // The user id is a char array padded with NULs to 11 characters.
            TestHost.Call(screen, "_cygvBackendConnection_RmLimitUpdate", MessageCode.RmLimitsDownloadResponse, new CydsRmLimits { CyUserId = "trader1".PadRight(11, '\0').ToCharArray() });
            var grid = TestHost.Field<DataGridView>(screen, "rmLimitsDataGridView");
            Type(grid.Rows[0].Cells["lossLimit"], "12x");
            // Drops the codes that the simulated download raised, so only what the save raises is
            // counted.
            sent.Clear();

            var refusal = (string)TestHost.Call(screen, "SaveRmLimits");

            // The refusal names the column's caption, the user and the text exactly as typed.
            Assert.Equal("Loss Limit of trader1 is not a number: 12x", refusal);
            Assert.Empty(sent);
        }

        [Fact]
        public void UserAddedCanLogInAndOneDeactivatedCannot()
        {
            // FrmAddUser takes the connection as its third argument, unlike RmLimits, which takes
            // it second.
            var screen = Open<FrmAddUser>(_main, null, LogIn("admin", "admin123"));
            var grid = TestHost.Field<DataGridView>(screen, "usersDataGridView");
            Assert.True(TestHost.WaitFor(() => Row(grid, "userId", "user1") != null));
            TestHost.Field<TextBox>(screen, "userIdTBox").Text = "newbie";
            TestHost.Field<TextBox>(screen, "passwordTBox").Text = "new123";
            TestHost.Field<TextBox>(screen, "userNameTBox").Text = "New Trader";
            TestHost.Field<TextBox>(screen, "userTypeTBox").Text = "T";
            TestHost.Field<TextBox>(screen, "proCliTBox").Text = "1";
            // The status box holds enum names as strings, not enum values.
            TestHost.Field<ComboBox>(screen, "statusCbox").SelectedItem = UserStatus.Active.ToString();
            Assert.Null(TestHost.Call(screen, "SaveUser"));
            // The save does not refresh the grid; the reload asks the backend for the list again.
            TestHost.Call(screen, "reloadBtn_Click", null, EventArgs.Empty);
            Assert.True(TestHost.WaitFor(() => Row(grid, "userId", "newbie") != null));
            Assert.Equal("New Trader", Row(grid, "userId", "newbie").Cells["userName"].Value);
            // A second connection to the same backend, logging in with the new credentials.
            Assert.True(LogIn("newbie", "new123").ExgLoggedIn);

            // Selecting the user brings its record into the boxes; saved as deactivated, its login is refused.
            grid.CurrentCell = Row(grid, "userId", "newbie").Cells["userId"];
            // Selecting the row filled the boxes, including the password, so the later save keeps
            // it.
            Assert.Equal("new123", TestHost.Field<TextBox>(screen, "passwordTBox").Text);
            TestHost.Field<ComboBox>(screen, "statusCbox").SelectedItem = UserStatus.InactiveByAdmin.ToString();
            Assert.Null(TestHost.Call(screen, "SaveUser"));
            TestHost.Call(screen, "reloadBtn_Click", null, EventArgs.Empty);
            // The status cell holds the enum value, not its name. The ?. lets the check return
            // false while the row is missing during the reload, so WaitFor keeps polling.
            Assert.True(TestHost.WaitFor(() => Equals(Row(grid, "userId", "newbie")?.Cells["status"].Value, UserStatus.InactiveByAdmin)));
            var messages = new List<string>();
            // The list lets the refusal end the wait early instead of waiting out the timeout.
            Assert.False(LogIn("newbie", "new123", messages).ExgLoggedIn);
            Assert.True(Seen(messages, MessageCode.LoginFailure + " UserIsInActive"));
        }

        [Fact]
        public void OwnStatusIsShownAndChangedByDeactivateAndActivate()
        {
            var screen = Open<FrmAddUser>(_main, null, LogIn("admin", "admin123"));
            var label = TestHost.Field<Label>(screen, "ownStatusLbl");
            // The label text ends in a space and the status name once the backend has answered
            // with the admin's own status.
            Assert.True(TestHost.WaitFor(() => label.Text.EndsWith(" " + UserStatus.Admin)));
            TestHost.Call(screen, "deactivateBtn_Click", null, EventArgs.Empty);
            Assert.True(TestHost.WaitFor(() => label.Text.EndsWith(" " + UserStatus.IdleByOwn)));
            // Activating yields Active, not the Admin status shown at first.
            TestHost.Call(screen, "activateBtn_Click", null, EventArgs.Empty);
            Assert.True(TestHost.WaitFor(() => label.Text.EndsWith(" " + UserStatus.Active)));
        }

        [Fact]
        public void UserWithoutIdOrPasswordOrWithAPlainProCliIsRefusedAndNothingSent()
        {
            var connection = new BackendConnection(_main.GeneralContracts);
            var sent = new List<MessageCode>();
            connection.MsgUpdate += (code, text) => sent.Add(code);
            // GetInstance is called without Open, so the screen has no form and is never shown;
            // clearing the instance right after keeps later tests from receiving this screen.
            var screen = (FrmAddUser)typeof(FrmAddUser).GetMethod("GetInstance").Invoke(null, new object[] { _main, null, connection });
            typeof(FrmAddUser).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            var id = TestHost.Field<TextBox>(screen, "userIdTBox");
            var password = TestHost.Field<TextBox>(screen, "passwordTBox");
            var proCli = TestHost.Field<TextBox>(screen, "proCliTBox");

            // Each pass first refills all three boxes with valid values, then blanks only one with
            // a single space, so each refusal comes from that box alone. A lone space counts as
            // missing.
            foreach (var box in new[] { id, password })
            {
                id.Text = "newbie"; password.Text = "new123"; proCli.Text = "1";
                box.Text = " ";
                Assert.Equal("A user needs a user id and a password.", TestHost.Call(screen, "SaveUser"));
            }
            id.Text = "newbie"; password.Text = "new123"; proCli.Text = "pro";
            Assert.Equal("Pro/Cli is not a number: pro", TestHost.Call(screen, "SaveUser"));
            // No code was raised by any of the three refusals.
            Assert.Empty(sent);
        }

        [Fact]
        public void DprSavedComesBack()
        {
            var screen = Open<DprSettings>(_main, null, LogIn("admin", "admin123"), _main.GeneralContracts);
            var grid = TestHost.Field<DataGridView>(screen, "DprLimitDataGridView");
            // The values follow the grid's column order; the symbol cell is left empty.
            grid.Rows.Add(1, EXCHANGE.NSEFO.ToString(), 35001, "", "240.5", "260", "650");
            TestHost.Call(screen, "saveBtn_Click", null, EventArgs.Empty);

            // The wait ends only when the backend's reload fills in the symbol of token 35001,
            // which the typed row did not have.
            Assert.True(TestHost.WaitFor(() => Row(grid, "TradingSymbol", _main.GeneralContracts[EXCHANGE.NSEFO][35001].UniqueSymbolPerExchange) != null));
            var row = Row(grid, "Token", 35001);
            // The prices come back with four decimals, and the quantity comes back as typed.
            Assert.Equal(new object[] { "240.5000", "260.0000", "650" }, new[] { row.Cells["lDpr"].Value, row.Cells["rDpr"].Value, row.Cells["maxSingleQty"].Value });
        }

        [Fact]
        public void CtclLimitSavedComesBack()
        {
            var screen = Open<CtclLimit>(_main, LogIn("admin", "admin123"), null);
            var code = TestHost.Field<ComboBox>(screen, "CtclCodeCbox");
            // A code that is not in the list; it appears among the items only once the saved limit
            // comes back.
            code.Text = "CT9";
            foreach (var box in new[] { "SingleOrderValTBox", "BuyTurnoverTBox", "SellTurnoverTBox", "OverallQtyTbox", "LossLimitTBox", "BadPriceTBox" })
                TestHost.Field<TextBox>(screen, box).Text = "7";
            // Typed with a thousands separator, the quantity is stored as 1200.
            TestHost.Field<TextBox>(screen, "SingleOrdQtyTBox").Text = "1,200";
            TestHost.Call(screen, "SaveCtclLimitBtn_Click", null, EventArgs.Empty);

            Assert.True(TestHost.WaitFor(() => code.Items.Contains("CT9")));
            // The screen keeps the details by code in a private dictionary, which the reply
            // filled.
            Assert.Equal(1200UL, TestHost.Field<Dictionary<string, CydsCtclLimitDetails>>(screen, "_ctclLimits")["CT9"].SingleOrdQty);
        }

        [Fact]
        public void BannedScriptAddedComesBackInANewDownload()
        {
            var connection = LogIn("admin", "admin123");
            var screen = Open<Mwpl>(_main, null, null, connection);
            TestHost.Field<ContractSearch>(screen, "contractSearch1").Contract = _main.GeneralContracts[EXCHANGE.NSEFO][35021];
            TestHost.Call(screen, "addBtn_Click", null, EventArgs.Empty);

            // A new screen on the same connection, whose own download must contain the script the
            // first screen added.
            var again = Open<Mwpl>(_main, null, null, connection);
            var grid = TestHost.Field<DataGridView>(again, "bannedInstDataGridView");
            Assert.True(TestHost.WaitFor(() => grid.Rows.Count == 1));
            // The token cell holds an int, so it is compared with an int.
            Assert.Equal(35021, grid.Rows[0].Cells["token_dgv"].Value);
        }

        [Fact]
        public void UploadedContractFileArrivesByteForByte()
        {
            var connection = LogIn("admin", "admin123");
            // Main's upload handler sends through this private field, so it must hold the
            // connection that is logged in.
            typeof(Main).GetField("_cgvBackendConnection", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(_main, connection);
            // A contract file of the Res/ format with many contracts, so it goes in several chunks.
            var lines = File.ReadAllLines(Path.Combine(TestHost.Root, "001_quarovel", "Res", "contract.txt")).ToList();
            // The fixed seed makes the generated file the same on every run.
            var random = new Random(7);
            for (int i = 0; i < 400; i++)
            {
                // Copies the real file's lines in turn, skipping the first: the index runs from 1
                // to Count - 1. With 11 lines, i = 12 takes index 1 + 12 % 10 = 3. Field 0 gets a
                // unique number from 40000 upwards, and fields 6 and 7 get seeded random values.
                var f = lines[1 + i % (lines.Count - 1)].Split('|');
                f[0] = (40000 + i).ToString();
                f[6] = (1485354600 + random.Next(0, 9000000)).ToString();
                f[7] = (random.Next(1500, 3000) * 1000).ToString();
                lines.Add(string.Join("|", f));
            }
            // A random name keeps runs that share the temp folder from reading each other's files.
            var name = "contract_upload_" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".txt";
            var file = Path.Combine(Path.GetTempPath(), "upload-src", name);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllLines(file, lines);
            var dialog = TestHost.Field<OpenFileDialog>(_main, "contractFileForUpload");
            dialog.FileName = file;
            // Where the file should land after the upload: same name, in a sibling "uploads"
            // folder.
            var arrived = Path.Combine(Path.GetTempPath(), "uploads", name);

            // The confirmation box is answered Yes from another thread.
            var answer = new Thread(() =>
            {
                // Polls every 20 ms, 250 times, so for about five seconds; if no modal form shows
                // up, the thread ends without answering.
                for (int i = 0; i < 250; i++)
                {
                    Thread.Sleep(20);
                    var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                    if (box == null) continue;
                    // BeginInvoke sets the result on the box's own thread; giving a modal form a
                    // DialogResult closes it.
                    box.BeginInvoke(new MethodInvoker(() => box.DialogResult = DialogResult.Yes));
                    return;
                }
            });
            answer.Start();
            // Blocks on this thread inside the confirmation box until the other thread answers it.
            TestHost.Call(_main, "contractFileForUpload_FileOk", null, new System.ComponentModel.CancelEventArgs());
            answer.Join();

            // Waits for the sizes to match as well, since the file can exist while it is still
            // being written.
            Assert.True(TestHost.WaitFor(() => File.Exists(arrived) && new FileInfo(arrived).Length == new FileInfo(file).Length));
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(arrived));
            File.Delete(arrived);
        }
    }
}
