// Stand-in for the trading backend: the server the program logs in to, which takes its orders and
// logicsets to the exchange's machines and pushes back confirmations, trades and badla. The real
// one can't be had. This one speaks the backend link as BackendConnection.cs reads and writes it, with the program's
// own structs, keeps its state in memory (users in a users file) and answers only from what it is
// sent; orders fill and logicsets trade when it is told so on standard input.
//   backend.exe <ip> <port> [users file] [--contracts DIR] [--uploads DIR]
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using CortexUtility;
using quarovel;

namespace BackendStandIn
{
    class User
    {
        public string Id, Password, Name, Broker, Ctcl, Account = "";
        public char Type;
        public int Status, ProCli;
    }

    class Session
    {
        public TcpClient Client;
        public NetworkStream Stream;
        public User User;
        public FileStream Upload;
    }

    class Logicset
    {
        public CydsStrategyLogicset L;
        public bool Started;
    }

    static class Program
    {
        const string Version = "quarovel backend stand-in 1.0";
        static readonly object Sync = new object();
        static readonly List<Session> Sessions = new List<Session>();
        static readonly List<User> Users = new List<User>();
        static readonly Dictionary<long, StOrderResponse> Orders = new Dictionary<long, StOrderResponse>();
        static readonly List<StOrderResponse> Rejections = new List<StOrderResponse>();
        static readonly List<CydsTrade> Trades = new List<CydsTrade>();
        static readonly List<CydsBadla> Badlas = new List<CydsBadla>();
        static readonly Dictionary<uint, Logicset> Logicsets = new Dictionary<uint, Logicset>();
        static readonly Dictionary<string, bool> Trading = new Dictionary<string, bool>();
        static readonly Dictionary<string, CydsRmLimits> RmLimits = new Dictionary<string, CydsRmLimits>();
        static readonly Dictionary<string, CydsCtclLimitDetails> Ctcl = new Dictionary<string, CydsCtclLimitDetails>();
        static readonly Dictionary<long, CydsRmInputDpr> Dpr = new Dictionary<long, CydsRmInputDpr>();
        static readonly Dictionary<long, CydsBanScripts> Banned = new Dictionary<long, CydsBanScripts>();
        // Tokens per exchange from the program's contract files; null when no folder was given.
        static Dictionary<uint, HashSet<uint>> Contracts;
        static string UsersFile, UploadDir = "uploads";
        static long RefSeq, ExchSeq = 1000000000000L, TradeSeq;
        static uint LsSeq;

