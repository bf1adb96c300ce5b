/*
 * Exercises BackendConnection and the login dialogs against a backend process that each test
 * starts in its constructor and kills in Dispose. Because xUnit builds a new instance per test,
 * every test gets a fresh process, port and connection. Connection messages arrive on the
 * connection's own threads, so they are collected under a lock and taken one by one by code with
 * Next. Further tests cover a connection reset in the middle of a packet and a message raised off
 * the UI thread reaching both the message list and the day's log file. The collection attribute
 * keeps these tests from running in parallel with others that share it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CortexUtility;
using quarovel;
using quarovel.Forms;
using quarovel.UserControls;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The backend link from the login dialog: BackendConnection against the backend stand-in.
    /// </summary>
    [Collection("log file")]
    public class LoginTests : IDisposable
    {
        /// <summary>
        /// The process TestHost started for this test. It is killed in Dispose unless it has
        /// already exited.
        /// </summary>
        readonly System.Diagnostics.Process _backend;
        readonly int _port;
        /// <summary>
        /// Starts with empty contract tables, since login needs none.
        /// </summary>
        readonly BackendConnection _connection = new BackendConnection(new Dictionary<EXCHANGE, Dictionary<int, StContract>>());
        /// <summary>
        /// Every MsgUpdate raised during the test, in arrival order. It is locked on itself because
        /// raisers and readers run on different threads.
        /// </summary>
        readonly List<Tuple<MessageCode, string>> _messages = new List<Tuple<MessageCode, string>>();

        public LoginTests()
        {
            _backend = TestHost.StartBackend(out _port);
            // The handler is attached before any Connect, so no message can be missed.
            _connection.MsgUpdate += (code, text) => { lock (_messages) _messages.Add(Tuple.Create(code, text)); };
        }

        public void Dispose()
        {
            if (!_backend.HasExited) _backend.Kill();
        }

        /// <summary>
        /// Waits for a message with the code, in whatever order the threads raise them, and takes
        /// it.
        /// </summary>
        string Next(MessageCode code)
        {
            // Stays null if WaitFor times out, so callers fail on Assert.NotNull.
            string text = null;
            TestHost.WaitFor(() =>
            {
                lock (_messages)
                {
                    var m = _messages.FirstOrDefault(x => x.Item1 == code);
                    if (m == null) return false;
                    // The match is removed, so asking twice for the same code needs two messages
                    // of that code.
                    _messages.Remove(m);
                    text = m.Item2;
                    return true;
                }
            });
            return text;
        }

        void Login(string user, string password, string newPassword = "")
        {
            _connection.IpAddress = "127.0.0.1";
            _connection.Port = _port;
            _connection.ExgUserId = user;
            _connection.Passwd = password;
            _connection.NewPasswd = newPassword;
            // Connect runs before Login on every call, so each Login in a test opens a fresh link.
            _connection.Connect();
            _connection.Login();
        }

        [Fact]
        public void LoginRaisesLoginSuccessWithTheUsersRecordThenLogout()
        {
            var users = new BlockingCollection<CydsUsers>();
            _connection.LoginSuccess += (code, user) => users.Add(user);
            Login("trader1", "trade123");
            CydsUsers record;
            // Waits up to 5000 ms for the event, which is raised on another thread.
            Assert.True(users.TryTake(out record, 5000));
            // CyUserId is a fixed char array padded with NULs, hence the Trim.
            Assert.Equal("trader1", new string(record.CyUserId).Trim('\0'));
            Assert.Equal('T', record.CyUserType);
            Assert.True(_connection.ExgLoggedIn);
            Assert.Contains("backend", _connection.BackendVersion);

            _connection.Logout();
            // Logout is answered asynchronously. Next finds LogoutSuccess whether or not it
            // arrived before the disconnect.
            Assert.NotNull(Next(MessageCode.LogoutSuccess));
            // The backend ends the session, so the status goes offline.
            Assert.NotNull(Next(MessageCode.UserDisconnected));
            Assert.False(_connection.ExgLoggedIn);
        }

        [Fact]
        public void WrongPasswordAndSecondLoginAreRefused()
        {
            Login("trader1", "wrong");
            Assert.NotNull(Next(MessageCode.LoginFailure));
            Assert.False(_connection.ExgLoggedIn);

            var other = new BackendConnection(new Dictionary<EXCHANGE, Dictionary<int, StContract>>()) { IpAddress = "127.0.0.1", Port = _port, ExgUserId = "user1", Passwd = "user123", NewPasswd = "" };
            other.Connect();
            other.Login();
            // user1 is now held by a second connection, so the next login as user1 on _connection
            // must be turned away.
            Assert.True(TestHost.WaitFor(() => other.ExgLoggedIn));
            Login("user1", "user123");
            Assert.NotNull(Next(MessageCode.UserAlreadyLoggedin));
        }

        [Fact]
        public void NewPasswordGivenAtLoginReplacesTheOldOne()
        {
            Login("user1", "user123", "fresh1");
            Assert.True(TestHost.WaitFor(() => _connection.ExgLoggedIn));
            _connection.Logout();
            // After logout, the backend ends the link, so each later Login reconnects.
            Assert.NotNull(Next(MessageCode.UserDisconnected));
            Login("user1", "user123");
            // The old password fails once fresh1 has replaced it, and the backend drops the link
            // after the failure.
            Assert.NotNull(Next(MessageCode.LoginFailure));
            Assert.NotNull(Next(MessageCode.UserDisconnected));
            Login("user1", "fresh1");
            Assert.True(TestHost.WaitFor(() => _connection.ExgLoggedIn));
        }

        /// <summary>
        /// Clicks Login on the dialog with the given fields and returns the message boxes it
        /// showed, closing each.
        /// </summary>
        static List<string> ClickLogin(BackendLogin dialog, string address, string port, string user, string password)
        {
            var fields = new[] { "ipAddressTextBox", "portTextBox", "userIdTextBox", "passwordTextBox" };
            var values = new[] { address, port, user, password };
            // Fills the four text boxes by name in order, pairing each with the value at the same
            // index.
            for (var i = 0; i < fields.Length; i++) TestHost.Field<TextBox>(dialog, fields[i]).Text = values[i];
            // Boxes runs the click and collects the text of every message box it raised, closing
            // each one.
            return TestHost.Boxes(() => TestHost.Call(dialog, "loginButton_Click", null, EventArgs.Empty));
        }

        [Fact]
        public void IdleReLoginEndsTheLiveSessionAndLogsTheUserInAgain()
        {
            var logins = 0;
            _connection.LoginSuccess += (code, user) => logins++;
            Login("trader1", "trade123");
            // Counting events lets the test tell the first login from the one that the idle dialog
            // makes.
            Assert.True(TestHost.WaitFor(() => logins == 1));

            var main = TestHost.NewMain();
            var dialog = new UserInactiveReLogin(main, _connection);
            TestHost.Field<TextBox>(dialog, "passwordTextBox").Text = "trade123";
            TestHost.Call(dialog, "loginButton_Click", null, EventArgs.Empty);
            // A second LoginSuccess on the same connection shows that the dialog logged in again.
            Assert.True(TestHost.WaitFor(() => logins == 2));
            Assert.True(_connection.ExgLoggedIn);
            // The live session was logged out, not dropped.
            Assert.NotNull(Next(MessageCode.LogoutSuccess));
            // Main keeps the password that was typed into the idle dialog.
            Assert.Equal("trade123", main.UserPasswrd);
            lock (_messages) Assert.DoesNotContain(_messages, m => m.Item1 == MessageCode.UserAlreadyLoggedin);
        }

        [Fact]
        public void LoginPressedWhileLoggedInLeavesTheSessionAsItIs()
        {
            Login("trader1", "trade123");
            Assert.True(TestHost.WaitFor(() => _connection.ExgLoggedIn));
            var dialog = new BackendLogin(TestHost.NewMain(), _connection);
            // Show makes the button selectable, since PerformClick does nothing for a button that
            // cannot be selected.
            dialog.Show();
            TestHost.Field<TextBox>(dialog, "passwordTextBox").Text = "trade123";
            TestHost.Field<Button>(dialog, "loginButton").PerformClick();
            // WaitFor is expected to time out after 1000 ms with neither a refusal nor a
            // disconnect seen.
            Assert.False(TestHost.WaitFor(() => { lock (_messages) return _messages.Any(m => m.Item1 == MessageCode.UserAlreadyLoggedin || m.Item1 == MessageCode.UserDisconnected); }, 1000));
            dialog.Close();

            // The same session goes on: it answers the logout.
            _connection.Logout();
            Assert.NotNull(Next(MessageCode.LogoutSuccess));
        }

        [Fact]
        public void AConnectionResetInsideAPacketEndsTheSessionAsADisconnect()
        {
            // Port 0 lets the OS pick a free port, which is read back from LocalEndpoint below.
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            var serving = Task.Run(() =>
            {
                using (var client = server.AcceptSocket())
                {
                    // The greeting, then the first 14 bytes of a 100-byte packet, then a reset.
                    client.Send(new byte[] { 255, 0, 20, 0 }.Concat(new byte[16]).ToArray());
                    client.Send(new byte[] { 255, 0, 100, 0 }.Concat(new byte[10]).ToArray());
                    // Gives the client time to read the partial packet before the socket goes.
                    Thread.Sleep(500);
                    // Linger on with a zero timeout makes the close at the end of the using send a
                    // reset instead of a normal shutdown.
                    client.LingerState = new LingerOption(true, 0);
                }
            });
            _connection.IpAddress = "127.0.0.1";
            _connection.Port = ((IPEndPoint)server.LocalEndpoint).Port;
            _connection.Connect();
            // Only Connect is called here, with no Login: the reset alone has to surface as a
            // disconnect.
            Assert.NotNull(Next(MessageCode.UserDisconnected));
            serving.Wait();
            server.Stop();
        }

        [Fact]
        public void AMessageRaisedOnTheLinksThreadReachesTheListAndTheLogFileOnce()
        {
            var main = TestHost.NewMain();
            // Reading Handle creates Main's window so that the handler can marshal onto it from
            // another thread.
            Assert.NotEqual(IntPtr.Zero, main.Handle);
            var logger = new Logger();
            // As main_Load sets them up before the login.
            typeof(Main).GetField("_cygvLogger", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(main, logger);
            typeof(Main).GetField("_logsDisplay", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(main, LogsDisplay.GetInstance());
            // A fresh Guid makes the text unique, so only this test's line can match in the list
            // and the log.
            var text = "from the link " + Guid.NewGuid();
            var link = new Thread(() => TestHost.Call(main, "_cgvBackendConnection_MsgUpdate", MessageCode.LogicsetDownloadEnd, text));
            link.Start();
            link.Join();
            Assert.True(TestHost.WaitFor(() => TestHost.Field<ListBox>(main, "msgListView").Items.Cast<string>().Any(m => m.EndsWith(text))));

            Func<string> log = () =>
            {
                // The day's log file is opened with FileShare.ReadWrite because the logger still
                // has it open for writing.
                using (var file = new FileStream("LOG_" + DateTime.Now.ToString("ddMMMyyyy").ToUpper() + ".log", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    return new StreamReader(file).ReadToEnd();
            };
            Assert.True(TestHost.WaitFor(() => log().Contains(text)));
            // After the first write is seen, a short wait gives any second write time to land
            // before the lines are counted.
            Thread.Sleep(300);
            Assert.Single(log().Split('\n'), line => line.Contains(text));
            logger.Close();
        }

        [Fact]
        public void DialogRefusesAnEmptyFieldAndReportsARefusedConnection()
        {
            var main = TestHost.NewMain();
            var dialog = new BackendLogin(main, _connection);
            // An empty password yields one message box and leaves the connection untouched, so
            // ExgUserId stays null.
            Assert.Single(ClickLogin(dialog, "127.0.0.1", _port.ToString(), "trader1", ""));
            Assert.Null(_connection.ExgUserId);

            // Nothing listens on the port once the stand-in is gone.
            _backend.Kill();
            // Waiting for exit ensures that the port is closed before the dialog tries it.
            _backend.WaitForExit();
            Assert.Single(ClickLogin(dialog, "127.0.0.1", _port.ToString(), "trader1", "trade123"));
            Assert.Contains("Unable to connect", Next(MessageCode.LoginRequest));
            // After the failed connect, Main's user id reads 0.
            Assert.Equal("0", main.ExngUserId);

            // The dialog stays open after the failure so that the user can try again.
            Assert.False(dialog.IsDisposed);
        }
    }
}
