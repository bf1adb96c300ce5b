using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using quarovel.Forms;

namespace Tests
{
    /// <summary>
    /// Builds the program's pieces as main_Load joins them, and starts the backend stand-in.
    /// </summary>
    public static class TestHost
    {
        /// <summary>The tests' output folder, which holds the program's Res/ and cortexplus.dbf.</summary>
        public static readonly string Bin = Path.GetDirectoryName(typeof(TestHost).Assembly.Location);
        public static readonly string Root = FindRoot();

        static string FindRoot()
        {
            var dir = Bin;
            while (!File.Exists(Path.Combine(dir, "quarovel.slnx"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }

        /// <summary>
        /// A main window with the contracts of Res/ loaded, as main_Load loads them.
        /// </summary>
        public static Main NewMain()
        {
            Environment.CurrentDirectory = Bin;
            var main = new Main();
            Call(main, "InitializeContractStructure");
            return main;
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        public static T Field<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        public static bool WaitFor(Func<bool> condition, int milliseconds = 5000)
        {
            var end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.Now > end) return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>
        /// Runs the action; each modal window it opens is handed to onModal, which must close it.
        /// </summary>
        public static void WhileModal(Action action, Action<Form> onModal)
        {
            var seen = new HashSet<Form>();
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && seen.Add(f)).ToList())
                    onModal(form);
            };
            timer.Start();
            action();
            timer.Stop();
        }

        /// <summary>
        /// Runs the action, closes each message box it opens and gives their captions and texts.
        /// </summary>
        public static List<string> Boxes(Action action)
        {
            var texts = new List<string>();
            WhileModal(action, box =>
            {
                texts.Add(box.Text + ": " + box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                box.Close();
            });
            return texts;
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Starts the backend stand-in on a free loopback port with its own copy of the users
        /// file; the caller kills the process.
        /// </summary>
        public static Process StartBackend(out int port)
        {
            port = FreePort();
            var users = Path.GetTempFileName();
            File.Copy(Path.Combine(Root, "stubs", "backend", "users.txt"), users, true);
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Root, "stubs", "backend", "bin", "Debug", "backend.exe") + "\" 127.0.0.1 " + port + " \"" + users + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = Path.GetTempPath()
            };
            var process = Process.Start(info);
            process.OutputDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            var p = port;
            WaitFor(() =>
            {
                try { using (new TcpClient("127.0.0.1", p)) return true; }
                catch (SocketException) { return false; }
            });
            return process;
        }
    }
}