        static int Main(string[] args)
        {
            var pos = new List<string>();
            string contractsDir = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--contracts" && i + 1 < args.Length) contractsDir = args[++i];
                else if (args[i] == "--uploads" && i + 1 < args.Length) UploadDir = args[++i];
                else pos.Add(args[i]);
            }
            if (pos.Count < 2)
            {
                Console.Error.WriteLine("usage: backend.exe <ip> <port> [users file] [--contracts DIR] [--uploads DIR]");
                return 2;
            }
            UsersFile = pos.Count > 2 ? pos[2] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "users.txt");
            LoadUsers();
            if (contractsDir != null) LoadContracts(contractsDir);
            var listener = new TcpListener(IPAddress.Parse(pos[0]), int.Parse(pos[1]));
            listener.Start();
            Console.WriteLine("backend stand-in listening on " + listener.LocalEndpoint + ", " + Users.Count + " users from " + UsersFile);
            new Thread(ReadCommands) { IsBackground = true }.Start();
            while (true)
            {
                try
                {
                    var client = listener.AcceptTcpClient();
                    var s = new Session { Client = client, Stream = client.GetStream() };
                    new Thread(() => Serve(s)) { IsBackground = true }.Start();
                }
                catch (Exception e) { Console.WriteLine("accept: " + e.Message); }
            }
        }

        // ---- users file and contract files ----

        static void LoadUsers()
        {
            foreach (var line in File.ReadAllLines(UsersFile))
            {
                var f = line.Split('|');
                if (line.Trim() == "" || line.TrimStart().StartsWith("#") || f.Length < 6) continue;
                var u = new User { Id = f[0].Trim(), Password = f[1].Trim(), Name = f[2].Trim(), Broker = f[3].Trim(), Ctcl = f[4].Trim() };
                u.Type = f[5].Trim().Length > 0 ? f[5].Trim()[0] : ' ';
                if (f.Length > 6) int.TryParse(f[6], out u.Status);
                if (f.Length > 7) int.TryParse(f[7], out u.ProCli);
                if (f.Length > 8) u.Account = f[8].Trim();
                Users.Add(u);
            }
        }

        static void SaveUsers()
        {
            var lines = new List<string> { "# user id|password|name|broker|CTCL id|user type (A admin, T trader)|status (UserStatus number, 0 Active)|pro/cli|account" };
            lines.AddRange(Users.Select(u => string.Join("|", u.Id, u.Password, u.Name, u.Broker, u.Ctcl, u.Type, u.Status, u.ProCli, u.Account)));
            File.WriteAllLines(UsersFile, lines);
        }

        // The files main_Load reads (Main.cs): name, exchange, token column, separator.
        static void LoadContracts(string dir)
        {
            Contracts = new Dictionary<uint, HashSet<uint>>();
            var files = new[] {
                Tuple.Create("security.txt", EXCHANGE.NSECASH, 0, '|'), Tuple.Create("SCRIPS.txt", EXCHANGE.BSECASH, 0, '|'),
                Tuple.Create("contract.txt", EXCHANGE.NSEFO, 0, '|'), Tuple.Create("spd_contract.txt", EXCHANGE.NSEFO, 0, '|'),
                Tuple.Create("cd_contract.txt", EXCHANGE.NSECUR, 0, '|'), Tuple.Create("moscow_fut.txt", EXCHANGE.Moscow, 2, '|'),
                Tuple.Create("EQD_CO.csv", EXCHANGE.BSEFO, 0, ','), Tuple.Create("BFX_CO.csv", EXCHANGE.BSECUR, 0, ',') };
            foreach (var t in files)
            {
                var path = Path.Combine(dir, t.Item1);
                if (!File.Exists(path)) continue;
                HashSet<uint> set;
                if (!Contracts.TryGetValue((uint)t.Item2, out set)) Contracts[(uint)t.Item2] = set = new HashSet<uint>();
                foreach (var line in File.ReadLines(path).Skip(1))
                {
                    var f = line.Split(t.Item4);
                    uint token;
                    if (f.Length > t.Item3 && uint.TryParse(f[t.Item3].Trim(), out token)) set.Add(token);
                }
                Console.WriteLine("contracts: " + t.Item1 + " -> " + t.Item2 + ", " + set.Count + " tokens");
            }
        }

        static bool KnownToken(uint exchange, uint token)
        {
            HashSet<uint> set;
            return Contracts == null || !Contracts.TryGetValue(exchange, out set) || set.Contains(token);
        }

        // ---- wire helpers ----

        static uint Now() { return (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
        static long Key(uint exchange, uint token) { return ((long)exchange << 32) | token; }
        static char[] Chars(string s, int n) { return (s ?? "").PadRight(n, '\0').Substring(0, n).ToCharArray(); }
        static string Str(char[] c) { return c == null ? "" : new string(c).Split('\0')[0].Trim(); }
        static string Ascii(byte[] b, int off, int n) { return Encoding.ASCII.GetString(b, off, Math.Max(0, Math.Min(n, b.Length - off))).Split('\0')[0].Trim(); }
        static bool IsBuy(char side) { return char.ToLower(side) == 'b'; }

        static byte[] ToBytes<T>(T value)
        {
            int n = Marshal.SizeOf(typeof(T));
            var b = new byte[n];
            var p = Marshal.AllocHGlobal(n);
            try
            {
                Marshal.Copy(b, 0, p, n);   // Mono leaves the bytes after a char array's first NUL unwritten
                Marshal.StructureToPtr(value, p, false);
                Marshal.Copy(p, b, 0, n);
            }
            finally { Marshal.FreeHGlobal(p); }
            return b;
        }

        // Reads the payload at offset 14; a short payload reads as zeros past its end. Char arrays are
        // taken byte by byte up to the first NUL: Mono reads an array whose bytes are not valid text
        // as all NULs, and a client under Mono writes only up to the first NUL, leaving the rest of
        // the array as whatever was in memory.
        static T Payload<T>(byte[] buf)
        {
            int n = Marshal.SizeOf(typeof(T));
            var raw = new byte[n];
            Array.Copy(buf, 14, raw, 0, Math.Min(n, buf.Length - 14));
            var p = Marshal.AllocHGlobal(n);
            object value;
            try
            {
                Marshal.Copy(raw, 0, p, n);
                value = Marshal.PtrToStructure(p, typeof(T));
            }
            finally { Marshal.FreeHGlobal(p); }
            foreach (var f in typeof(T).GetFields())
            {
                var m = (MarshalAsAttribute)Attribute.GetCustomAttribute(f, typeof(MarshalAsAttribute));
                if (f.FieldType != typeof(char[]) || m == null) continue;
                int off = (int)Marshal.OffsetOf(typeof(T), f.Name);
                var chars = new char[m.SizeConst];
                for (int i = 0; i < chars.Length && raw[off + i] != 0; i++) chars[i] = (char)raw[off + i];
                f.SetValue(value, chars);
            }
            return (T)value;
        }

        static void Send(Session s, MessageCode code, byte[] payload = null, int err = 0)
        {
            int n = 14 + (payload == null ? 0 : payload.Length);
            var b = new byte[n];
            b[0] = 0xFF;
            BitConverter.GetBytes((short)n).CopyTo(b, 2);
            BitConverter.GetBytes((short)code).CopyTo(b, 4);
            BitConverter.GetBytes(err).CopyTo(b, 6);
            // The client reads the greeting's version text from offset 10, so it gets time 0 there.
            if (code != MessageCode.InvitationRequest) BitConverter.GetBytes(Now()).CopyTo(b, 10);
            if (payload != null) payload.CopyTo(b, 14);
            try { lock (s) s.Stream.Write(b, 0, n); }
            catch (Exception e) { Console.WriteLine("send " + code + " failed: " + e.Message); }
        }

        static void Send(Session s, MessageCode code, string text, int err = 0) { Send(s, code, Encoding.UTF8.GetBytes(text), err); }

        // To every connection logged in as the user.
        static void ToUser(string userId, MessageCode code, byte[] payload)
        {
            foreach (var s in Sessions.Where(x => x.User != null && x.User.Id == userId).ToList()) Send(s, code, payload);
        }

        // ---- connections ----

        static bool ReadFull(Stream st, byte[] b, int off, int n)
        {
            while (n > 0)
            {
                int r = st.Read(b, off, n);
                if (r <= 0) return false;
                off += r; n -= r;
            }
            return true;
        }

        static void Serve(Session s)
        {
            object peer = "?";
            lock (Sync) Sessions.Add(s);
            try
            {
                peer = s.Client.Client.RemoteEndPoint;
                Console.WriteLine("connected: " + peer);
                Send(s, MessageCode.InvitationRequest, Encoding.ASCII.GetBytes(Version));
                var head = new byte[4];
                while (ReadFull(s.Stream, head, 0, 4))
                {
                    int len = BitConverter.ToUInt16(head, 2);
                    if (head[0] != 0xFF || head[1] != 0 || len < 14) { Console.WriteLine("bad packet header from " + peer); break; }
                    var buf = new byte[len];
                    Array.Copy(head, buf, 4);
                    if (!ReadFull(s.Stream, buf, 4, len - 4)) break;
                    lock (Sync)
                    {
                        try { Handle(s, buf); }
                        catch (Exception e) { Console.WriteLine("error on " + (MessageCode)BitConverter.ToInt16(buf, 4) + ": " + e); }
                    }
                }
            }
            catch (Exception e) { Console.WriteLine("connection " + peer + ": " + e.Message); }
            lock (Sync)
            {
                Sessions.Remove(s);
                if (s.Upload != null) s.Upload.Dispose();
            }
            s.Client.Close();
            Console.WriteLine("disconnected: " + peer + (s.User != null ? " (" + s.User.Id + ")" : ""));
        }

        static void Handle(Session s, byte[] buf)
        {
            var code = (MessageCode)BitConverter.ToInt16(buf, 4);
            if (code == MessageCode.HeartBeat) return;
            Console.WriteLine((s.User == null ? "-" : s.User.Id) + " <- " + (int)code + " " + code);
            if (code == MessageCode.LoginRequest) { Login(s, buf); return; }
            if (s.User == null) return;   // nothing else is answered before a login
            var me = s.User.Id;
            bool admin = s.User.Type == 'A';
            switch (code)
            {
                case MessageCode.LogoutRequest:
                    s.User = null;
                    Send(s, MessageCode.LogoutSuccess);
                    s.Client.Client.Shutdown(SocketShutdown.Send);   // the session ends here
                    break;

                case MessageCode.NewOrderRequest:
                case MessageCode.AfterMarketOrderRequest:
                case MessageCode.PreOpenMarketOrderRequest:
                    NewOrder(s, Payload<StOrderRequest>(buf));
                    break;
                case MessageCode.ModifyOrderRequest:
                case MessageCode.CancelOrderRequest:
                    ChangeOrder(s, code, Payload<StOrderRequest>(buf));
                    break;
                case MessageCode.PendingOrderDownloadRequest:
                    foreach (var o in Orders.Values.Where(x => Str(x._cyUserID) == me && IsOpen(x))) Send(s, MessageCode.OrderNotification, ToBytes(o));
                    break;
                case MessageCode.TradeDownloadRequest:
                    SendAll(s, Trades.Where(t => Str(t.CyUserID) == me && InRange(buf, t.CyTradeTime)), MessageCode.TradeNotification, MessageCode.TradeDownloadFailure);
                    break;
                case MessageCode.OrderErrorDownloadRequest:
                    SendAll(s, Rejections.Where(r => Str(r._cyUserID) == me && InRange(buf, r._OrderTime)), MessageCode.OrderErrorNotification, MessageCode.OrderErrorDownloadFailure);
                    break;
                case MessageCode.BadlaDownloadRequest:
                    SendAll(s, Badlas.Where(b => Str(b.CyUserId) == me && InRange(buf, (uint)b.CyExchangeTime)), MessageCode.BadlaNotification, MessageCode.BadlaDownloadFailure);
                    break;

                case MessageCode.StrategiesDownloadRequest:
                    var ids = Enum.GetValues(typeof(Strategy)).Cast<int>().Where(v => v != (int)Strategy.Manual).Take(16).ToList();
                    var sd = new StrategiesDownload { _count = ids.Count, _strategies = ids.Concat(new int[16]).Take(16).ToArray() };
                    Send(s, MessageCode.StrategiesDownloadResponse, ToBytes(sd));
                    break;
                case MessageCode.LogicsetDownloadRequest:
                    Send(s, MessageCode.LogicsetDownloadBegin);
                    foreach (var l in Logicsets.Values.Where(x => Str(x.L.CyUserId) == me)) Send(s, MessageCode.LogicsetAddSuccess, ToBytes(l.L));
                    Send(s, MessageCode.LogicsetDownloadEnd);
                    break;
                case MessageCode.LogicsetAddRequest:
                case MessageCode.LogicsetModifyRequest:
                case MessageCode.LogicsetDelRequest:
                case MessageCode.LogicsetStartRequest:
                case MessageCode.LogicsetPauseRequest:
                    OnLogicset(s, code, Payload<CydsStrategyLogicset>(buf));
                    break;

                case MessageCode.StrategyStateChangeToPlayRequest:
                case MessageCode.StrategyStateChangeToPauseRequest:
                case MessageCode.GetStrategyStatusRequest:
                    if (code != MessageCode.GetStrategyStatusRequest) Trading[me] = code == MessageCode.StrategyStateChangeToPlayRequest;
                    bool on;
                    Trading.TryGetValue(me, out on);
                    Send(s, on ? MessageCode.StrategyStartedState : MessageCode.StrategyPausedState);
                    break;
                case MessageCode.SquareoffCurMonExpContractsRequest:
                case MessageCode.SquareoffNearMonExpContractsRequest:
                case MessageCode.SquareoffFarMonExpContractsRequest:
                    Send(s, code + 1);
                    break;
                case MessageCode.TbtRefreshRequest:
                    Tbt(s, Payload<TbtNotifyRequest>(buf));
                    break;

                case MessageCode.GetUserStatusRequest:
                    Send(s, MessageCode.UserStatusResponse, BitConverter.GetBytes((short)s.User.Status));
                    break;
                case MessageCode.UserStateChangeToIdleRequest:
                case MessageCode.UserStateChangeToActiveRequest:
                    var st = (UserStatus)s.User.Status;
                    if (st == UserStatus.Active || st == UserStatus.NewUser || st == UserStatus.Admin || st == UserStatus.IdleByOwn)
                    {
                        bool idle = code == MessageCode.UserStateChangeToIdleRequest;
                        s.User.Status = (int)(idle ? UserStatus.IdleByOwn : UserStatus.Active);
                        SaveUsers();
                        Send(s, idle ? MessageCode.UserStateChangeToIdleSuccess : MessageCode.UserStateChangeToActiveSuccess);
                    }
                    else Send(s, MessageCode.UserStateChangeFailure, BitConverter.GetBytes((short)s.User.Status));
                    break;

                case MessageCode.RmLimitsSaveRequest:
                    var rm = Payload<CydsRmLimits>(buf);
                    if (Save(s, admin && Str(rm.CyUserId) != "", MessageCode.RmLimitsSaveSuccess, MessageCode.RmLimitsSaveFailure)) RmLimits[Str(rm.CyUserId)] = rm;
                    break;
                case MessageCode.RmLimitsDownloadRequest:
                    // A user with no limits saved gets a record of zeros, which the admin edits.
                    SendAll(s, Users.Where(u => admin || u.Id == me).Select(u => RmLimits.ContainsKey(u.Id) ? RmLimits[u.Id] : new CydsRmLimits { CyUserId = Chars(u.Id, 11) }),
                            MessageCode.RmLimitsDownloadResponse, MessageCode.RmLimitsDownloadSuccess, true);
                    break;
                case MessageCode.UsersSaveRequest:
                    SaveUser(s, admin, Payload<CydsUsers>(buf));
                    break;
                case MessageCode.UsersDownloadRequest:
                    if (!admin) { Send(s, MessageCode.UsersDownloadFailure); break; }
                    SendAll(s, Users.Select(UserRecord), MessageCode.UsersDownloadResponse, MessageCode.UsersDownloadSuccess, true);
                    break;
                case MessageCode.RmDprSaveRequest:
                    var dpr = Payload<CydsRmInputDpr>(buf);
                    if (Save(s, admin, MessageCode.RmDprSaveSuccess, MessageCode.RmDprSaveFailure)) Dpr[Key(dpr.CyExchange, dpr.CyToken)] = dpr;
                    break;
                case MessageCode.RmDprDownloadRequest:
                    // Each contract of the contract files, with zeros until its limits are saved.
                    var dprKeys = Contracts == null ? Dpr.Keys.ToList() : Contracts.SelectMany(c => c.Value.Select(t => Key(c.Key, t))).Union(Dpr.Keys).ToList();
                    SendAll(s, dprKeys.Select(k => Dpr.ContainsKey(k) ? Dpr[k] : new CydsRmInputDpr { CyExchange = (uint)(k >> 32), CyToken = (uint)k }),
                            MessageCode.RmDprDownloadResponse, MessageCode.RmDprDownloadSuccess, true);
                    break;
                case MessageCode.CTCLLimitsSaveRequest:
                    var ctcl = Payload<CydsCtclLimitDetails>(buf);
                    if (Save(s, admin && Str(ctcl.CtclCode) != "", MessageCode.CTCLLimitsSaveSuccess, MessageCode.CTCLLimitsSaveFailure)) Ctcl[Str(ctcl.CtclCode)] = ctcl;
                    break;
                case MessageCode.CTCLLimitsDownloadRequest:
                    SendAll(s, Ctcl.Values, MessageCode.CTCLLimitsDownloadResponse, MessageCode.CTCLLimitsDownloadSuccess, true);
                    break;
                case MessageCode.SaveBanScriptsRequest:
                    var ban = Payload<CydsBanScripts>(buf);
                    if (Save(s, admin, MessageCode.SaveBanScriptsSuccess, MessageCode.SaveBanScriptsFailure)) Banned[Key(ban.CyExchange, ban.CyToken)] = ban;
                    break;
                case MessageCode.DownloadBanScriptsRequest:
                    SendAll(s, Banned.Values, MessageCode.DownloadBanScriptsResponse, MessageCode.DownloadBanScriptsSuccess, true);
                    break;

                case MessageCode.UploadContractFileStart:
                    var name = Path.GetFileName(Str(Payload<Contractfileupload>(buf)._Filename).Replace('\\', '/'));
                    Directory.CreateDirectory(UploadDir);
                    if (s.Upload != null) s.Upload.Dispose();
                    s.Upload = File.Create(Path.Combine(UploadDir, name == "" ? "upload" : name));
                    Console.WriteLine("upload to " + s.Upload.Name);
                    break;
                case MessageCode.UploadContractFile:
                    if (s.Upload == null || buf.Length < 16) break;
                    // zlib (RFC 1950): a 2-byte header, the deflate data, a 4-byte Adler-32 trailer.
                    using (var z = new DeflateStream(new MemoryStream(buf, 16, buf.Length - 16), CompressionMode.Decompress))
                        z.CopyTo(s.Upload);
                    break;
                case MessageCode.UploadContractFileEnd:
                    if (s.Upload == null) break;
                    Console.WriteLine("upload done: " + s.Upload.Name + ", " + s.Upload.Length + " bytes");
                    s.Upload.Dispose();
                    s.Upload = null;
                    break;
            }
        }

        static bool InRange(byte[] buf, uint t)
        {
            uint from = BitConverter.ToUInt32(buf, 14), to = BitConverter.ToUInt32(buf, 18);
            return t >= from && (to == 0 || t <= to);
        }

        // Each record with code, then the end code; with none and no end code, the failure code.
        static void SendAll<T>(Session s, IEnumerable<T> records, MessageCode code, MessageCode last, bool lastAlways = false)
        {
            int n = 0;
            foreach (var r in records.ToList()) { Send(s, code, ToBytes(r)); n++; }
            if (n == 0 || lastAlways) Send(s, last);
        }

        static bool Save(Session s, bool ok, MessageCode success, MessageCode failure)
        {
            Send(s, ok ? success : failure);
            return ok;
        }

        // ---- login and users ----

        static void Login(Session s, byte[] buf)
        {
            string id = Ascii(buf, 14, 10), pw = Ascii(buf, 24, 10), newPw = Ascii(buf, 34, 10);
            var u = Users.FirstOrDefault(x => x.Id == id);
            ErrCode err = ErrCode.ErrorNotOccured;
            string why = "";
            if (u == null) { err = ErrCode.UserNotFound; why = "no user " + id; }
            else if (u.Password != pw) { err = ErrCode.UserPasswdWrong; why = "wrong password for " + id; }
            else if (Inactive(u.Status)) { err = ErrCode.UserIsInActive; why = id + " is " + (UserStatus)u.Status; }
            if (err != ErrCode.ErrorNotOccured)
            {
                Send(s, MessageCode.LoginFailure, err + " : " + why, (int)err);
                s.Client.Client.Shutdown(SocketShutdown.Send);
                return;
            }
            if (s.User != null || Sessions.Any(x => x.User == u))
            {
                Send(s, MessageCode.UserAlreadyLoggedin, "UserAlreadyLoggedin : " + id + " is logged in already");
                s.Client.Client.Shutdown(SocketShutdown.Send);
                return;
            }
            if (newPw != "")
            {
                u.Password = newPw;
                SaveUsers();
            }
            s.User = u;
            Send(s, MessageCode.LoginSuccess, ToBytes(UserRecord(u)));
            // The user's trades of the day follow the login, so the program rebuilds its position.
            foreach (var t in Trades.Where(t => Str(t.CyUserID) == u.Id)) Send(s, MessageCode.TradeNotification, ToBytes(t));
        }

        static bool Inactive(int status)
        {
            var st = (UserStatus)status;
            return st == UserStatus.InactiveByRmLossLimit || st == UserStatus.InactiveByRmGrossExposureLimit || st == UserStatus.InactiveByAdmin || st == UserStatus.Blocked;
        }

        static CydsUsers UserRecord(User u)
        {
            return new CydsUsers
            {
                CySlno = (uint)(Users.IndexOf(u) + 1), CyUserName = Chars(u.Name, 64), CyUserId = Chars(u.Id, 11),
                CyBrokerId = Chars(u.Broker, 11), CyCtclId = Chars(u.Ctcl, 11), CyPassword = Chars(u.Password, 20),
                CyUserType = u.Type, CyProCliType = u.ProCli, CyAccountNum = Chars(u.Account, 11), CyStatus = u.Status
            };
        }

        // Adds or replaces the user in the users file; an empty password keeps the old one.
        static void SaveUser(Session s, bool admin, CydsUsers r)
        {
            var id = Str(r.CyUserId);
            if (!Save(s, admin && id != "" && !id.Contains("|"), MessageCode.UsersSaveSuccess, MessageCode.UsersSaveFailure)) return;
            var u = Users.FirstOrDefault(x => x.Id == id);
            if (u == null) Users.Add(u = new User { Id = id, Password = "" });
            if (Str(r.CyPassword) != "") u.Password = Str(r.CyPassword);
            u.Name = Str(r.CyUserName); u.Broker = Str(r.CyBrokerId); u.Ctcl = Str(r.CyCtclId); u.Account = Str(r.CyAccountNum);
            u.Type = r.CyUserType == '\0' ? ' ' : r.CyUserType; u.ProCli = r.CyProCliType; u.Status = r.CyStatus;
            SaveUsers();
            if (!Inactive(u.Status)) return;
            foreach (var x in Sessions.Where(x => x.User == u).ToList())
            {
                Send(x, MessageCode.UserDisconnected, "UserIsInActive : " + id + " was set " + (UserStatus)u.Status);
                x.User = null;
            }
        }

        // ---- orders ----

        static bool IsOpen(StOrderResponse o)
        {
            var st = (OrderStatus)o._Status;
            return st == OrderStatus.OrderConfirmed || st == OrderStatus.OrderModified || st == OrderStatus.PartiallyFilled;
        }

        // The checks a new or changed order passes; 0 when it passes.
        static uint OrderCheck(User u, uint exchange, uint token, uint qty)
        {
            CydsRmLimits rm;
            if (qty == 0) return (uint)ExchangeErrorCode.InvalidOrderQuantity;
            if (!KnownToken(exchange, token)) return (uint)ErrCode.InstrumentNotInContractFile;
            if (Banned.ContainsKey(Key(exchange, token))) return (uint)ErrCode.RmBannedInstrument;
            if (RmLimits.TryGetValue(u.Id, out rm) && rm.CySingleQtyLimit > 0 && qty > rm.CySingleQtyLimit) return (uint)ErrCode.RmSingleOrderQtyCrossed;
            return 0;
        }

        static StOrderResponse FromRequest(User u, StOrderRequest q)
        {
            return new StOrderResponse
            {
                _cyUserID = Chars(u.Id, 11), _ClientAccNumber = Chars(u.Account, 11), _Exchange = (int)q._Exchange, _Strategy = q._Strategy,
                _Token = q._Token, _RefId = q._RefId, _UniqueClientId = q._UniqueClientId, _OrderPrice = q._OrderPrice, _OrderQty = q._OrderQty,
                _DisclosedQty = q._DisclosedQty, _OrderType = q._OrderType, _OrderTime = Now(), _RemQty = q._OrderQty,
                _ExecutionType = q._ExecutionType, _ProCliIndicator = (short)u.ProCli
            };
        }

        static void Reject(Session s, StOrderResponse r, uint err, OrderStatus status)
        {
            r._ErrorCode = err;
            r._Status = (ushort)status;
            r._OrderTime = Now();
            Rejections.Add(r);
            Send(s, MessageCode.OrderErrorNotification, ToBytes(r));
        }

        static void NewOrder(Session s, StOrderRequest q)
        {
            var r = FromRequest(s.User, q);
            r._RefId = ++RefSeq;
            uint err = OrderCheck(s.User, q._Exchange, q._Token, q._OrderQty);
            if (err != 0) { Reject(s, r, err, OrderStatus.OrderRejected); return; }
            r._ExchangeId = ++ExchSeq;
            r._Status = (ushort)OrderStatus.OrderConfirmed;
            Orders[r._RefId] = r;
            ToUser(s.User.Id, MessageCode.OrderNotification, ToBytes(r));
        }

        static void ChangeOrder(Session s, MessageCode code, StOrderRequest q)
        {
            bool modify = code == MessageCode.ModifyOrderRequest;
            StOrderResponse o;
            uint err = 0;
            if (!Orders.TryGetValue(q._RefId, out o) || Str(o._cyUserID) != s.User.Id || !IsOpen(o)) err = (uint)ExchangeErrorCode.OrderNumberInvalid;
            else if (modify && q._OrderQty <= o._TTQ) err = (uint)ExchangeErrorCode.InvalidOrderQuantity;
            else if (modify) err = OrderCheck(s.User, (uint)o._Exchange, o._Token, q._OrderQty - o._TTQ);
            if (err != 0)
            {
                var r = FromRequest(s.User, q);
                if (o._cyUserID != null && Str(o._cyUserID) == s.User.Id) { r._Exchange = o._Exchange; r._Token = o._Token; r._ExchangeId = o._ExchangeId; r._UniqueClientId = o._UniqueClientId; r._OrderType = o._OrderType; }
                Reject(s, r, err, modify ? OrderStatus.ModifyRejected : OrderStatus.CancelRejected);
                return;
            }
            if (modify)
            {
                o._OrderPrice = q._OrderPrice;
                o._OrderQty = q._OrderQty;
                o._DisclosedQty = q._DisclosedQty;
                o._RemQty = q._OrderQty - o._TTQ;
                o._Status = (ushort)OrderStatus.OrderModified;
            }
            else o._Status = (ushort)OrderStatus.CancelConfirmed;
            o._OrderTime = Now();
            Orders[o._RefId] = o;
            ToUser(s.User.Id, MessageCode.OrderNotification, ToBytes(o));
        }

        static CydsTrade Trade(char[] user, uint exchange, uint strategy, uint token, long refId, long clientId, long exchId,
                               OrderStatus status, long price, uint qty, char side, uint remQty, char execType)
        {
            var t = new CydsTrade
            {
                CyUserID = Chars(Str(user), 11), CyExchange = exchange, CyStrategy = strategy, CyToken = token, CyOmsId = refId,
                CyUniqueClientId = clientId, CyExchangeId = exchId, CyTradeId = (uint)++TradeSeq, CyStatus = (ushort)status,
                CyTradePrice = price, CyTradeQty = qty, CyOrderType = side, CyTradeTime = Now(), CyRemQty = remQty, CyExecutionType = execType
            };
            Trades.Add(t);
            ToUser(Str(user), MessageCode.TradeNotification, ToBytes(t));
            return t;
        }

        static string Fill(long refId, uint? qty)
        {
            StOrderResponse o;
            if (!Orders.TryGetValue(refId, out o) || !IsOpen(o)) return "no open order " + refId;
            uint q = qty ?? o._RemQty;
            if (q == 0 || q > o._RemQty) return "quantity must be 1.." + o._RemQty;
            o._TTQ += q;
            o._RemQty -= q;
            o._Status = (ushort)(o._RemQty == 0 ? OrderStatus.CompletelyFilled : OrderStatus.PartiallyFilled);
            Orders[refId] = o;
            var t = Trade(o._cyUserID, (uint)o._Exchange, o._Strategy, o._Token, o._RefId, o._UniqueClientId, o._ExchangeId,
                          (OrderStatus)o._Status, o._OrderPrice, q, o._OrderType, o._RemQty, o._ExecutionType);
            ToUser(Str(o._cyUserID), MessageCode.OrderNotification, ToBytes(o));
            return "trade " + t.CyTradeId + ": order " + refId + " " + q + " @ " + o._OrderPrice + ", " + o._RemQty + " left";
        }

        // ---- logicsets ----

        static void OnLogicset(Session s, MessageCode code, CydsStrategyLogicset l)
        {
            var fail = code + 10;                         // 7011..7015
            var ok = code == MessageCode.LogicsetAddRequest ? MessageCode.LogicsetAddSuccess
                   : code == MessageCode.LogicsetModifyRequest ? MessageCode.LogicsetModifySuccess
                   : code == MessageCode.LogicsetDelRequest ? MessageCode.LogicsetDelSuccess
                   : code == MessageCode.LogicsetStartRequest ? MessageCode.LogicsetStartSuccess : MessageCode.LogicsetPauseSuccess;
            Logicset have = null;
            ErrCode err = ErrCode.ErrorNotOccured;
            if (code == MessageCode.LogicsetAddRequest)
                err = s.User.Type == 'A' ? ErrCode.UserNotAllowedToAddLogicset : Check(s.User.Id, l, 0);
            else if (!Logicsets.TryGetValue(l.CyLogicsetIdx, out have) || Str(have.L.CyUserId) != s.User.Id)
                err = ErrCode.StrategyLogicsetNotFound;
            else if (code == MessageCode.LogicsetModifyRequest)
                err = Check(s.User.Id, l, l.CyLogicsetIdx);
            if (err != ErrCode.ErrorNotOccured)
            {
                Send(s, fail, ToBytes(l), (int)err);
                return;
            }
            l.CyUserId = Chars(s.User.Id, 11);
            if (code == MessageCode.LogicsetAddRequest)
            {
                l.CyLogicsetIdx = ++LsSeq;
                Logicsets[l.CyLogicsetIdx] = have = new Logicset { L = l };
            }
            else if (code == MessageCode.LogicsetModifyRequest)
            {
                // What it has executed is the stand-in's to keep.
                l.CySellExecQty = have.L.CySellExecQty; l.CySellExecValue = have.L.CySellExecValue;
                l.CyBuyExecQty = have.L.CyBuyExecQty; l.CyBuyExecValue = have.L.CyBuyExecValue;
                l._cyStatus = have.L._cyStatus;
                have.L = l;
            }
            else if (code == MessageCode.LogicsetDelRequest) Logicsets.Remove(have.L.CyLogicsetIdx);
            else
            {
                // _cyStatus carries it to the client, in the answer and in a later download: 1 started, 0 paused.
                have.Started = code == MessageCode.LogicsetStartRequest;
                have.L._cyStatus = (ushort)(have.Started ? 1 : 0);
            }
            ToUser(s.User.Id, ok, ToBytes(have.L));
        }

        static ErrCode Check(string user, CydsStrategyLogicset l, uint self)
        {
            if (l.CyContractCount < 1 || l.CyContractCount > 4) return ErrCode.ContractCountNotFound;
            if (!Enum.IsDefined(typeof(Strategy), (int)l.CyStrategy) || l.CyStrategy == (uint)Strategy.Manual) return ErrCode.StrategyNameInvalid;
            var tokens = l.CyTokens.Take((int)l.CyContractCount).ToList();
            if (tokens.Any(t => !KnownToken(l.CyExchange, t))) return ErrCode.InstrumentNotInContractFile;
            if (tokens.Any(t => Banned.ContainsKey(Key(l.CyExchange, t)))) return ErrCode.RmBannedInstrument;
            if (Logicsets.Values.Any(x => x.L.CyLogicsetIdx != self && Str(x.L.CyUserId) == user && x.L.CyExchange == l.CyExchange
                                          && x.L.CyStrategy == l.CyStrategy && x.L.CyTokens.SequenceEqual(l.CyTokens)))
                return ErrCode.LogicSetIsAlreadyAdded;
            return ErrCode.ErrorNotOccured;
        }

        // Trades each leg of a started logicset (qty x ratio, at the given price or the last order
        // price held for the token) and reports the badla: sell legs' value less buy legs' value.
        static string Badla(uint idx, uint qty, long[] prices)
        {
            Logicset ls;
            if (!Logicsets.TryGetValue(idx, out ls)) return "no logicset " + idx;
            if (!ls.Started) return "logicset " + idx + " is not started";
            if (qty == 0) return "quantity must be above 0";
            var l = ls.L;
            var user = Str(l.CyUserId);
            int legs = (int)Math.Min(4, l.CyStrategy == (uint)Strategy.FUTURE_BIDDING ? 1 : l.CyContractCount);
            var px = new long[legs];
            for (int i = 0; i < legs; i++)
            {
                if (i < prices.Length) { px[i] = prices[i]; continue; }
                var last = Orders.Values.Where(o => o._Exchange == l.CyExchange && o._Token == l.CyTokens[i])
                                 .OrderBy(o => Str(o._cyUserID) == user ? 1 : 0).ThenBy(o => o._RefId).ToList();
                if (last.Count == 0) return "no order held for token " + l.CyTokens[i] + "; give the prices";
                px[i] = last[last.Count - 1]._OrderPrice;
            }
            long badla = 0;
            var names = new StringBuilder();
            for (int i = 0; i < legs; i++)
            {
                bool buy = IsBuy(l.CyBuySellFlag[i]);
                uint legQty = qty * Math.Max(1u, l.CyQtyRation[i]);
                Trade(l.CyUserId, l.CyExchange, l.CyStrategy, l.CyTokens[i], ++RefSeq, 0, ++ExchSeq, OrderStatus.CompletelyFilled,
                      px[i], legQty, buy ? 'b' : 's', 0, (char)('0' + legs));
                badla += (buy ? -1 : 1) * px[i] * Math.Max(1u, l.CyQtyRation[i]);
                names.Append(l.CyTokens[i]).Append(',');
            }
            bool firstBuy = IsBuy(l.CyBuySellFlag[0]);
            var b = new CydsBadla
            {
                CyUserId = Chars(user, 11), CyExchange = l.CyExchange, CyStrategy = l.CyStrategy, CyLsidx = idx,
                CyLogicset = Chars(names.ToString(), 32), CyExchangeId = ++ExchSeq, CyOrderType = firstBuy ? 'b' : 's',
                CyExecutedBadla = (int)badla, CyUserdefBadla = firstBuy ? l.CyBuyValue : l.CySellValue,
                CyTotalTradeQty = (int)qty, CyExchangeTime = (int)Now()
            };
            Badlas.Add(b);
            ToUser(user, MessageCode.BadlaNotification, ToBytes(b));
            if (firstBuy) { ls.L.CyBuyExecQty += qty; ls.L.CyBuyExecValue += (int)badla * (int)qty; }
            else { ls.L.CySellExecQty += qty; ls.L.CySellExecValue += (int)badla * (int)qty; }
            ToUser(user, MessageCode.LogicsetUpdated, ToBytes(ls.L));
            return "badla " + badla + " on logicset " + idx + " (" + names + ") x " + qty;
        }

        // ---- TBT ----

        // Depth from the open orders held for the contract: bids from buys, asks from sells, best first.
        static void Tbt(Session s, TbtNotifyRequest q)
        {
            var open = Orders.Values.Where(o => IsOpen(o) && o._Exchange == q._exchange && o._Token == (uint)q._token1).ToList();
            if (open.Count == 0) { Send(s, MessageCode.TbtUpdateNotFound); return; }
            var bids = open.Where(o => IsBuy(o._OrderType)).GroupBy(o => o._OrderPrice).OrderByDescending(g => g.Key).Take(20).ToList();
            var asks = open.Where(o => !IsBuy(o._OrderType)).GroupBy(o => o._OrderPrice).OrderBy(g => g.Key).Take(20).ToList();
            var trades = Trades.Where(t => t.CyExchange == (uint)q._exchange && t.CyToken == (uint)q._token1).ToList();
            var snap = new TbtSnapquote
            {
                _exTimeinMili = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), _exchange = q._exchange, _token1 = q._token1,
                _depth = Math.Max(bids.Count, asks.Count),
                _bestBidQuantity = new int[20], _bestBidPrice = new int[20], _bestAskQuantity = new int[20], _bestAskPrice = new int[20]
            };
            if (trades.Count > 0)
            {
                snap._lastTradePrice = (int)trades[trades.Count - 1].CyTradePrice;
                snap._lastTradeQuantity = (int)trades[trades.Count - 1].CyTradeQty;
                snap._totalTradeQuantity = trades.Sum(t => (long)t.CyTradeQty);
            }
            for (int i = 0; i < bids.Count; i++) { snap._bestBidPrice[i] = (int)bids[i].Key; snap._bestBidQuantity[i] = (int)bids[i].Sum(o => o._RemQty); }
            for (int i = 0; i < asks.Count; i++) { snap._bestAskPrice[i] = (int)asks[i].Key; snap._bestAskQuantity[i] = (int)asks[i].Sum(o => o._RemQty); }
            Send(s, MessageCode.TbtRefreshUpdate, ToBytes(snap));
        }

        // ---- standard input ----

        static void ReadCommands()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                var w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0) continue;
                string answer;
                lock (Sync)
                {
                    try { answer = Command(w); }
                    catch (FormatException) { answer = "numbers expected"; }
                    catch (OverflowException) { answer = "number out of range"; }
                    catch (Exception e) { answer = "error: " + e.Message; }
                }
                Console.WriteLine(answer);
            }
            // Standard input closed (e.g. under CI): keep serving.
        }

        static string Command(string[] w)
        {
            switch (w[0])
            {
                case "fill":
                    if (w.Length < 2) return "fill <reference id> [quantity]";
                    return Fill(long.Parse(w[1]), w.Length > 2 ? uint.Parse(w[2]) : (uint?)null);
                case "badla":
                    if (w.Length < 3) return "badla <logicset index> <quantity> [price1 price2 ...]";
                    return Badla(uint.Parse(w[1]), uint.Parse(w[2]), w.Skip(3).Select(long.Parse).ToArray());
                case "orders":
                    var open = Orders.Values.Where(IsOpen).Select(o => o._RefId + " " + Str(o._cyUserID) + " " + (EXCHANGE)o._Exchange + " " + o._Token
                        + " " + o._OrderType + " " + o._RemQty + "/" + o._OrderQty + " @ " + o._OrderPrice + " " + (OrderStatus)o._Status);
                    return string.Join(Environment.NewLine, open.DefaultIfEmpty("no open orders"));
                case "logicsets":
                    var all = Logicsets.Values.Select(l => l.L.CyLogicsetIdx + " " + Str(l.L.CyUserId) + " " + (Strategy)l.L.CyStrategy + " "
                        + string.Join(",", l.L.CyTokens.Take((int)Math.Min(4, l.L.CyContractCount))) + (l.Started ? " started" : " paused"));
                    return string.Join(Environment.NewLine, all.DefaultIfEmpty("no logicsets"));
                case "quit":
                    Environment.Exit(0);
                    return "";
                default:
                    return "commands: fill <refid> [qty] | badla <logicset index> <qty> [price1 price2 ...] | orders | logicsets | quit";
            }
        }
    }
}
