/*
 * Runs the client side of a framed TCP protocol with a backend server: it sends order, logicset,
 * limit, user, file and status requests, and turns the server's replies into events. Frames carry
 * a 14-byte header: marker bytes 255 and 0, an Int16 total length at offset 2, and an Int16
 * message code at offset 4. The body starts at offset 14, inside a 1024-byte buffer. Connect reads
 * a greeting that holds the backend version and starts the Listener thread, which reads whole
 * frames and passes each one through a shared circular buffer to the ReaderThread started by the
 * constructor. That thread switches on the message code, logs through MsgUpdate and raises the
 * matching event. A LoginSuccess reply requests strategies and logicsets and starts the heartbeat
 * thread, and the public ExgLoggedIn flag is cleared by whichever thread sees the link fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Net;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using CortexUtility;

namespace quarovel
{

    /// <summary>
    /// One instance holds one server link at a time. Callers set IpAddress, Port, ExgUserId, Passwd
    /// and NewPasswd before calling Connect and then Login, because those methods read the public
    /// fields rather than taking arguments. Outgoing frames are written to the shared stream from
    /// whichever thread calls a send method, so callers, the heartbeat thread and ReaderThread can
    /// all write to it.
    /// </summary>
    public class BackendConnection
    {
        /// <summary>
        /// Contract table supplied by the caller, keyed first by exchange and then by an int key.
        /// Most receive cases look symbols up with the hash from
        /// UtilityMain.ReturnHashcodeGivenExngToken and test ContainsKey first, falling back to the
        /// numeric token. The logicset success cases index by the raw token with no such test. The
        /// outer lookup is always an indexer, so every exchange that appears in a reply needs an
        /// inner dictionary here.
        /// </summary>
        private readonly Dictionary<EXCHANGE, Dictionary<int, StContract>> _cygvContracts;
        /// <summary>
        /// Hand-off point between the two threads: Listener writes one freshly allocated 1024-byte
        /// array per complete frame, and ReaderThread takes them back out in its endless loop.
        /// Nothing else in the class reads or writes it.
        /// </summary>
        private readonly Cirbuffer _receivedCirbuffer;

        /// <summary>
        /// Running counts of order, order-error and trade notifications, printed as the leading [n]
        /// of the matching MsgUpdate lines. Only ReaderThread increments them, and nothing resets
        /// them, so they keep counting across reconnects for the life of the object.
        /// </summary>
        private int _orderCounter, _orderErrorCounter, _tradeCounter;
        /// <summary>
        /// User type copied from the body of the most recent LoginSuccess reply.
        /// </summary>
        private char _loginusertype;
        /// <summary>
        /// Counts BadlaNotification frames for the [n] prefix of their log line; like the other
        /// counters it is only touched by ReaderThread.
        /// </summary>
        private int _badlaCounter;
        public string BrokerId;
        /// <summary>
        /// Value handed back by CurrentStrategyStatus.
        /// </summary>
        public bool ExgAddedStrategy;
        /// <summary>
        /// Set true only by a LoginSuccess reply in ReaderThread. It is cleared by LoginFailure,
        /// LogoutSuccess, UserAlreadyLoggedin and UserDisconnected replies, by any send method that
        /// finds no connected socket, by a failed heartbeat or logout write, and when the Listener
        /// loop ends. It is a plain field written from several threads with no lock.
        /// </summary>
        public bool ExgLoggedIn;
        public string ExgUserId;
        public string IpAddress;
        /// <summary>
        /// Copied into the login packet only when it is not empty. Login passes it to
        /// ASCIIEncoding.GetBytes before that test, so it has to be set to a string, not left null,
        /// before Login is called.
        /// </summary>
        public string NewPasswd;
        public string Passwd;
        public int Port;
        /// <summary>
        /// Heartbeat thread, created afresh on every LoginSuccess after any live earlier one is
        /// aborted. The bad-greeting paths in Connect and the disconnect paths in Listener also
        /// abort it when it is still alive, so it stops writing to a closed stream.
        /// </summary>
        private Thread _clvHeartBeat;
        /// <summary>
        /// Started once in the constructor as a background thread and never replaced, so one reader
        /// serves every connection this object makes.
        /// </summary>
        private Thread _clvReaderThread;
        /// <summary>
        /// Listener for the current socket. Connect closes the old socket and joins this thread
        /// before starting a new one, so two listeners never read the stream at the same time.
        /// </summary>
        private Thread _clvListenerThread;
        /// <summary>
        /// ASCII encoder created on each accepted greeting. Login uses it to turn the user id and
        /// passwords into bytes, which is one more reason Login needs a prior Connect.
        /// </summary>
        private ASCIIEncoding _cyAsen;
        /// <summary>
        /// Current TcpClient; Connect replaces it, and the Listener and heartbeat loops read it
        /// again on each pass rather than keeping their own copy.
        /// </summary>
        private TcpClient _cySocket;
        /// <summary>
        /// Stream of the current socket. All send methods, the heartbeat and ReaderThread's login
        /// follow-up requests write to it, and only the Listener reads from it after the greeting.
        /// </summary>
        private NetworkStream _cyStream;
        private IPEndPoint _cygvIpendpoint;
        /// <summary>
        /// Static, so it is shared by all instances and set once when the type is initialised.
        /// DateTime.Now.Second lies from 0 to 59, so the seed is a multiple of 1,000,000 from 0 to
        /// 59,000,000; at second 37 it is 37,000,000.
        /// </summary>
        public static long UserOrderId = DateTime.Now.Second * 1000000;
        //events
        public event BackendLoginSuccess LoginSuccess;
        /// <summary>
        /// Each On... helper raises its event only when at least one handler is attached, and the
        /// handlers run on the thread that calls the helper. Every event except MsgUpdate is raised
        /// only from ReaderThread, so handlers that touch a user interface are called off that
        /// interface's thread.
        /// </summary>
        protected virtual void OnLoginSuccess(MessageCode cfvmsgtype, CydsUsers cfvuser)
        {
            // Test and call are two separate reads of the event field, the same pattern every
            // helper below uses.
            if (LoginSuccess != null)
                LoginSuccess(cfvmsgtype, cfvuser);
        }

        /// <summary>
        /// MsgUpdate carries every log line this class writes, tagged with a MessageCode. That
        /// includes a colon-separated hex dump of each received frame under DebugPacketLog. It is
        /// raised from caller threads, the Listener, the heartbeat and ReaderThread.
        /// </summary>
        public event BackendInfoMethod MsgUpdate;
        protected virtual void OnMsgUpdate(MessageCode cfvtag, String cfvmessage)
        {
            if (MsgUpdate != null)
                MsgUpdate(cfvtag, cfvmessage);
        }

        /// <summary>
        /// Raised for each TradeNotification with the unmarshalled CydsTrade, after its log line
        /// has gone out through MsgUpdate.
        /// </summary>
        public event BackendOrderNotification TradeUpdate;
        protected virtual void OnTradeUpdate(MessageCode cfvType, CydsTrade cfvorder)
        {
            if (TradeUpdate != null)
                TradeUpdate(cfvType, cfvorder);
        }

        /// <summary>
        /// Raised with the decoded logicset for add, modify, delete, pause and start successes and
        /// for LogicsetUpdated, with the reply code telling them apart.
        /// </summary>
        public event BackendLogicsetMethod LogicsetUpdate;
        protected virtual void OnLogicsetUpdate(MessageCode cfvType, CydsStrategyLogicset cfvlogicset)
        {
            if (LogicsetUpdate != null)
                LogicsetUpdate(cfvType, cfvlogicset);
        }

        /// <summary>
        /// Raised for OrderErrorNotification with the decoded response. Ordinary order
        /// notifications go out through PendingOrder instead.
        /// </summary>
        public event BackendOrderError OrderError;
        protected virtual void OnOrderErrorReceived(MessageCode cfvType, StOrderResponse cfvOrderResponse)
        {
            if (OrderError != null)
                OrderError(cfvType, cfvOrderResponse);
        }

        /// <summary>
        /// Raised for every OrderNotification, whatever status the response carries, so handlers
        /// must read _Status to tell new, modified, cancelled or traded states apart.
        /// </summary>
        public event BackendPendingOrder PendingOrder;
        protected virtual void OnPendingOrderReceived(MessageCode cfvType, StOrderResponse cfvOrderResponse)
        {
            if (PendingOrder != null)
                PendingOrder(cfvType, cfvOrderResponse);
        }

        /// <summary>
        /// Raised once per RmLimitsDownloadResponse frame, each carrying one CydsRmLimits.
        /// </summary>
        public event BackendRmLimitsMethod RmLimitUpdate;
        protected virtual void OnRmLimitUpdate(MessageCode cfvtype, CydsRmLimits cfvrmlimits)
        {
            if (RmLimitUpdate != null)
                RmLimitUpdate(cfvtype, cfvrmlimits);
        }

        /// <summary>
        /// Raised once per CTCLLimitsDownloadResponse frame, each carrying one
        /// CydsCtclLimitDetails.
        /// </summary>
        public event BackendCtclLimitsMethod CtclLimitUpdate;
        protected virtual void OnCtclLimitUpdate(MessageCode cfvtype, CydsCtclLimitDetails cfvCtclLimitDetails)
        {
            if (CtclLimitUpdate != null)
                CtclLimitUpdate(cfvtype, cfvCtclLimitDetails);
        }

        /// <summary>
        /// Raised once per UsersDownloadResponse frame with the decoded CydsUsers; login success
        /// uses LoginSuccess instead.
        /// </summary>
        public event BackendUsersMethods UsersUpdate;
        protected virtual void OnUsersUpdate(MessageCode cfvtype, CydsUsers cfvusers)
        {
            if (UsersUpdate != null)
                UsersUpdate(cfvtype, cfvusers);
        }

        /// <summary>
        /// The Boolean is false for logicset add, modify, delete, start and pause failures and true
        /// for a RiskActionNotification. The ErrCode in each case comes from header offset 6 of the
        /// received frame.
        /// </summary>
        public event BackendErrorMsg ErrorMessage;
        protected virtual void OnErrorMessage(ErrCode cfvErrorCode, Boolean cfvBackendNotification)
        {
            if (ErrorMessage != null)
                ErrorMessage(cfvErrorCode, cfvBackendNotification);
        }

        /// <summary>
        /// Raised once per RmDprDownloadResponse frame with the decoded CydsRmInputDpr.
        /// </summary>
        public event BackendRmDprMethod RmDprUpdate;
        protected virtual void OnRmDprUpdate(MessageCode cfvtype, CydsRmInputDpr cfvrmdpr)
        {
            if (RmDprUpdate != null)
                RmDprUpdate(cfvtype, cfvrmdpr);
        }

        /// <summary>
        /// Raised once per DownloadBanScriptsResponse frame, after the symbol has been logged.
        /// </summary>
        public event BackendBannedScriptEventHandler BannedScriptUpdate;
        protected virtual void OnBannedScriptUpdate(CydsBanScripts cfvscripts)
        {
            if (BannedScriptUpdate != null)
                BannedScriptUpdate(cfvscripts);
        }

        /// <summary>
        /// Raised with the Int16 status read from offset 14 of a UserStatusResponse frame.
        /// </summary>
        public event BackendUserStatusResponse UserStatus;
        protected virtual void OnUserStatus(UserStatus cfvstatus)
        {
            if (UserStatus != null)
                UserStatus(cfvstatus);
        }

        /// <summary>
        /// Raised once per BadlaNotification frame with the decoded CydsBadla, after its log line.
        /// </summary>
        public event BackendBadlaNotificationEventHandler BadlaNotification;
        protected virtual void OnBadlaNotification(CydsBadla cfvbadla)
        {
            if (BadlaNotification != null)
                BadlaNotification(cfvbadla);
        }

        /// <summary>
        /// Raised with the single StrategiesDownload struct decoded from a
        /// StrategiesDownloadResponse body.
        /// </summary>
        public event BackendStrategiesDownloadEventHandler StrategiesDownload;
        protected virtual void OnStrategiesDownload(StrategiesDownload strategies)
        {
            if (StrategiesDownload != null)
                StrategiesDownload(strategies);
        }

        public event BackendLogicsetDownload LogicsetDwln;
        /// <summary>
        /// Raised with LogicsetDownloadEnd after the closing log line of a logicset download;
        /// LogicsetDownloadBegin only produces a log line.
        /// </summary>
        protected virtual void OnLogicsetDwln(MessageCode cfvtype)
        {
            if (LogicsetDwln != null)
                LogicsetDwln(cfvtype);
        }

        public event BackendTbtUpdateEventHandler TbtUpdate;
        /// <summary>
        /// Raised with the TbtSnapquote decoded from a TbtRefreshUpdate body; a TbtUpdateNotFound
        /// reply produces only a log line.
        /// </summary>
        protected virtual void OnTbtUpdate(MessageCode cfvtype, TbtSnapquote snapquote)
        {
            if (TbtUpdate != null)
                TbtUpdate(cfvtype, snapquote);
        }

        //constructor
        public BackendConnection(Dictionary<EXCHANGE, Dictionary<int, StContract>> cygvContracts)
        {
            // Kept by reference, so entries the caller adds to the dictionary later are seen by
            // the receive cases.
            _cygvContracts = cygvContracts;
            ExgLoggedIn = false;
            // The buffer is made before the reader thread starts, so the thread never sees a null
            // buffer.
            _receivedCirbuffer = new Cirbuffer(1024);
            // Started before any connection exists, so it is already looping over the circular
            // buffer when the first Listener writes to it.
            _clvReaderThread = new Thread(ReaderThread) { IsBackground = true };
            _clvReaderThread.Start();
        }

        /// <summary>
        /// Text taken from the greeting frame by Connect, or by ReLogin, from offset 10 onward.
        /// </summary>
        public string BackendVersion { get; set; }

        /// <summary>
        /// Maps backend ErrCode values to display text. Codes with no case fall to the default,
        /// which appends the enum name or, for a value with no name, its number; an undefined 9999
        /// gives "Unhandled Error : 9999". ReaderThread calls this only for single-leg order errors
        /// whose code is a defined ErrCode.
        /// </summary>
        public String GetErrorMessageFromErrorCode(ErrCode cyfErrorCode)
        {
            switch (cyfErrorCode)
            {
                    //errors
                case ErrCode.ErrorNotOccured:
                    return "ErrorNotFound : Activity done successfully.";

                case ErrCode.UserNotFound:
                    return "UserNotFound : User not found in User table.";

                case ErrCode.UserPasswdMismatch:
                    return "UserPasswdMismatch : User password does not matched.";

                case ErrCode.UserPasswdWrong:
                    return "UserPasswdWrong : You have provided wrong password.";

                case ErrCode.UserNotAllowedToAddLogicset:
                    return "UserNotAllowedToAddLogicset : Admin is not allowed for trading.";

                case ErrCode.StrategyNameInvalid:
                    return "StrategyNameInvalid : Strategy name is incorrect, plz verify.";

                case ErrCode.StrategyInstrumentNotFound:
                    return "StrategyInstrumentNotFound : Strategy Instrument is not handled by backend, plz verify.";

                case ErrCode.StrategyLogicsetNotFound:
                    return "StrategyLogicsetNotFound : Strategy was not added previously, plz verify.";

                case ErrCode.LogicSetIsAlreadyAdded:
                    return "LogicSetIsAlreadyAdded : This logicset is already added.";

                case ErrCode.MaxNumLogicsetExcced:
                    return "MaxNumLogicsetExcced : Maximux number of logicset already added, no more logicset will be added.";

                case ErrCode.RmLimitPass:
                    return "RmLimitPass : Risk values are verified properly.";

                case ErrCode.RmSingleOrderQtyCrossed:
                    return "RmSingleOrderQtyCrossed : Single order quantity exceeds defined limits for you.";

                case ErrCode.RmOverallQtyCrossed:
                    return "RmOverallQtyCrossed : Overall quantity exceeds defined limits for you.";

                case ErrCode.RmSingleOrderValueCrossed:
                    return "RmSingleOrderValueCrossed : Single order value exceeds defined limits for you.";

                case ErrCode.RmSingleOrderQtyNotAllowed:
                    return "RmSingleOrderQtyNotAllowed : Maximum Single order quantity is decided by exchange for each instrument. Please have a look at them or contact administrator.";

                case ErrCode.RmLossLimitCrossed:
                    return "RmLossLimitCrossed : You have crossed the maximum loss allowed by admin.";

                case ErrCode.RmGrossExposureCrossed:
                    return "RmGrossExposureCrossed : Current exposure value exceeds defined gross exposure limit for you.";

                case ErrCode.RmLimitOrderValueCrossed:
                    return "RmLimitOrderValueCrossed : Current pending order value exceeds defined Over all value limit for you.";

                // From here to the Adrupt group the text is the bare code name, with no
                // explanation after it.
                case ErrCode.NoHistoricalDataFound:
                    return "NoHistoricalDataFound";

                case ErrCode.InstrumentNotInBucketList:
                    return "InstrumentNotInBucketList";

                case ErrCode.InstrumentNotInContractFile:
                    return "InstrumentNotInContractFile";

                case ErrCode.InstrumentDataNotReceived:
                    return "InstrumentDataNotReceived";

                case ErrCode.InstrumentNameInvalid:
                    return "InstrumentNameInvalid";

                case ErrCode.InstrumentExpiryDateMismatch:
                    return "InstrumentExpiryDateMismatch";

                case ErrCode.AdruptSellQuantity:
                    return "AdruptSellQuantity";

                case ErrCode.AdruptBuyQuantity:
                    return "AdruptBuyQuantity";

                case ErrCode.AdruptBuyValue:
                    return "AdruptBuyValue";

                case ErrCode.AdruptSellValue:
                    return "AdruptSellValue";

                case ErrCode.UserIsInActive:
                    return "UserNotActive : Please contact administrator to get active status.";

                case ErrCode.RmBannedInstrument:
                    return "Banned Instrument : Trading not allowed on one of the instrument in portfolio.";

                case ErrCode.SingleQtyLotSzMultipleError:
                    return "SingleQtyLotSzMultipleError : You must provide multiple of \"Lcm of instrument's lotsize\" as quantity in single lots.";

                case ErrCode.OverallQtyLotSzMultipleError:
                    return "OverallQtyLotSzMultipleError : You must provide multiple of \"Lcm of instrument's lotsize\" as quantity in overall lots.";

                case ErrCode.BuySellCombinationNotvalid:
                    return "BuySellCombinationNotValid : You must provide correct combination of buy and sell legs in this strategy. Ask administrator for more details.";

                case ErrCode.ContractCountNotFound:
                    return "ContractCountNotFound: This strategy needs a combination of contract count. Please specify contract count.";

                default:
                    return "Unhandled Error : " + cyfErrorCode;
            }
        }

        /// <summary>
        /// Opens the link and consumes the greeting. The server's first frame must start with 255,
        /// 0 and carry a length from 6 to 1020, and its text from offset 10 becomes BackendVersion.
        /// A bad greeting is reported through MsgUpdate, closes the socket and returns without a
        /// listener. A failed TCP connect is reported and then thrown. Login is a separate call
        /// made afterwards.
        /// </summary>
        public void Connect()
        {
            // The listener reads the connection's fields, so a previous connection is closed and
            // its listener has ended before they take the new one.
            if (_cySocket != null) _cySocket.Close();
            if (_clvListenerThread != null) _clvListenerThread.Join();
            //estabilish a connection with backend
            IPAddress cylocvIpadrss = IPAddress.Parse(IpAddress);
            _cygvIpendpoint = new IPEndPoint(cylocvIpadrss, Port);
            try
            {
                // A fresh TcpClient per call; the closed one from a previous connection is never
                // reused.
                _cySocket = new TcpClient();
                _cySocket.Connect(_cygvIpendpoint);
            }
            catch
            {
                // The failure is both logged through MsgUpdate and thrown, so callers must catch
                // it. The thrown exception carries only the message text, not the socket exception
                // behind it.
                OnMsgUpdate(MessageCode.LoginRequest, "Client Panic : Unable to connect to IP/Port combination = " +
                                                      IpAddress + " : " + Port);
                throw new Exception("Client Panic : Unable to connect to IP/Port combination = " + IpAddress + " : " +
                                    Port);
            }

            // Connect normally throws rather than returning unconnected, so this test mainly
            // guards the rest of the greeting.
            if (_cySocket.Connected == true)
            {
                _cyStream = _cySocket.GetStream();
                _cyAsen = new ASCIIEncoding();

                var clvArr = new byte[1024];
                // The first read asks only for the 4-byte marker and length, so the total size is
                // known before the rest is read.
                _cyStream.Read(clvArr, 0, 4);

                // Any other first two bytes mean the peer is not speaking this framing. The socket
                // is closed, a still-running heartbeat is aborted, and no listener is started.
                if ((clvArr[0] != 255) || (clvArr[1] != 0))
                {
                    OnMsgUpdate(MessageCode.LogoutSuccess, "Connect Error : Invalid Packet Received from Server Side, Disconnecting the Server !!");
                    _cySocket.Close();
                    if (_clvHeartBeat != null)
                        if (_clvHeartBeat.IsAlive)
                            _clvHeartBeat.Abort();
                    return;
                }
                //get packetlength
                Int16 cyfTotalBytes = BitConverter.ToInt16(clvArr, 2);
                // Bounds the length so the next read stays inside the 1024-byte array: a length of
                // 1020 reads 1016 bytes into offsets 4 to 1019. Anything over 1020 or under 6 is
                // rejected, including lengths of 32,768 and above, which read as negative Int16
                // values.
                if ((cyfTotalBytes < 6) || (cyfTotalBytes > clvArr.Length - 4))
                {
                    OnMsgUpdate(MessageCode.LogoutSuccess, "Connect Error : Invalid Packet Received from Server Side, Disconnecting the Server !!");
                    _cySocket.Close();
                    if (_clvHeartBeat != null)
                        if (_clvHeartBeat.IsAlive)
                            _clvHeartBeat.Abort();
                    return;
                }
                // The rest of the greeting goes in after the four header bytes already read.
                _cyStream.Read(clvArr, 4, cyfTotalBytes - 4);

                BackendVersion = _cyAsen.GetString(clvArr, 10, cyfTotalBytes - 6);

                // Started only after the greeting is consumed, so the Listener's first read lands
                // on the header of a regular frame.
                _clvListenerThread = new Thread(Listener) { IsBackground = true };
                _clvListenerThread.Start();
            }
        }

        /// <summary>
        /// Sends the user id, password and optional new password. The answer comes back later
        /// through ReaderThread as LoginSuccess, LoginFailure or UserAlreadyLoggedin, not as a
        /// return value. Needs Connect first, since _cySocket, _cyStream and _cyAsen are set there.
        /// </summary>
        public void Login()
        {
            OnMsgUpdate(MessageCode.LoginRequest, "User loggin request to server!!");
            // With no connected socket it reports LoginFailure, clears ExgLoggedIn and returns
            // without writing.
            if (_cySocket.Connected == false)
            {
                OnMsgUpdate(MessageCode.LoginFailure, "Login: Unable to send login request to server!!");
                ExgLoggedIn = false;
                return;
            }

            // Zero-filled so the unused bytes of each fixed field, and header bytes 10 to 13, go
            // out as zeros.
            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            byte[] clvUserByte = _cyAsen.GetBytes(ExgUserId);
            byte[] clvPasswdByte = _cyAsen.GetBytes(Passwd);
            byte[] clvNewPasswdByte = _cyAsen.GetBytes(NewPasswd);

            // User id goes to offset 14 and password to 24, ten bytes apart. ASCII gives one byte
            // per character, so a ten-character id fills its slot exactly.
            Buffer.BlockCopy(clvUserByte, 0, clvArr, 14, clvUserByte.Length);
            Buffer.BlockCopy(clvPasswdByte, 0, clvArr, 24, clvPasswdByte.Length);

            //if new password is provided than send as well
            if (NewPasswd != "")
            {
                // The new-password slot starts at 34 and runs to 43, where the 30-byte body ends.
                Buffer.BlockCopy(clvNewPasswdByte, 0, clvArr, 34, clvNewPasswdByte.Length);
            }

            // Body length 30 covers offsets 14 to 43; the header call turns it into 44, the byte
            // count written.
            Int16 cyFlength = 30;
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.LoginRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);
        }

        /// <summary>
        /// Sends a header-only LogoutRequest of 14 bytes. A failed write is taken as a lost link:
        /// it is reported and clears ExgLoggedIn without throwing. After a successful write the
        /// flag is cleared only when ReaderThread sees LogoutSuccess.
        /// </summary>
        public void Logout()
        {
            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            Int16 cyFlength = 0;
            // Body length 0, so the header call returns 14 and only the header is written.
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.LogoutRequest, ref cyFlength);
            try
            {
                _cyStream.Write(clvArr, 0, cyFlength);
            }
            catch (Exception)
            {
                OnMsgUpdate(MessageCode.LogoutSuccess, "Server Side Disconnected !!");
                ExgLoggedIn = false;
            }
        }

        /// <summary>
        /// Repeats Connect's connect and greeting steps and then sends the login request itself
        /// once the greeting is accepted. Unlike Connect, it neither closes a previous socket nor
        /// starts a Listener.
        /// </summary>
        private void ReLogin()
        {
            //estabilish a connection with backend
            IPAddress cylocvIpadrss = IPAddress.Parse(IpAddress);
            _cygvIpendpoint = new IPEndPoint(cylocvIpadrss, Port);
            try
            {
                _cySocket = new TcpClient();
                _cySocket.Connect(_cygvIpendpoint);
            }
            catch
            {
                OnMsgUpdate(MessageCode.LoginRequest, "Client Panic : Unable to connect to IP/Port combination = " +
                                                      IpAddress + " : " + Port);
                throw new Exception("Client Panic : Unable to connect to IP/Port combination = " + IpAddress + " : " +
                                    Port);
            }

            if (_cySocket.Connected == true)
            {
                _cyStream = _cySocket.GetStream();
                _cyAsen = new ASCIIEncoding();

                var clvArr = new byte[1024];
                _cyStream.Read(clvArr, 0, 4);

                if ((clvArr[0] != 255) || (clvArr[1] != 0))
                {
                    OnMsgUpdate(MessageCode.LogoutSuccess, "Connect Error : Invalid Packet Received from Server Side, Disconnecting the Server !!");
                    _cySocket.Close();
                    if (_clvHeartBeat != null)
                        if (_clvHeartBeat.IsAlive)
                            _clvHeartBeat.Abort();
                    return;
                }
                //get packetlength
                Int16 cyfTotalBytes = BitConverter.ToInt16(clvArr, 2);
                if ((cyfTotalBytes < 6) || (cyfTotalBytes > clvArr.Length - 4))
                {
                    OnMsgUpdate(MessageCode.LogoutSuccess, "Connect Error : Invalid Packet Received from Server Side, Disconnecting the Server !!");
                    _cySocket.Close();
                    if (_clvHeartBeat != null)
                        if (_clvHeartBeat.IsAlive)
                            _clvHeartBeat.Abort();
                    return;
                }
                _cyStream.Read(clvArr, 4, cyfTotalBytes - 4);

                BackendVersion = _cyAsen.GetString(clvArr, 10, cyfTotalBytes - 6);

                // Login reads the fields set above, so it runs only after a greeting has been
                // accepted.
                Login();
            }
        }

        /// <summary>
        /// Builds one StOrderRequest with status NewOrder and strategy 0, marshals it behind the
        /// header and writes it as AfterMarketOrderRequest. It logs first, so the attempt shows in
        /// MsgUpdate even when the socket is found disconnected. PlacePreopenOrder and
        /// PlaceNormalOrder build the same packet and differ only in the message code.
        /// </summary>
        public void PlaceAmoOrder(uint exchange, String userId, char executionType, long uniqueClientId, String uniqueSymbol, uint token, char orderSide, uint initQty, uint disclosedQty, long price)
        {
            // Only the log text upper-cases the side; the packet carries orderSide as passed.
            // uniqueSymbol appears only in this log line.
            OnMsgUpdate(MessageCode.AfterMarketOrderRequest, "EX : " + (EXCHANGE)exchange + ", User : " + userId + ", ET : " + executionType + ", CCO : " + uniqueClientId + ", Sym : " + uniqueSymbol + ", Side : " +
                        Char.ToUpper(orderSide) + ", Qty : " + initQty +
                        ", Price : " + price);

            // This test reads _cySocket without a null check, so these order methods need a prior
            // Connect.
            if (_cySocket.Connected == false)
            {
                OnMsgUpdate(MessageCode.LoginFailure, "Login: Unable to place new order request to server!!");
                return;
            }

            // The user id is padded with NULs to 11 characters, so "AB12" becomes "AB12" followed
            // by seven '\0'. PadRight leaves a longer id as it is.
            var cyOrderPacket = new StOrderRequest
            {
                _UserID = userId.PadRight(11, '\0').ToCharArray(),
                _Exchange = exchange,
                _Strategy = 0,
                _Token = token,
                _UniqueClientId = uniqueClientId,
                _Status = (ushort)OrderStatus.NewOrder,
                _OrderPrice = price,
                _OrderQty = initQty,
                _DisclosedQty = disclosedQty,
                _OrderType = orderSide,
                _ExecutionType = executionType
            };

            //Make the packet
            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();

            // Size of the marshalled struct, used as the body length and as the count of bytes
            // copied. It must be at most 1010 so the copy to offset 14 fits the 1024-byte buffer;
            // a larger size makes BlockCopy throw.
            var cyOrderLength = (Int16)Marshal.SizeOf(cyOrderPacket);
            var cyOrderBuffer = new byte[cyOrderLength];

            var ptr = Marshal.AllocHGlobal(cyOrderLength); Marshal.Copy(new byte[cyOrderLength], 0, ptr, cyOrderLength); // zeroed: Mono writes a char array only up to its first NUL
            // StructureToPtr writes the struct in its declared layout into the unmanaged block,
            // and the next line copies those bytes back into a managed array for sending.
            Marshal.StructureToPtr(cyOrderPacket, ptr, true);
            Marshal.Copy(ptr, cyOrderBuffer, 0, cyOrderLength);

            //copy struct contents to main buffer
            Buffer.BlockCopy(cyOrderBuffer, 0, clvArr, 14, cyOrderLength);
            // Freed once the bytes are in cyOrderBuffer, which no longer depends on the unmanaged
            // block.
            Marshal.FreeHGlobal(ptr);

            // cyOrderLength goes in as the body size and comes back as body plus 14, which is the
            // count written next.
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.AfterMarketOrderRequest, ref cyOrderLength);
            _cyStream.Write(clvArr, 0, cyOrderLength);
        }

        /// <summary>
        /// Same packet and steps as PlaceAmoOrder, sent and logged as PreOpenMarketOrderRequest.
        /// </summary>
        public void PlacePreopenOrder(uint exchange, String userId, char executionType, long uniqueClientId, String uniqueSymbol, uint token, char orderSide, uint initQty, uint disclosedQty, long price)
        {
            OnMsgUpdate(MessageCode.PreOpenMarketOrderRequest, "EX : " + (EXCHANGE)exchange + ", User : " + userId + ", ET : " + executionType + ", CCO : " + uniqueClientId + ", Sym : " + uniqueSymbol + ", Side : " +
                        Char.ToUpper(orderSide) + ", Qty : " + initQty +
                        ", Price : " + price);

            if (_cySocket.Connected == false)
            {
                OnMsgUpdate(MessageCode.LoginFailure, "Login: Unable to place new order request to server!!");
                return;
            }

            var cyOrderPacket = new StOrderRequest
            {
                _UserID = userId.PadRight(11, '\0').ToCharArray(),
                _Exchange = exchange,
                _Strategy = 0,
                _Token = token,
                _UniqueClientId = uniqueClientId,
                _Status = (ushort)OrderStatus.NewOrder,
                _OrderPrice = price,
                _OrderQty = initQty,
                _DisclosedQty = disclosedQty,
                _OrderType = orderSide,
                _ExecutionType = executionType
            };

            //Make the packet
            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();

            var cyOrderLength = (Int16)Marshal.SizeOf(cyOrderPacket);
            var cyOrderBuffer = new byte[cyOrderLength];

            // Zeroed before marshalling for the same reason given in PlaceAmoOrder.
            var ptr = Marshal.AllocHGlobal(cyOrderLength); Marshal.Copy(new byte[cyOrderLength], 0, ptr, cyOrderLength);
            Marshal.StructureToPtr(cyOrderPacket, ptr, true);
            Marshal.Copy(ptr, cyOrderBuffer, 0, cyOrderLength);

            //copy struct contents to main buffer
            Buffer.BlockCopy(cyOrderBuffer, 0, clvArr, 14, cyOrderLength);
            Marshal.FreeHGlobal(ptr);

            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.PreOpenMarketOrderRequest, ref cyOrderLength);
            _cyStream.Write(clvArr, 0, cyOrderLength);
        }

        /// <summary>
        /// Same packet and steps again, sent and logged as NewOrderRequest.
        /// </summary>
        public void PlaceNormalOrder(uint exchange, String userId, char executionType, long uniqueClientId, String uniqueSymbol, uint token, char orderSide, uint initQty, uint disclosedQty, long price)
        {
            OnMsgUpdate(MessageCode.NewOrderRequest, "EX : " + (EXCHANGE)exchange + ", User : " + userId + ", ET : " + executionType + ", CCO : " + uniqueClientId + ", Sym : " + uniqueSymbol + ", Side : " +
                        Char.ToUpper(orderSide) + ", Qty : " + initQty +
                        ", Price : " + price);

            if (_cySocket.Connected == false)
            {
                OnMsgUpdate(MessageCode.LoginFailure, "Login: Unable to place new order request to server!!");
                return;
            }

            var cyOrderPacket = new StOrderRequest
            {
                _UserID = userId.PadRight(11, '\0').ToCharArray(),
                _Exchange = exchange,
                _Strategy = 0,
                _Token = token,
                _UniqueClientId = uniqueClientId,
                _Status = (ushort)OrderStatus.NewOrder,
                _OrderPrice = price,
                _OrderQty = initQty,
                _DisclosedQty = disclosedQty,
                _OrderType = orderSide,
                _ExecutionType = executionType
            };

            //Make the packet
            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();

            var cyOrderLength = (Int16)Marshal.SizeOf(cyOrderPacket);
            var cyOrderBuffer = new byte[cyOrderLength];

            // Zeroed before marshalling, as in the other order methods.
            var ptr = Marshal.AllocHGlobal(cyOrderLength); Marshal.Copy(new byte[cyOrderLength], 0, ptr, cyOrderLength);
            Marshal.StructureToPtr(cyOrderPacket, ptr, true);
            Marshal.Copy(ptr, cyOrderBuffer, 0, cyOrderLength);

            //copy struct contents to main buffer
            Buffer.BlockCopy(cyOrderBuffer, 0, clvArr, 14, cyOrderLength);
            Marshal.FreeHGlobal(ptr);

            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.NewOrderRequest, ref cyOrderLength);
            _cyStream.Write(clvArr, 0, cyOrderLength);
        }

        /// <summary>
        /// Names the order by refrenceid in _RefId and sends the new quantity, disclosed quantity,
        /// price and ttq with status ModifyRequested. executionType, uniqueClientId and
        /// uniqueSymbol reach only the log line; the packet carries execution type 'l' and order
        /// type 'M'.
        /// </summary>
        public void ModifyOrder(uint exchange, long refrenceid, String userId, char executionType, long uniqueClientId, String uniqueSymbol, uint token, uint newQty, uint newDisclosedQty, long newPrice, uint ttq)
        {
            OnMsgUpdate(MessageCode.ModifyOrderRequest, "EX : " + (EXCHANGE)exchange + ", User : " + userId + ", ET : " + executionType + ", CCO : " + uniqueClientId + ", Sym : " + uniqueSymbol + ", NewQty : " + newQty + ", NewPrice : " + newPrice);

            if (_cySocket.Connected == false)
            {
                OnMsgUpdate(MessageCode.LoginFailure, "Login: Unable to place modify order request to server!!");
                return;
            }

            // _UniqueClientId is not set here, so it keeps the struct's default value.
            var cyOrderPacket = new StOrderRequest
            {
                _UserID = userId.PadRight(11, '\0').ToCharArray(),
                _Exchange = exchange,
                _Strategy = 0,
                _Token = token,
                _RefId = refrenceid,
                _Status = (ushort)OrderStatus.ModifyRequested,
                _OrderPrice = newPrice,
                _OrderQty = newQty,
                _DisclosedQty = newDisclosedQty,
                _TTQ = ttq,
                _ExecutionType = 'l',
                _OrderType = 'M'
            };



            //Make the packet
            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();

            // Marshalled, framed and written exactly as in the place-order methods.
            var cyOrderLength = (Int16)Marshal.SizeOf(cyOrderPacket);
            var cyOrderBuffer = new byte[cyOrderLength];

            var ptr = Marshal.AllocHGlobal(cyOrderLength); Marshal.Copy(new byte[cyOrderLength], 0, ptr, cyOrderLength);
            Marshal.StructureToPtr(cyOrderPacket, ptr, true);
            Marshal.Copy(ptr, cyOrderBuffer, 0, cyOrderLength);

            //copy struct contents to main buffer
            Buffer.BlockCopy(cyOrderBuffer, 0, clvArr, 14, cyOrderLength);
            Marshal.FreeHGlobal(ptr);

            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.ModifyOrderRequest, ref cyOrderLength);
            _cyStream.Write(clvArr, 0, cyOrderLength);
        }

        /// <summary>
        /// Sends only identifying fields: user, exchange, token and refrenceid, with status
        /// CancelRequested, execution type 'l' and order type 'C'. Price and quantity fields keep
        /// their default values.
        /// </summary>
        public void CancelOrder(uint exchange, long refrenceid, String userId, char executionType, long uniqueClientId, String uniqueSymbol, uint token)
        {
            OnMsgUpdate(MessageCode.CancelOrderRequest, "EX : " + (EXCHANGE)exchange + ", User : " + userId + ", ET : " + executionType + ", CCO : " + uniqueClientId + ", Sym : " + uniqueSymbol);

            if (_cySocket.Connected == false)
            {
                OnMsgUpdate(MessageCode.LoginFailure, "Login: Unable to place cancel order request to server!!");
                return;
            }

            var cyOrderPacket = new StOrderRequest
            {
                _UserID = userId.PadRight(11, '\0').ToCharArray(),
                _Exchange = exchange,
                _Strategy = 0,
                _Token = token,
                _RefId = refrenceid,
                _Status = (ushort)OrderStatus.CancelRequested,
                _ExecutionType = 'l',
                _OrderType = 'C'
            };

            //Make the packet
            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();

            // Same marshal, copy-to-offset-14 and header steps as the other order requests.
            var cyOrderLength = (Int16)Marshal.SizeOf(cyOrderPacket);
            var cyOrderBuffer = new byte[cyOrderLength];

            var ptr = Marshal.AllocHGlobal(cyOrderLength); Marshal.Copy(new byte[cyOrderLength], 0, ptr, cyOrderLength);
            Marshal.StructureToPtr(cyOrderPacket, ptr, true);
            Marshal.Copy(ptr, cyOrderBuffer, 0, cyOrderLength);

            //copy struct contents to main buffer
            Buffer.BlockCopy(cyOrderBuffer, 0, clvArr, 14, cyOrderLength);
            Marshal.FreeHGlobal(ptr);

            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.CancelOrderRequest, ref cyOrderLength);
            _cyStream.Write(clvArr, 0, cyOrderLength);
        }

        /// <summary>
        /// Runs on the thread started at LoginSuccess. On each pass it writes a header-only
        /// HeartBeat frame of 14 bytes and sleeps 50,000 ms. It reads _cySocket again each pass and
        /// stops when the field is null or either connected flag is false. A failed write is
        /// reported and clears ExgLoggedIn but does not end the loop; the next pass's socket checks
        /// decide.
        /// </summary>
        public void HeartBeatThread()
        {
            while (_cySocket != null)
            {
                // Both the underlying Socket and the TcpClient are checked before every write.
                if ((_cySocket.Client == null) || (!_cySocket.Client.Connected))
                {
                    break;
                }
                if (_cySocket.Connected == false)
                {
                    break;
                }
                var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
                Int16 cyfTotalBytes = 0;
                // Body length 0, so only the 14-byte header is sent.
                AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.HeartBeat, ref cyfTotalBytes);
                try
                {
                    _cyStream.Write(clvArr, 0, cyfTotalBytes);
                }
                catch (Exception)
                {
                    OnMsgUpdate(MessageCode.HeartBeat, "Unable to send heartbeat request to client !!");
                    ExgLoggedIn = false;
                }

                // The sleep follows the write, so the first heartbeat goes out as soon as the
                // thread starts.
                Thread.Sleep(50000);
            }
        }

        /// <summary>
        /// Writes the first ten header bytes into sentBytes and converts messageLength from body
        /// size to frame size. A body of 8 bytes gets a header length of 22 at offsets 2 and 3, and
        /// messageLength comes back as 22. Bytes 10 to 13 are left as the caller had them, which is
        /// zero in every caller's fresh buffer.
        /// </summary>
        private void AddHeaderToPacketBeforeSend(ref byte[] sentBytes, Int16 messageType, ref Int16 messageLength)
        {
            //fill in the header
            sentBytes[0] = 255;
            sentBytes[1] = 0;
            // BitConverter uses host byte order, so on a little-endian host a 44-byte frame length
            // is sent as 0x2C, 0x00; the Listener decodes received lengths the same way.
            var cyLen = BitConverter.GetBytes((Int16)(messageLength + 14));
            Buffer.BlockCopy(cyLen, 0, sentBytes, 2, 2);

            var cyType = BitConverter.GetBytes(messageType);
            // Message code at offsets 4 and 5, the same place ReaderThread reads the opcode from
            // in received frames.
            Buffer.BlockCopy(cyType, 0, sentBytes, 4, 2);

            // Bytes 6 to 9 go out as zero; in received frames ReaderThread reads an Int32 error
            // code from this same position.
            sentBytes[6] = 0;
            sentBytes[7] = 0;
            sentBytes[8] = 0;
            sentBytes[9] = 0;

            // The caller writes this many bytes, so header and body go out in one Write call.
            messageLength = (Int16)(messageLength + 14);
        }

        /// <summary>
        /// Marshals a logicset struct to offset 14 of sentBytes and returns its size as the body
        /// length for AddHeaderToPacketBeforeSend. It is shared by start, pause, add, update and
        /// delete, which differ only in the message code they pass next. The struct must marshal to
        /// at most 1010 bytes to fit the buffer.
        /// </summary>
        private Int16 PrepareLogicsetPacket(ref byte[] sentBytes, CydsStrategyLogicset cfvLogicset)
        {
            //wrap
            var cyLength = (Int16)Marshal.SizeOf(cfvLogicset);
            var cyBuffer = new byte[cyLength];

            // Zeroed first, as in the order methods, so bytes the marshaller leaves unwritten go
            // out as zeros.
            var ptr = Marshal.AllocHGlobal(cyLength); Marshal.Copy(new byte[cyLength], 0, ptr, cyLength);
            Marshal.StructureToPtr(cfvLogicset, ptr, true);
            Marshal.Copy(ptr, cyBuffer, 0, cyLength);
            Buffer.BlockCopy(cyBuffer, 0, sentBytes, 14, cyLength);
            Marshal.FreeHGlobal(ptr);

            return cyLength;
        }

        /// <summary>
        /// Returns false without writing, after a LogicsetStartFailure message, when there is no
        /// connected socket; otherwise it returns true once the frame is written. ReaderThread
        /// handles the LogicsetStartSuccess and LogicsetStartFailure codes.
        /// </summary>
        public bool StartLogicset(CydsStrategyLogicset cfvLogicset)
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                OnMsgUpdate(MessageCode.LogicsetStartFailure, "Start Logic set failed : User not logged in !!");
                ExgLoggedIn = false;
                // ExgLoggedIn was just set to false, so this returns false.
                return ExgLoggedIn;
            }

            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            Int16 cyFlength = PrepareLogicsetPacket(ref clvArr, cfvLogicset);
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.LogicsetStartRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);
            return true;
        }

        /// <summary>
        /// Same checks and framing as StartLogicset under LogicsetPauseRequest; ReaderThread
        /// handles LogicsetPauseSuccess and LogicsetPauseFailure.
        /// </summary>
        public bool PauseLogicset(CydsStrategyLogicset cfvLogicset)
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                OnMsgUpdate(MessageCode.LogicsetPauseFailure, "Pause Logic sets failed: User not logged in!!");
                ExgLoggedIn = false;
                return ExgLoggedIn;
            }

            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            Int16 cyFlength = PrepareLogicsetPacket(ref clvArr, cfvLogicset);
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.LogicsetPauseRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);

            return true;
        }

        /// <summary>
        /// Sends the locally built logicset under LogicsetAddRequest. The LogicsetAddSuccess case
        /// looks every leg token up in the contract table, so each token needs a matching entry
        /// there.
        /// </summary>
        public bool AddLogicset(CydsStrategyLogicset cfvLogicset)
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                OnMsgUpdate(MessageCode.LogicsetAddFailure, "Add Logic sets: User is not logged in !!");
                ExgLoggedIn = false;
                return ExgLoggedIn;
            }
            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            Int16 cyFlength = PrepareLogicsetPacket(ref clvArr, cfvLogicset);
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.LogicsetAddRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);

            return true;
        }

        /// <summary>
        /// Sent under LogicsetModifyRequest, so ReaderThread handles its outcome in the
        /// LogicsetModifySuccess and LogicsetModifyFailure cases.
        /// </summary>
        public bool UpdateLogicset(CydsStrategyLogicset cfvLogicset)
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                ExgLoggedIn = false;
                OnMsgUpdate(MessageCode.LogicsetModifyFailure, "Update logic sets: Server Side Disconnected, Relogin to continue!!");
                return ExgLoggedIn;
            }

            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            Int16 cyFlength = PrepareLogicsetPacket(ref clvArr, cfvLogicset);
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.LogicsetModifyRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);

            return true;
        }

        /// <summary>
        /// Same framing as the other logicset requests, under LogicsetDelRequest; ReaderThread
        /// handles LogicsetDelSuccess and LogicsetDelFailure.
        /// </summary>
        public bool DeleteLogicset(CydsStrategyLogicset cfvLogicset)
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                OnMsgUpdate(MessageCode.LogicsetDelFailure, "Delete Logic sets: Server Side Disconnected, Relogin to continue!!");
                ExgLoggedIn = false;
                return ExgLoggedIn;
            }

            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            Int16 cyFlength = PrepareLogicsetPacket(ref clvArr, cfvLogicset);
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.LogicsetDelRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);
            return false;
        }

        /// <summary>
        /// Header-only request of 14 bytes. ReaderThread handles LogicsetDownloadBegin and
        /// LogicsetDownloadEnd, and a LoginSuccess reply sends this request right after
        /// DownloadStrategies.
        /// </summary>
        public bool DownloadLogicset()
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                ExgLoggedIn = false;
                OnMsgUpdate(MessageCode.LogicsetDownloadFailure, "Download LogicSets:Server Side Disconnected, Relogin to continue!!");
                return ExgLoggedIn;
            }

            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            Int16 cyFlength = 0;
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.LogicsetDownloadRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);

            return false;
        }

        /// <summary>
        /// Header-only request, also sent from ReaderThread on every LoginSuccess. Its
        /// StrategiesDownloadResponse body is decoded as one StrategiesDownload struct.
        /// </summary>
        public bool DownloadStrategies()
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                ExgLoggedIn = false;
                OnMsgUpdate(MessageCode.LogicsetDownloadFailure, "Download Strategies:Server Side Disconnected, Relogin to continue!!");
                return ExgLoggedIn;
            }

            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            Int16 cyFlength = 0;
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.StrategiesDownloadRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);

            return false;
        }

        /// <summary>
        /// Header-only request. Each UsersDownloadResponse frame carries one CydsUsers, raised
        /// through UsersUpdate, and UsersDownloadSuccess or UsersDownloadFailure produce only log
        /// lines.
        /// </summary>
        public bool DownloadUsers()
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                ExgLoggedIn = false;
                // The disconnect message is tagged with the request code itself rather than a
                // failure code, as in the other users and limits methods.
                OnMsgUpdate(MessageCode.UsersDownloadRequest, "Download Users : Server Side Disconnected, Relogin to continue!!");
                return ExgLoggedIn;
            }

            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            Int16 cyFlength = 0;
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.UsersDownloadRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);

            return false;
        }

        /// <summary>
        /// Marshals the CydsUsers struct behind the header under UsersSaveRequest, with the same
        /// zeroing and 1010-byte limit as the order methods.
        /// </summary>
        public bool SaveUsers(CydsUsers cfvUser)
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                OnMsgUpdate(MessageCode.UsersSaveRequest, "Save Users : Server Side Disconnected, Relogin to continue!!");
                ExgLoggedIn = false;
                return ExgLoggedIn;
            }

            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            //wrap
            var cyLength = (Int16)Marshal.SizeOf(cfvUser);
            var cyBuffer = new byte[cyLength];

            var ptr = Marshal.AllocHGlobal(cyLength); Marshal.Copy(new byte[cyLength], 0, ptr, cyLength);
            Marshal.StructureToPtr(cfvUser, ptr, true);
            Marshal.Copy(ptr, cyBuffer, 0, cyLength);
            Buffer.BlockCopy(cyBuffer, 0, clvArr, 14, cyLength);
            Marshal.FreeHGlobal(ptr);

            // cyLength is turned from body size into frame size here and then used as the write
            // count.
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.UsersSaveRequest, ref cyLength);
            _cyStream.Write(clvArr, 0, cyLength);

            return true;
        }

        /// <summary>
        /// Header-only request; CydsRmLimits frames come back through RmLimitUpdate, and
        /// RmLimitsDownloadSuccess or RmLimitsDownloadFailure produce only log lines.
        /// </summary>
        public bool DownloadRmLimits()
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                ExgLoggedIn = false;
                OnMsgUpdate(MessageCode.RmLimitsDownloadRequest, "Download RmLimits : Server Side Disconnected, Relogin to continue!!");
                return ExgLoggedIn;
            }

            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            Int16 cyFlength = 0;
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.RmLimitsDownloadRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);

            return false;
        }

        /// <summary>
        /// Marshals CydsRmLimits behind the header under RmLimitsSaveRequest; ReaderThread has no
        /// save-reply case for it.
        /// </summary>
        public bool SaveRmLimits(CydsRmLimits cfvLimits)
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                OnMsgUpdate(MessageCode.RmLimitsSaveRequest, "Save RmLimits : Server Side Disconnected, Relogin to continue!!");
                ExgLoggedIn = false;
                return ExgLoggedIn;
            }

            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            //wrap
            var cyLength = (Int16)Marshal.SizeOf(cfvLimits);
            var cyBuffer = new byte[cyLength];

            var ptr = Marshal.AllocHGlobal(cyLength); Marshal.Copy(new byte[cyLength], 0, ptr, cyLength);
            Marshal.StructureToPtr(cfvLimits, ptr, true);
            Marshal.Copy(ptr, cyBuffer, 0, cyLength);
            Buffer.BlockCopy(cyBuffer, 0, clvArr, 14, cyLength);
            Marshal.FreeHGlobal(ptr);

            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.RmLimitsSaveRequest, ref cyLength);
            _cyStream.Write(clvArr, 0, cyLength);

            return true;
        }

        /// <summary>
        /// Header-only request; each DownloadBanScriptsResponse frame carries one CydsBanScripts
        /// raised through BannedScriptUpdate.
        /// </summary>
        public bool DownloadBannedScripts()
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                ExgLoggedIn = false;
                OnMsgUpdate(MessageCode.DownloadBanScriptsRequest, "Download Banned scripts : Server Side Disconnected, Relogin to continue!!");
                return ExgLoggedIn;
            }

            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            Int16 cyFlength = 0;
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.DownloadBanScriptsRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);

            return false;
        }

        /// <summary>
        /// Marshals one CydsBanScripts under SaveBanScriptsRequest. ReaderThread logs
        /// SaveBanScriptsSuccess or SaveBanScriptsFailure.
        /// </summary>
        public bool SaveBanScript(CydsBanScripts data)
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                OnMsgUpdate(MessageCode.SaveBanScriptsRequest, "Save BAN Script : Server Side Disconnected, Relogin to continue!!");
                ExgLoggedIn = false;
                return ExgLoggedIn;
            }

            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            //wrap
            var cyLength = (Int16)Marshal.SizeOf(data);
            var cyBuffer = new byte[cyLength];

            var ptr = Marshal.AllocHGlobal(cyLength); Marshal.Copy(new byte[cyLength], 0, ptr, cyLength);
            Marshal.StructureToPtr(data, ptr, true);
            Marshal.Copy(ptr, cyBuffer, 0, cyLength);
            Buffer.BlockCopy(cyBuffer, 0, clvArr, 14, cyLength);
            Marshal.FreeHGlobal(ptr);

            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.SaveBanScriptsRequest, ref cyLength);
            _cyStream.Write(clvArr, 0, cyLength);

            return true;
        }

        /// <summary>
        /// Marshals CydsCtclLimitDetails under CTCLLimitsSaveRequest, with the same zeroing and
        /// size limit as the other save methods.
        /// </summary>
        public bool SaveCtclLimits(CydsCtclLimitDetails cfvCtclLimits)
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                OnMsgUpdate(MessageCode.CTCLLimitsSaveRequest, "Save CTCLLimits : Server Side Disconnected, Relogin to continue!!");
                ExgLoggedIn = false;
                return ExgLoggedIn;
            }

            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            //wrap
            var cyLength = (Int16)Marshal.SizeOf(cfvCtclLimits);
            var cyBuffer = new byte[cyLength];

            var ptr = Marshal.AllocHGlobal(cyLength); Marshal.Copy(new byte[cyLength], 0, ptr, cyLength);
            Marshal.StructureToPtr(cfvCtclLimits, ptr, true);
            Marshal.Copy(ptr, cyBuffer, 0, cyLength);
            Buffer.BlockCopy(cyBuffer, 0, clvArr, 14, cyLength);
            Marshal.FreeHGlobal(ptr);

            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.CTCLLimitsSaveRequest, ref cyLength);
            _cyStream.Write(clvArr, 0, cyLength);

            return true;
        }

        /// <summary>
        /// Header-only request; CTCL limit frames come back through CtclLimitUpdate.
        /// </summary>
        public bool DownloadCtclLimits()
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                ExgLoggedIn = false;
                OnMsgUpdate(MessageCode.CTCLLimitsDownloadRequest, "Download CTCLLimits : Server Side Disconnected, Relogin to continue!!");
                return ExgLoggedIn;
            }

            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            Int16 cyFlength = 0;
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.CTCLLimitsDownloadRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);

            return false;
        }

        /// <summary>
        /// Header-only request; each RmDprDownloadResponse frame carries one CydsRmInputDpr raised
        /// through RmDprUpdate.
        /// </summary>
        public bool DownloadDpr()
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                ExgLoggedIn = false;
                OnMsgUpdate(MessageCode.RmDprDownloadRequest, "Download Input Circuit Limits : Server Side Disconnected, Relogin to continue!!");
                return ExgLoggedIn;
            }

            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            Int16 cyFlength = 0;
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.RmDprDownloadRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);

            return false;
        }

        /// <summary>
        /// Marshals CydsRmInputDpr under RmDprSaveRequest with the same framing as the other save
        /// methods.
        /// </summary>
        public bool SaveRmDprrLimits(CydsRmInputDpr cfvDprLimits)
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                OnMsgUpdate(MessageCode.RmDprSaveRequest, "Save Input Circuit Limits : Server Side Disconnected, Relogin to continue!!");
                ExgLoggedIn = false;
                return ExgLoggedIn;
            }

            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            //wrap
            var cyLength = (Int16)Marshal.SizeOf(cfvDprLimits);
            var cyBuffer = new byte[cyLength];

            var ptr = Marshal.AllocHGlobal(cyLength); Marshal.Copy(new byte[cyLength], 0, ptr, cyLength);
            Marshal.StructureToPtr(cfvDprLimits, ptr, true);
            Marshal.Copy(ptr, cyBuffer, 0, cyLength);
            Buffer.BlockCopy(cyBuffer, 0, clvArr, 14, cyLength);
            Marshal.FreeHGlobal(ptr);

            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.RmDprSaveRequest, ref cyLength);
            _cyStream.Write(clvArr, 0, cyLength);

            return true;
        }

        /// <summary>
        /// First of three calls for a contract-file upload: this start frame carrying
        /// Contractfileupload, then SendFileUpload once per chunk, then SendFileUploadEnd. The
        /// caller keeps that order; this class writes each frame as it is called.
        /// </summary>
        public bool SendFileUploadStart(Contractfileupload fvContractfileupload)
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                OnMsgUpdate(MessageCode.UploadContractFileStart, "UploadContractFileStart : Server Side Disconnected, Relogin to continue!!");
                ExgLoggedIn = false;
                return ExgLoggedIn;
            }

            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            //wrap
            var cyLength = (Int16)Marshal.SizeOf(fvContractfileupload);
            var cyBuffer = new byte[cyLength];

            var ptr = Marshal.AllocHGlobal(cyLength); Marshal.Copy(new byte[cyLength], 0, ptr, cyLength);
            Marshal.StructureToPtr(fvContractfileupload, ptr, true);
            Marshal.Copy(ptr, cyBuffer, 0, cyLength);
            Buffer.BlockCopy(cyBuffer, 0, clvArr, 14, cyLength);
            Marshal.FreeHGlobal(ptr);

            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.UploadContractFileStart, ref cyLength);
            _cyStream.Write(clvArr, 0, cyLength);

            return true;
        }

        /// <summary>
        /// Sends the first length bytes of data as one UploadContractFile body. length must be at
        /// most 1010 so the copy to offset 14 fits, and data must hold that many bytes, or
        /// BlockCopy throws. A 1000-byte chunk goes out as a 1014-byte frame.
        /// </summary>
        public bool SendFileUpload(Byte[] data, int length)
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                // The disconnect report uses the UploadContractFileStart tag for all three upload
                // steps.
                OnMsgUpdate(MessageCode.UploadContractFileStart, "UploadContractFileStart : Server Side Disconnected, Relogin to continue!!");
                ExgLoggedIn = false;
                return ExgLoggedIn;
            }

            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            //wrap
            var cyLength = (Int16) length;
            Buffer.BlockCopy(data, 0, clvArr, 14, cyLength);

            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.UploadContractFile, ref cyLength);
            _cyStream.Write(clvArr, 0, cyLength);

            return true;
        }

        /// <summary>
        /// Header-only frame that closes an upload begun with SendFileUploadStart.
        /// </summary>
        public bool SendFileUploadEnd()
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                OnMsgUpdate(MessageCode.UploadContractFileStart, "UploadContractFileEnd : Server Side Disconnected, Relogin to continue!!");
                ExgLoggedIn = false;
                return ExgLoggedIn;
            }

            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            Int16 cyLength = 0;
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.UploadContractFileEnd, ref cyLength);
            _cyStream.Write(clvArr, 0, cyLength);

            return true;
        }

        /// <summary>
        /// The body is two UInt32 values, start at offset 14 and end at 18, in host byte order. The
        /// 8-byte body makes a 22-byte frame. DownloadOrderErrors and DownloadBadlaHistory use the
        /// same layout with their own codes.
        /// </summary>
        public bool DownloadTradeHistory(uint startTime, uint endTime)
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                ExgLoggedIn = false;
                OnMsgUpdate(MessageCode.LoginFailure, "Download Trades: Server Side Disconnected, Relogin to continue!!");
                return ExgLoggedIn;
            }

            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();

            // Body length 8 covers the two 4-byte times at offsets 14 to 21.
            Int16 cyFlength = 8;
            var cyStart_time_byte = BitConverter.GetBytes(startTime);
            Buffer.BlockCopy(cyStart_time_byte, 0, clvArr, 14, 4);
            cyStart_time_byte = BitConverter.GetBytes(endTime);
            Buffer.BlockCopy(cyStart_time_byte, 0, clvArr, 18, 4);

            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.TradeDownloadRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);

            return true;
        }

        /// <summary>
        /// Same two-time body as DownloadTradeHistory, under OrderErrorDownloadRequest;
        /// ReaderThread logs OrderErrorDownloadFailure.
        /// </summary>
        public bool DownloadOrderErrors(uint startTime, uint endTime)
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                ExgLoggedIn = false;
                OnMsgUpdate(MessageCode.LoginFailure, "Download Order Error- Server Side Disconnected, Relogin to continue!!");
                return ExgLoggedIn;
            }

            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();

            Int16 cyFlength = 8;
            var cyStart_time_byte = BitConverter.GetBytes(startTime);
            Buffer.BlockCopy(cyStart_time_byte, 0, clvArr, 14, 4);
            cyStart_time_byte = BitConverter.GetBytes(endTime);
            Buffer.BlockCopy(cyStart_time_byte, 0, clvArr, 18, 4);

            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.OrderErrorDownloadRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);

            return true;
        }

        /// <summary>
        /// Same two-time body under BadlaDownloadRequest; ReaderThread decodes BadlaNotification
        /// frames and logs BadlaDownloadFailure.
        /// </summary>
        public bool DownloadBadlaHistory(uint startTime, uint endTime)
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                ExgLoggedIn = false;
                OnMsgUpdate(MessageCode.LoginFailure, "Download Badla History Error- Server Side Disconnected, Relogin to continue!!");
                return ExgLoggedIn;
            }


            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();

            Int16 cyFlength = 8;
            var cyStart_time_byte = BitConverter.GetBytes(startTime);
            Buffer.BlockCopy(cyStart_time_byte, 0, clvArr, 14, 4);
            cyStart_time_byte = BitConverter.GetBytes(endTime);
            Buffer.BlockCopy(cyStart_time_byte, 0, clvArr, 18, 4);

            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.BadlaDownloadRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);

            return true;
        }

        /// <summary>
        /// Header-only request. Unlike the other download methods it logs before checking the
        /// socket, so the log line appears even when nothing is sent.
        /// </summary>
        public bool DownloadPendingOrders()
        {
            OnMsgUpdate(MessageCode.PendingOrderDownloadRequest, "Download Order Error Request Sent to Server!!");
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                ExgLoggedIn = false;
                OnMsgUpdate(MessageCode.LoginFailure, "Download Order Error- Server Side Disconnected, Relogin to continue!!");
                return ExgLoggedIn;
            }

            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();

            Int16 cyFlength = 0;
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16) MessageCode.PendingOrderDownloadRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);

            return true;
        }

        /// <summary>
        /// Returns ExgAddedStrategy, first sleeping one millisecond when no strategy is marked
        /// added and the user is logged in.
        /// </summary>
        public bool CurrentStrategyStatus()
        {
            if ((!ExgAddedStrategy) && (ExgLoggedIn))
            {
                Thread.Sleep(1);
            }

            return ExgAddedStrategy;
        }

        /// <summary>
        /// Header-only request. ReaderThread logs the SquareoffCurMonExpContractSuccess or
        /// SquareoffCurMonExpContractFailure reply. The three square-off methods differ only in
        /// their message codes.
        /// </summary>
        public void SquareoffTodaysCurMonPositions()
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                ExgLoggedIn = false;
                OnMsgUpdate(MessageCode.SquareoffCurMonExpContractFailure, "Squareoff failure: Server Side Disconnected, Relogin to continue!!");
                return;
            }

            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            Int16 cyFlength = 0;
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.SquareoffCurMonExpContractsRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);
        }

        /// <summary>
        /// Same as the current-month request, with the near-month codes.
        /// </summary>
        public void SquareoffTodaysNearMonPositions()
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                ExgLoggedIn = false;
                OnMsgUpdate(MessageCode.SquareoffNearMonExpContractFailure, "Squareoff failure: Server Side Disconnected, Relogin to continue!!");
                return;
            }

            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            Int16 cyFlength = 0;
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.SquareoffNearMonExpContractsRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);
        }

        /// <summary>
        /// Same again, with the far-month codes.
        /// </summary>
        public void SquareoffTodaysFarMonPositions()
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                ExgLoggedIn = false;
                OnMsgUpdate(MessageCode.SquareoffFarMonExpContractFailure, "Squareoff failure: Server Side Disconnected, Relogin to continue!!");
                return;
            }

            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            Int16 cyFlength = 0;
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.SquareoffFarMonExpContractsRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);
        }

        /// <summary>
        /// Marshals the TbtNotifyRequest behind the header as TbtRefreshRequest. ReaderThread turns
        /// a TbtRefreshUpdate reply into a TbtSnapquote event and a TbtUpdateNotFound reply into a
        /// log line.
        /// </summary>
        public void TtbRefreshRequest(TbtNotifyRequest treq)
        {
            if ((_cySocket == null) || (_cySocket.Connected == false))
            {
                ExgLoggedIn = false;
                OnMsgUpdate(MessageCode.TbtRefreshRequest, "TbtRefreshRequest failure: Server Side Disconnected, Relogin to continue!!");
            }
            else
            {
                // Built only on the connected branch; the disconnected branch only reports and
                // clears the flag.
                var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
                //wrap
                var cyLength = (Int16)Marshal.SizeOf(treq);
                var cyBuffer = new byte[cyLength];

                var ptr = Marshal.AllocHGlobal(cyLength); Marshal.Copy(new byte[cyLength], 0, ptr, cyLength);
                Marshal.StructureToPtr(treq, ptr, true);
                Marshal.Copy(ptr, cyBuffer, 0, cyLength);
                Buffer.BlockCopy(cyBuffer, 0, clvArr, 14, cyLength);
                Marshal.FreeHGlobal(ptr);

                AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.TbtRefreshRequest, ref cyLength);
                _cyStream.Write(clvArr, 0, cyLength);
            }
        }

        /// <summary>
        /// Reads one frame per pass from _cyStream. It first reads exactly four bytes for marker
        /// and length, looping because Read can return fewer bytes than asked, then the rest of the
        /// frame up to the stated length. Each complete frame is logged as hex and handed to
        /// _receivedCirbuffer in its own array. A zero-length read, a stream exception, a bad
        /// marker or a bad length ends the loop, and the code after the loop closes the socket and
        /// clears ExgLoggedIn.
        /// </summary>
        private void Listener()
        {
            // Set by the inner read loops so the outer loop can break after they do.
            var forceExit = false;
            while (_cySocket != null)
            {
                if ((_cySocket.Client == null) || (_cySocket.Client.Connected == false))
                {
                    break;
                }
                if (_cySocket.Connected == false)
                {
                    break;
                }
                var totalBytes = 0;
                // A new array for each frame, so the one handed to the circular buffer is not
                // overwritten by the next read.
                var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
                Int16 messageLen;
                try
                {
                    // If the first Read returns 1 byte, the next asks for 3 at offset 1, and so on
                    // until totalBytes reaches 4.
                    while (totalBytes < 4)
                    {
                        //HheaderLength checks
                        int receivedBytes = _cyStream.Read(clvArr, totalBytes, 4 - totalBytes);
                        if (receivedBytes < 0)
                        {
                            OnMsgUpdate(MessageCode.UserDisconnected, "Listener : Connection was forcibly closed from server side, need to relogin.");
                            _cySocket.Close();
                            if (_clvHeartBeat != null)
                                if (_clvHeartBeat.IsAlive)
                                    _clvHeartBeat.Abort();
                            forceExit = true;
                            ExgLoggedIn = false;
                            break;
                        }
                        // A zero-byte read means the peer closed its side. The socket is closed
                        // and the heartbeat aborted so it stops writing to a dead stream.
                        if (receivedBytes == 0)
                        {
                            OnMsgUpdate(MessageCode.UserDisconnected, "Listener : Abrupt behaviour of connection, received packet is zero bytes.");
                            _cySocket.Close();
                            if (_clvHeartBeat != null)
                                if (_clvHeartBeat.IsAlive)
                                    _clvHeartBeat.Abort();
                            forceExit = true;
                            ExgLoggedIn = false;
                            break;
                        }
                        totalBytes = totalBytes + receivedBytes;
                    }

                    // Leaves the outer loop as well when the header loop ended the session.
                    if (forceExit)
                    {
                        break;
                    }
                }
                catch (Exception)
                {
                    // An exception during the header read breaks without closing the socket or
                    // aborting the heartbeat here. The code after the loop closes the socket if it
                    // still reports connected.
                    OnMsgUpdate(MessageCode.UserDisconnected, "Connection was forcibly closed from server side, need to relogin!!");
                    ExgLoggedIn = false;
                    break;
                }

                // The frame must start with 255, 0. Anything else means the stream is out of step,
                // and the connection is dropped rather than resynchronised.
                if ((clvArr[0] != 255) || (clvArr[1] != 0))
                {
                    OnMsgUpdate(MessageCode.PacketError, "Listener : Invalid packet received from server side, disconnecting client.");
                    _cySocket.Close();
                    _cyStream.Flush();
                    if (_clvHeartBeat != null)
                        if (_clvHeartBeat.IsAlive)
                            _clvHeartBeat.Abort();
                    ExgLoggedIn = false;
                    break;
                }

                //get packetlength
                messageLen = BitConverter.ToInt16(clvArr, 2);
                // The length must cover the 14-byte header and fit the 1024-byte array. 13 or 1025
                // disconnects, and lengths of 32,768 and above read as negative and fail the lower
                // bound. 14 is a header-only frame and skips the body loop.
                if ((messageLen < 14) || (messageLen > clvArr.Length))
                {
                    OnMsgUpdate(MessageCode.PacketError, "Listener : Invalid packet length received from server side, disconnecting client.");
                    _cySocket.Close();
                    _cyStream.Flush();
                    if (_clvHeartBeat != null)
                        if (_clvHeartBeat.IsAlive)
                            _clvHeartBeat.Abort();
                    ExgLoggedIn = false;
                    break;
                }
                // The body read starts at offset 4; for a length of 60 it asks for 56 more bytes
                // and repeats on short reads.
                totalBytes = 4; //first four bytes are already read
                forceExit = false;

                while (totalBytes < messageLen)
                {
                    // A connection reset inside the body ends the session like a zero-byte read.
                    int read;
                    try
                    {
                        read = _cyStream.Read(clvArr, totalBytes, messageLen - totalBytes);
                    }
                    catch (Exception)
                    {
                        read = 0;
                    }
                    if (read < 0)
                    {
                        OnMsgUpdate(MessageCode.UserDisconnected, "Listener : Connection was forcibly closed from server side, need to relogin.");
                        _cySocket.Close();
                        _cyStream.Flush();
                        if (_clvHeartBeat != null)
                            if (_clvHeartBeat.IsAlive)
                                _clvHeartBeat.Abort();
                        forceExit = true;
                        ExgLoggedIn = false;
                        break;
                    }
                    if (read == 0)
                    {
                        OnMsgUpdate(MessageCode.UserDisconnected, "Listener :  Abrupt behaviour of connection, received packet is zero bytes.");
                        _cySocket.Close();
                        _cyStream.Flush();
                        if (_clvHeartBeat != null)
                            if (_clvHeartBeat.IsAlive)
                                _clvHeartBeat.Abort();
                        forceExit = true;
                        ExgLoggedIn = false;
                        break;
                    }
                    // Advances by what was read, so the next Read fills the gap and asks only for
                    // what remains.
                    totalBytes = totalBytes + read;
                }
                // Leaves the outer loop when the body read ended the session.
                if (forceExit)
                {
                    break;
                }
                _cyStream.Flush();
                // Hex dump of exactly the frame's bytes with colons between them; a header
                // starting 255, 0, 14, 0 shows as FF:00:0E:00.
                OnMsgUpdate(MessageCode.DebugPacketLog, BitConverter.ToString(clvArr, 0, messageLen).Replace('-', ':'));
                // The whole 1024-byte array is passed, trailing zeros included; ReaderThread reads
                // the real length back from offsets 2 and 3.
                _receivedCirbuffer.write_to_buffer(clvArr);
            }
            // Reached by every exit from the loop, so the header-exception path, which breaks
            // without closing, still closes the socket here.
            if (_cySocket != null)
                if (_cySocket.Connected)
                    _cySocket.Close();
            if (_cyStream != null)
                _cyStream.Flush();
            // Final write of the flag from this thread; a later LoginSuccess on a new connection
            // sets it again.
            ExgLoggedIn = false;
        }

        /// <summary>
        /// Takes frames from _receivedCirbuffer in an endless loop and dispatches on the Int16
        /// message code at offset 4. Bodies start at offset 14. They are either raw fields read
        /// with BitConverter or structs copied through unmanaged memory and read with
        /// Marshal.PtrToStructure. Each case writes a log line through MsgUpdate and, where it has
        /// one, raises its own event. Codes with no case are ignored without a message.
        /// </summary>
        private void ReaderThread()
        {
            while (true)
            {
                // Each item is the 1024-byte array the Listener wrote for one frame.
                var buf = (byte[])_receivedCirbuffer.read_from_buffer();
                // Frame length including the 14-byte header. Bodies are this minus 14, so a length
                // of 94 gives an 80-byte body.
                var clvPacketLength = BitConverter.ToInt16(buf, 2);
                var opcode = (MessageCode)BitConverter.ToInt16(buf, 4);

                switch (opcode)
                {
                    case MessageCode.ErrorExchangeNotification:
                        {
                            // Layout: ErrCode Int32 at 6, token Int32 at 14, reason Int32 at 18,
                            // and text from 22 to the frame's end. Math.Max keeps a frame shorter
                            // than 22 bytes from giving BlockCopy a negative count.
                            var clvErrorString = new byte[1024];
                            var errCode = (ErrCode)BitConverter.ToInt32(buf, 6);
                            var clvTokenNo = BitConverter.ToInt32(buf, 14);
                            var cyReasonCode = (BseReasonCode)BitConverter.ToInt32(buf, 18);
                            Buffer.BlockCopy(buf, 22, clvErrorString, 0, Math.Max(0, clvPacketLength - 22));
                            // The whole 1024-byte array is decoded, so the string carries NUL
                            // characters after the text.
                            String clvErrorMsg = Encoding.UTF8.GetString(clvErrorString);

                            //build the string for the collateral alarm
                            String clvSymbolName = "";
                            // The line starts as "code,reason", and the text is appended in one of
                            // the forms below.
                            String clvData = errCode + "," + cyReasonCode;
                            try
                            {
                                // CollateralAlert text is read as two comma-separated parts. For a
                                // known NSECUR token, symbol X and series Y are placed between
                                // parts A and B, giving ", A Position Limit X-YB". For an unknown
                                // token the words Overall Utilization go there instead.
                                if (errCode == ErrCode.CollateralAlert)
                                {
                                    //if the token number is a known product, report its position limit
                                    if (Global.Products[EXCHANGE.NSECUR].ContainsKey(clvTokenNo))
                                    {
                                        clvSymbolName = Global.Products[EXCHANGE.NSECUR][clvTokenNo].Symbol + "-" + Global.Products[EXCHANGE.NSECUR][clvTokenNo].Series;
                                        clvData += ", " + clvErrorMsg.Split(',')[0] + " Position Limit " + clvSymbolName + clvErrorMsg.Split(',')[1];
                                    }
                                    else
                                    {
                                        clvData += ", " + clvErrorMsg.Split(',')[0] + " Overall Utilization " + clvErrorMsg.Split(',')[1];
                                    }
                                }
                                else
                                {
                                    clvData += ", " + clvErrorMsg;
                                }
                            }
                            catch (Exception)
                            {
                                // Reached when the text has no comma or the product lookup throws;
                                // the raw text is appended instead.
                                clvData += ", " + clvErrorMsg;
                            }

                            OnMsgUpdate(MessageCode.ErrorExchangeNotification, clvData);
                        }
                        break;

                    case MessageCode.TbtUpdateNotFound:
                        {
                            var clvliteralMessage = "Instrument Not Handled at Backend.";
                            OnMsgUpdate(MessageCode.TbtUpdateNotFound, clvliteralMessage);
                        }
                        break;

                    case MessageCode.TbtRefreshUpdate:
                        {
                            // The body is copied into unmanaged memory so PtrToStructure can read
                            // it with the struct's declared layout; the block is freed right
                            // after.
                            var cyTbtData = Marshal.AllocHGlobal(clvPacketLength - 14);
                            Marshal.Copy(buf, 14, cyTbtData, clvPacketLength - 14);
                            var cySnapData = (TbtSnapquote)Marshal.PtrToStructure(cyTbtData, typeof(TbtSnapquote));
                            Marshal.FreeHGlobal(cyTbtData);

                            //pass the messages
                            OnTbtUpdate(MessageCode.TbtRefreshUpdate, cySnapData);
                        }
                        break;

                    #region OrderNotification
                    // Decodes a CydsTrade, formats one log line with symbol, scaled price and
                    // quantities, then raises TradeUpdate with the same struct.
                    case MessageCode.TradeNotification:
                        {
                            _tradeCounter++;
                            var cyOrderData = Marshal.AllocHGlobal(clvPacketLength - 14);
                            Marshal.Copy(buf, 14, cyOrderData, clvPacketLength - 14);
                            var cvalTrade = (CydsTrade)Marshal.PtrToStructure(cyOrderData, typeof(CydsTrade));
                            Marshal.FreeHGlobal(cyOrderData);

                            // A trade is at its order's price, in the scale of order prices.
                            var cyDivisor = UserControls.MarketWatch.OrderPriceScale((EXCHANGE)cvalTrade.CyExchange);
                            // Four to six decimals for any scale other than 100. At scale 100 a
                            // price of 12345 prints 123.45, and one of 12340 prints 123.40.
                            var cyDivMultiplyWd = (cyDivisor == 100) ? "0.00##" : "0.0000##";
                            var cytradePrice = cvalTrade.CyTradePrice;

                            // Contracts are keyed by a hash of exchange and token. When none
                            // matches, the numeric token is shown in place of a symbol.
                            var hash = UtilityMain.ReturnHashcodeGivenExngToken((int)cvalTrade.CyExchange, (int)cvalTrade.CyToken);
                            var cyScripnameStr = cvalTrade.CyToken.ToString();

                            if (_cygvContracts[(EXCHANGE)cvalTrade.CyExchange].ContainsKey(hash))
                                cyScripnameStr = _cygvContracts[(EXCHANGE)cvalTrade.CyExchange][hash].
                                    UniqueSymbolPerExchange;

                            // The user id array is trimmed of spaces and NULs, and the exchange
                            // order id is shown as Int64.
                            var clvliteralMessage = "[" + _tradeCounter + "][TradeNotification] [" + new string(cvalTrade.CyUserID).Trim(new[] {' ', '\0'}) + "] [" +
                                                    (EXCHANGE) cvalTrade.CyExchange + "] [" + (Strategy) cvalTrade.CyStrategy + "] [" +
                                                    cyScripnameStr + "] [Price: " + ((double)cytradePrice / cyDivisor).ToString(cyDivMultiplyWd) + "] [Qty: " +
                                                    cvalTrade.CyTradeQty + "] [Rem Qty: " + cvalTrade.CyRemQty + "] [Type: " + cvalTrade.CyOrderType + "] [OmsID: " + cvalTrade.CyOmsId +
                                                    "] [TradeNumber: " + cvalTrade.CyTradeId + "] [ExOid: " + Convert.ToInt64(cvalTrade.CyExchangeId) + "] [Sts: " + (OrderStatus) cvalTrade.CyStatus + "]";

                            //pass the messages
                            OnMsgUpdate(MessageCode.TradeNotification, clvliteralMessage);

                            //update GUI list
                            OnTradeUpdate(MessageCode.TradeNotification, cvalTrade);
                        }
                        break;

                    // Decodes a StOrderResponse and builds a line whose shape depends on the
                    // execution type, then raises OrderError with the response.
                    case MessageCode.OrderErrorNotification:
                        {
                            _orderErrorCounter++;
                            var cyOrderData = Marshal.AllocHGlobal(clvPacketLength - 14);
                            Marshal.Copy(buf, 14, cyOrderData, clvPacketLength - 14);
                            var cvalOrder = (StOrderResponse)Marshal.PtrToStructure(cyOrderData, typeof(StOrderResponse));
                            Marshal.FreeHGlobal(cyOrderData);

                            // Only BSECASH uses 10,000 here. A raw 1234500 shows as 123.4500 on
                            // BSECASH and as 12345.00 on any other exchange.
                            var cyDivisor = (cvalOrder._Exchange == (uint)EXCHANGE.BSECASH) ? 10000 : 100;
                            var cyDivMultiplyWd = (cvalOrder._Exchange == (uint)EXCHANGE.BSECASH) ? "0.0000##" : "0.00##";

                            var hash = UtilityMain.ReturnHashcodeGivenExngToken(cvalOrder._Exchange, (int)cvalOrder._Token);
                            var cyScripnameStr = cvalOrder._Token.ToString();

                            if (_cygvContracts[(EXCHANGE)cvalOrder._Exchange].ContainsKey(hash))
                                cyScripnameStr = _cygvContracts[(EXCHANGE)cvalOrder._Exchange][hash].
                                    UniqueSymbolPerExchange;

                            string clvliteralMessage;
                            //if spread or butterfly then display the leg info
                            if (cvalOrder._ExecutionType == '2')
                            {
                                clvliteralMessage = "[" + _orderErrorCounter + "][ErrorOrderNotification] [" + (EXCHANGE) cvalOrder._Exchange + "] [" + cvalOrder._ExecutionType +
                                                    "L Order] [" + (Strategy) cvalOrder._Strategy + "] [" + cyScripnameStr + "] [Error: " + (ExchangeErrorCode) cvalOrder._ErrorCode
                                                    + "] [Reson Code: " + (ReasonCode) cvalOrder._ReasonCode + "] [OmsID: " +
                                                    cvalOrder._RefId + "] [ExOid: " + Convert.ToInt64(cvalOrder._ExchangeId) + "] [Price1: " + ((double)cvalOrder._OrderPrice / cyDivisor).ToString(cyDivMultiplyWd) + "] [Qty1: " +
                                                    cvalOrder._OrderQty + "] [Price2: " + ((double)cvalOrder._OrderPrice2L / cyDivisor).ToString(cyDivMultiplyWd) + "] [Qty2: " + cvalOrder._OrderQty2L + "] [Type: " + cvalOrder._OrderType + "]";
                            }
                            else if (cvalOrder._ExecutionType == '3')
                            {
                                clvliteralMessage = "[" + _orderErrorCounter + "][ErrorOrderNotification] [" + (EXCHANGE) cvalOrder._Exchange + "] [" + cvalOrder._ExecutionType +
                                                    "L Order] [" + (Strategy) cvalOrder._Strategy + "] [" + cyScripnameStr + "] [Error: " + (ExchangeErrorCode) cvalOrder._ErrorCode
                                                    + "] [Reson Code: " + (ReasonCode) cvalOrder._ReasonCode + "] [OmsID: " +
                                                    cvalOrder._RefId + "] [ExOid: " + Convert.ToInt64(cvalOrder._ExchangeId) + "] [Price1: " + ((double)cvalOrder._OrderPrice / cyDivisor).ToString(cyDivMultiplyWd) + "] [Qty1: " +
                                                    cvalOrder._OrderQty + "] [Price2: " + ((double)cvalOrder._OrderPrice2L / cyDivisor).ToString(cyDivMultiplyWd) + "] [Qty2: " + cvalOrder._OrderQty2L + "] [Price3: " + ((double)cvalOrder._OrderPrice3L / cyDivisor).ToString(cyDivMultiplyWd) + "] [Qty3: " +
                                                    cvalOrder._OrderQty3L + "] [Type: " + cvalOrder._OrderType + "]";
                            }
                            else
                            {
                                string errMessage = "";
                                // A value that is a defined ErrCode gets the longer text from
                                // GetErrorMessageFromErrorCode. Any other value is named as an
                                // ExchangeErrorCode, or printed as its number when that enum has
                                // no such name either.
                                if (Enum.IsDefined(typeof(ErrCode), Convert.ToInt32(cvalOrder._ErrorCode)))
                                {
                                    errMessage = GetErrorMessageFromErrorCode((ErrCode) cvalOrder._ErrorCode);
                                }
                                else
                                {
                                    errMessage = ((ExchangeErrorCode) cvalOrder._ErrorCode).ToString();
                                }

                                clvliteralMessage = "[" + _orderErrorCounter + "][ErrorOrderNotification] [" + (EXCHANGE)cvalOrder._Exchange + "] [" + cvalOrder._ExecutionType +
                                                    "L Order] [" + (Strategy)cvalOrder._Strategy + "] [" + cyScripnameStr + "] [Error: " + errMessage
                                                    + "] [Reson Code: " + (ReasonCode)cvalOrder._ReasonCode + "] [OmsID: " +
                                                    cvalOrder._RefId + "] [ExOid: " + Convert.ToInt64(cvalOrder._ExchangeId) + "] [Price: " + ((double)cvalOrder._OrderPrice / cyDivisor).ToString(cyDivMultiplyWd) + "] [Qty: " +
                                                    cvalOrder._OrderQty + "] [Type: " + cvalOrder._OrderType + "]";
                            }

                            OnMsgUpdate(MessageCode.OrderErrorNotification, clvliteralMessage);

                            //raise the error occured event
                            OnOrderErrorReceived(MessageCode.OrderErrorNotification, cvalOrder);
                        }
                        break;

                    // Decodes a StOrderResponse, logs it with a price scale chosen by exchange,
                    // and raises PendingOrder whatever status it carries.
                    case MessageCode.OrderNotification:
                        {
                            _orderCounter++;
                            var cyOrderData = Marshal.AllocHGlobal(clvPacketLength - 14);
                            Marshal.Copy(buf, 14, cyOrderData, clvPacketLength - 14);
                            var cvalOrder = (StOrderResponse)Marshal.PtrToStructure(cyOrderData, typeof(StOrderResponse));
                            Marshal.FreeHGlobal(cyOrderData);

                            // Scale 100 with N2 by default, 10,000 with N4 for BSECASH or NSECUR,
                            // and 100,000 with N5 for MCXFO. An MCXFO price of 5012345 shows as
                            // 50.12345. The N formats also insert the current culture's group
                            // separators.
                            var cyDivisor = 100; //default to FNO
                            var cyDivMultiplyWd = "N2";
                            if (cvalOrder._Exchange == (uint)EXCHANGE.BSECASH || cvalOrder._Exchange == (uint)EXCHANGE.NSECUR)
                            {
                                cyDivisor = 10000;
                                cyDivMultiplyWd = "N4";
                            }
                            if (cvalOrder._Exchange == (uint)EXCHANGE.MCXFO)
                            {
                                cyDivisor = 100000;
                                cyDivMultiplyWd = "N5";
                            }

                            var hash = UtilityMain.ReturnHashcodeGivenExngToken(cvalOrder._Exchange, (int)cvalOrder._Token);
                            var cyScripnameStr = cvalOrder._Token.ToString();

                            if (_cygvContracts[(EXCHANGE)cvalOrder._Exchange].ContainsKey(hash))
                                cyScripnameStr = _cygvContracts[(EXCHANGE)cvalOrder._Exchange][hash].
                                    UniqueSymbolPerExchange;

                            // Multi-leg lines show two or three price and quantity pairs; the
                            // single-leg line adds the client order id and upper-cases the
                            // execution type.
                            if (cvalOrder._ExecutionType == '2')
                            {
                                OnMsgUpdate(MessageCode.OrderNotification, "[" + _orderCounter + "][OrderNotification] [" + (EXCHANGE) cvalOrder._Exchange + "] [" +
                                                                cvalOrder._ExecutionType + "L Order] [" +
                                                                (Strategy) cvalOrder._Strategy + "] [OmsID: " + cvalOrder._RefId + "] [ExOid: " +
                                                                Convert.ToInt64(cvalOrder._ExchangeId) + "] [" + cyScripnameStr + "] [Price1: " + ((double)cvalOrder._OrderPrice / cyDivisor).ToString(cyDivMultiplyWd) +
                                                                "] [Qty1: " + cvalOrder._OrderQty + "] [Price2: " + ((double)cvalOrder._OrderPrice2L / cyDivisor).ToString(cyDivMultiplyWd) +
                                                                "] [Qty2: " + cvalOrder._OrderQty2L + "] [Type: " + cvalOrder._OrderType + "] [Sts: " +
                                                                (OrderStatus) (cvalOrder._Status) + "]");
                            }
                            else if (cvalOrder._ExecutionType == '3')
                            {
                                OnMsgUpdate(MessageCode.OrderNotification, "[" + _orderCounter + "][OrderNotification] [" + (EXCHANGE) cvalOrder._Exchange + "] [" +
                                                                cvalOrder._ExecutionType + "L Order] [" +
                                                                (Strategy) cvalOrder._Strategy + "] [OmsID: " + cvalOrder._RefId + "] [ExOid: " +
                                                                Convert.ToInt64(cvalOrder._ExchangeId) + "] [" + cyScripnameStr + "] [Price1: " + ((double)cvalOrder._OrderPrice / cyDivisor).ToString(cyDivMultiplyWd) +
                                                                "] [Qty1: " + cvalOrder._OrderQty + "] [Price2: " + ((double)cvalOrder._OrderPrice2L / cyDivisor).ToString(cyDivMultiplyWd) +
                                                                "] [Qty2: " + cvalOrder._OrderQty2L + "] [Price3: " + ((double)cvalOrder._OrderPrice3L / cyDivisor).ToString(cyDivMultiplyWd) +
                                                                "] [Qty3: " + cvalOrder._OrderQty3L + "] [Type: " + cvalOrder._OrderType + "] [Sts: " +
                                                                (OrderStatus) (cvalOrder._Status) + "]");
                            }
                            else
                            {
                                OnMsgUpdate(MessageCode.OrderNotification, "[" + _orderCounter + "][OrderNotification] [" + (EXCHANGE) cvalOrder._Exchange + "] [" +
                                                                cvalOrder._ExecutionType.ToString().ToUpper() + " Order] [ Cl Oid : "
                                                                + cvalOrder._UniqueClientId + "] [" +
                                                                (Strategy) cvalOrder._Strategy + "] [OmsID: " + cvalOrder._RefId + "] [ExOid: " +
                                                                Convert.ToInt64(cvalOrder._ExchangeId) + "] [" + cyScripnameStr + "] [Price: " + ((double)cvalOrder._OrderPrice / cyDivisor).ToString(cyDivMultiplyWd) +
                                                                 "] [Qty: " + cvalOrder._OrderQty + "] [Type: " + cvalOrder._OrderType + "] [Sts: " +
                                                                (OrderStatus) (cvalOrder._Status) + "]");
                            }

                            //pass the messages
                            OnPendingOrderReceived(MessageCode.OrderNotification, cvalOrder);
                        }
                        break;
                    #endregion

                    #region DownloadResponse
                    // The three download-failure codes carry nothing that is read; each becomes a
                    // fixed log line.
                    case MessageCode.TradeDownloadFailure:
                        {
                            OnMsgUpdate(MessageCode.TradeDownloadFailure, "Unable to download trades.");
                        }
                        break;

                    case MessageCode.PendingOrderDownloadFailure:
                        {
                            OnMsgUpdate(MessageCode.PendingOrderDownloadFailure, "Unable to download pending orders.");
                        }
                        break;

                    case MessageCode.OrderErrorDownloadFailure:
                        {
                            OnMsgUpdate(MessageCode.OrderErrorDownloadFailure, "Unable to download orders errors.");
                        }
                        break;

                    // The body is read as one StrategiesDownload struct and passed unchanged to
                    // the StrategiesDownload event.
                    case MessageCode.StrategiesDownloadResponse:
                        {
                            var cyOrderData = Marshal.AllocHGlobal(clvPacketLength - 14);
                            Marshal.Copy(buf, 14, cyOrderData, clvPacketLength - 14);
                            var strategies = (StrategiesDownload) Marshal.PtrToStructure(cyOrderData, typeof (StrategiesDownload));
                            Marshal.FreeHGlobal(cyOrderData);
                        
                            OnMsgUpdate(MessageCode.StrategiesDownloadResponse, "Strategies download complete.");
                            OnStrategiesDownload(strategies);
                        }
                        break;
                        
                    // Decodes a CydsBadla and turns its comma-separated leg tokens into symbols
                    // for the log line before raising BadlaNotification.
                    case MessageCode.BadlaNotification:
                        {
                            _badlaCounter++;
                            var cyBadlaData = Marshal.AllocHGlobal(clvPacketLength - 14);
                            Marshal.Copy(buf, 14, cyBadlaData, clvPacketLength - 14);
                            var cyBadla = (CydsBadla)Marshal.PtrToStructure(cyBadlaData, typeof(CydsBadla));
                            Marshal.FreeHGlobal(cyBadlaData);

                            var clvLogicsets = new string(cyBadla.CyLogicset);
                            // The char array is trimmed of spaces and NULs before splitting, so
                            // trailing padding does not add pieces.
                            var cyLegTokens = clvLogicsets.Trim(new[] { ' ', '\0' }).Split(',');
                            var cyLegSymbols = "";
                            // The loop stops before the last piece, which is empty when the list
                            // ends in a comma. "101,102,103," splits into four pieces, and legs 0
                            // to 2 give "S1,S2,S3" with no comma after the last.
                            for (var i = 0; i < cyLegTokens.Length - 1; i++)
                            {
                                // Convert.ToInt32 needs each piece before the last to be a number.
                                var hash = UtilityMain.ReturnHashcodeGivenExngToken((int)cyBadla.CyExchange, Convert.ToInt32(cyLegTokens[i]));
                                var cyScripnameStr = cyLegTokens[i];

                                if (_cygvContracts[(EXCHANGE)cyBadla.CyExchange].ContainsKey(hash))
                                    cyScripnameStr = _cygvContracts[(EXCHANGE)cyBadla.CyExchange][hash].
                                        UniqueSymbolPerExchange;

                                // The first leg always gets a trailing comma and the leg at index
                                // Length-2 gets none. With only two pieces the first branch wins,
                                // so a single leg still ends in a comma.
                                if (i == 0)
                                    cyLegSymbols += cyScripnameStr + ",";
                                else if (i == cyLegTokens.Length - 2)
                                    cyLegSymbols += cyScripnameStr;
                                else if (i != cyLegTokens.Length - 1)
                                    cyLegSymbols += cyScripnameStr + ",";
                                else
                                    break;
                            }

                            OnMsgUpdate(MessageCode.BadlaNotification, "[" + _badlaCounter + "] [Badla Report][" + new string(cyBadla.CyUserId).Trim(new[] { ' ', '\0' }) + ", " + (EXCHANGE)cyBadla.CyExchange
                                                + ", " + (Strategy)cyBadla.CyStrategy + ", " + cyBadla.CyLsidx + ", " + cyLegSymbols
                                                + ", " + cyBadla.CyExchangeTime
                                                + ", " + cyBadla.CyOrderType + ", " + cyBadla.CyExecutedBadla + ", " + cyBadla.CyUserdefBadla + ", " + cyBadla.CyTotalTradeQty + "]");

                            //update GUI
                            OnBadlaNotification(cyBadla);
                        }
                        break;

                    case MessageCode.BadlaDownloadFailure:
                        {
                            OnMsgUpdate(MessageCode.BadlaDownloadFailure, "Unable to download strategy trade reports(Badla reports).");
                        }
                        break;
                    #endregion
                        
                    #region Logicset
                    // Decodes the echoed logicset, joins its legs' symbols and logs them with
                    // quantities and values before raising LogicsetUpdate.
                    case MessageCode.LogicsetAddSuccess:
                        {
                            //get the message
                            var cyLogicData = Marshal.AllocHGlobal(clvPacketLength - 14);
                            Marshal.Copy(buf, 14, cyLogicData, clvPacketLength - 14);
                            var cvalLogicSet = (CydsStrategyLogicset)Marshal.PtrToStructure(cyLogicData, typeof(CydsStrategyLogicset));
                            Marshal.FreeHGlobal(cyLogicData);

                            // Leg count comes from CyContractCount, except for FUTURE_BIDDING,
                            // which names one instrument. The symbols are joined with ", ".
                            var cyConcatInst = cvalLogicSet.CyContractCount;
                            if (cvalLogicSet.CyStrategy == (uint)Strategy.FUTURE_BIDDING) cyConcatInst = 1;
                            var cyScrips = new StContract[cyConcatInst];

                            // Indexed by the raw token with no ContainsKey test, so every leg
                            // token must already be a key in that exchange's map.
                            cyScrips[0] = _cygvContracts[(EXCHANGE)cvalLogicSet.CyExchange][(int)cvalLogicSet.CyTokens[0]];
                            var cyInstString = cyScrips[0].UniqueSymbolPerExchange;
                            for (var i = 1; i < cyConcatInst; i++)
                            {
                                cyScrips[i] = _cygvContracts[(EXCHANGE)cvalLogicSet.CyExchange][(int)cvalLogicSet.CyTokens[i]];
                                cyInstString = cyInstString + ", " + cyScrips[i].UniqueSymbolPerExchange;
                            }
                            // Ratio strategies add four quantity ratios and four buy/sell flags to
                            // the line, reading indexes 0 to 3 whatever the leg count.
                            if (cvalLogicSet.CyStrategy == (uint)Strategy.BOX_RATIO_4L 
                                    || cvalLogicSet.CyStrategy == (uint)Strategy.RATIO2L3L) 
                            {
                                OnMsgUpdate(MessageCode.LogicsetAddSuccess, "[Logicset Added] [" + (Strategy)cvalLogicSet.CyStrategy + "] [ INST : " + cyInstString + "]  [ LSIDX: " +
                                                                cvalLogicSet.CyLogicsetIdx + "] [ RATIO: " + cvalLogicSet.CyQtyRation[0] + "," + cvalLogicSet.CyQtyRation[1] + "," + cvalLogicSet.CyQtyRation[2] + "," + cvalLogicSet.CyQtyRation[3] +
                                                                "] [ BUYSELL: " + cvalLogicSet.CyBuySellFlag[0] + "," + cvalLogicSet.CyBuySellFlag[1] + "," + 
                                                                cvalLogicSet.CyBuySellFlag[2] + "," + cvalLogicSet.CyBuySellFlag[3] + "] [ " + cvalLogicSet.CyBuyQty + " , " + cvalLogicSet.CyMaxBuyQty +
                                                                " , " + cvalLogicSet.CyBuyValue + " , " + cvalLogicSet.CySellValue + " , " + cvalLogicSet.CyMaxSellQty + " , " + cvalLogicSet.CySellQty + "]");
                            }
                            else
                            {
                                OnMsgUpdate(MessageCode.LogicsetAddSuccess, "[Logicset Added] [" + (Strategy)cvalLogicSet.CyStrategy + "] [ INST : " + cyInstString + "]  [ LSIDX: " +
                                                                cvalLogicSet.CyLogicsetIdx + "] [ " + cvalLogicSet.CyBuyQty + " , " + cvalLogicSet.CyMaxBuyQty +
                                                                " , " + cvalLogicSet.CyBuyValue + " , " + cvalLogicSet.CySellValue + " , " + cvalLogicSet.CyMaxSellQty + " , " + cvalLogicSet.CySellQty + "]");
                            }

                            //update GUI
                            OnLogicsetUpdate(MessageCode.LogicsetAddSuccess, cvalLogicSet);
                        }
                        break;

                    // Same decoding and line as LogicsetAddSuccess, labelled as modified and
                    // raised with LogicsetModifySuccess.
                    case MessageCode.LogicsetModifySuccess:
                        {
                            //get the message
                            var cyLogicData = Marshal.AllocHGlobal(clvPacketLength - 14);
                            Marshal.Copy(buf, 14, cyLogicData, clvPacketLength - 14);
                            var cvalLogicSet = (CydsStrategyLogicset)Marshal.PtrToStructure(cyLogicData, typeof(CydsStrategyLogicset));
                            Marshal.FreeHGlobal(cyLogicData);

                            var cyConcatInst = cvalLogicSet.CyContractCount;
                            if (cvalLogicSet.CyStrategy == (uint)Strategy.FUTURE_BIDDING) cyConcatInst = 1;
                            var cyScrips = new StContract[cyConcatInst];

                            cyScrips[0] = _cygvContracts[(EXCHANGE)cvalLogicSet.CyExchange][(int)cvalLogicSet.CyTokens[0]];
                            var cyInstString = cyScrips[0].UniqueSymbolPerExchange;
                            for (var i = 1; i < cyConcatInst; i++)
                            {
                                cyScrips[i] = _cygvContracts[(EXCHANGE)cvalLogicSet.CyExchange][(int)cvalLogicSet.CyTokens[i]];
                                cyInstString = cyInstString + ", " + cyScrips[i].UniqueSymbolPerExchange;
                            }
                            if (cvalLogicSet.CyStrategy == (uint)Strategy.BOX_RATIO_4L
                                    || cvalLogicSet.CyStrategy == (uint)Strategy.RATIO2L3L)
                            {
                                OnMsgUpdate(MessageCode.LogicsetModifySuccess, "[Logicset Modified] [" + (Strategy)cvalLogicSet.CyStrategy + "] [ INST : " + cyInstString + "]  [ LSIDX: " +
                                                                cvalLogicSet.CyLogicsetIdx + "] [ RATIO: " + cvalLogicSet.CyQtyRation[0] + "," + cvalLogicSet.CyQtyRation[1] + "," + cvalLogicSet.CyQtyRation[2] + "," + cvalLogicSet.CyQtyRation[3] +
                                                                "] [ BUYSELL: " + cvalLogicSet.CyBuySellFlag[0] + "," + cvalLogicSet.CyBuySellFlag[1] + "," +
                                                                cvalLogicSet.CyBuySellFlag[2] + "," + cvalLogicSet.CyBuySellFlag[3] + "] [ " + cvalLogicSet.CyBuyQty + " , " + cvalLogicSet.CyMaxBuyQty +
                                                                " , " + cvalLogicSet.CyBuyValue + " , " + cvalLogicSet.CySellValue + " , " + cvalLogicSet.CyMaxSellQty + " , " + cvalLogicSet.CySellQty + "]");
                            }
                            else
                            {
                                OnMsgUpdate(MessageCode.LogicsetModifySuccess, "[Logicset Modified] [" + (Strategy)cvalLogicSet.CyStrategy + "] [ INST : " + cyInstString + "]  [ LSIDX: " +
                                                                cvalLogicSet.CyLogicsetIdx + "] [ " + cvalLogicSet.CyBuyQty + " , " + cvalLogicSet.CyMaxBuyQty +
                                                                " , " + cvalLogicSet.CyBuyValue + " , " + cvalLogicSet.CySellValue + " , " + cvalLogicSet.CyMaxSellQty + " , " + cvalLogicSet.CySellQty + "]");
                            }

                            //update GUI
                            OnLogicsetUpdate(MessageCode.LogicsetModifySuccess, cvalLogicSet);
                        }
                        break;

                    // Same decoding and line again, labelled as deleted and raised with
                    // LogicsetDelSuccess.
                    case MessageCode.LogicsetDelSuccess:
                        {
                            //get the message
                            var cyLogicData = Marshal.AllocHGlobal(clvPacketLength - 14);
                            Marshal.Copy(buf, 14, cyLogicData, clvPacketLength - 14);
                            var cvalLogicSet = (CydsStrategyLogicset)Marshal.PtrToStructure(cyLogicData, typeof(CydsStrategyLogicset));
                            Marshal.FreeHGlobal(cyLogicData);

                            var cyConcatInst = cvalLogicSet.CyContractCount;
                            if (cvalLogicSet.CyStrategy == (uint)Strategy.FUTURE_BIDDING) cyConcatInst = 1;
                            var cyScrips = new StContract[cyConcatInst];

                            cyScrips[0] = _cygvContracts[(EXCHANGE)cvalLogicSet.CyExchange][(int)cvalLogicSet.CyTokens[0]];
                            var cyInstString = cyScrips[0].UniqueSymbolPerExchange;
                            for (var i = 1; i < cyConcatInst; i++)
                            {
                                cyScrips[i] = _cygvContracts[(EXCHANGE)cvalLogicSet.CyExchange][(int)cvalLogicSet.CyTokens[i]];
                                cyInstString = cyInstString + ", " + cyScrips[i].UniqueSymbolPerExchange;
                            }
                            if (cvalLogicSet.CyStrategy == (uint)Strategy.BOX_RATIO_4L
                                    || cvalLogicSet.CyStrategy == (uint)Strategy.RATIO2L3L)
                            {
                                OnMsgUpdate(MessageCode.LogicsetDelSuccess, "[Logicset Deleted] [" + (Strategy)cvalLogicSet.CyStrategy + "] [ INST : " + cyInstString + "]  [ LSIDX: " +
                                                                cvalLogicSet.CyLogicsetIdx + "] [ RATIO: " + cvalLogicSet.CyQtyRation[0] + "," + cvalLogicSet.CyQtyRation[1] + "," + cvalLogicSet.CyQtyRation[2] + "," + cvalLogicSet.CyQtyRation[3] +
                                                                "] [ BUYSELL: " + cvalLogicSet.CyBuySellFlag[0] + "," + cvalLogicSet.CyBuySellFlag[1] + "," +
                                                                cvalLogicSet.CyBuySellFlag[2] + "," + cvalLogicSet.CyBuySellFlag[3] + "] [ " + cvalLogicSet.CyBuyQty + " , " + cvalLogicSet.CyMaxBuyQty +
                                                                " , " + cvalLogicSet.CyBuyValue + " , " + cvalLogicSet.CySellValue + " , " + cvalLogicSet.CyMaxSellQty + " , " + cvalLogicSet.CySellQty + "]");
                            }
                            else
                            {
                                OnMsgUpdate(MessageCode.LogicsetDelSuccess, "[Logicset Deleted] [" + (Strategy)cvalLogicSet.CyStrategy + "] [ INST : " + cyInstString + "]  [ LSIDX: " +
                                                                cvalLogicSet.CyLogicsetIdx + "] [ " + cvalLogicSet.CyBuyQty + " , " + cvalLogicSet.CyMaxBuyQty +
                                                                " , " + cvalLogicSet.CyBuyValue + " , " + cvalLogicSet.CySellValue + " , " + cvalLogicSet.CyMaxSellQty + " , " + cvalLogicSet.CySellQty + "]");
                            }

                            //update GUI
                            OnLogicsetUpdate(MessageCode.LogicsetDelSuccess, cvalLogicSet);
                        }
                        break;

                    // Same decoding, labelled as paused and raised with LogicsetPauseSuccess.
                    case MessageCode.LogicsetPauseSuccess:
                        {
                            //get the message
                            var cyLogicData = Marshal.AllocHGlobal(clvPacketLength - 14);
                            Marshal.Copy(buf, 14, cyLogicData, clvPacketLength - 14);
                            var cvalLogicSet = (CydsStrategyLogicset)Marshal.PtrToStructure(cyLogicData, typeof(CydsStrategyLogicset));
                            Marshal.FreeHGlobal(cyLogicData);

                            var cyConcatInst = cvalLogicSet.CyContractCount;
                            if (cvalLogicSet.CyStrategy == (uint)Strategy.FUTURE_BIDDING) cyConcatInst = 1;
                            var cyScrips = new StContract[cyConcatInst];

                            cyScrips[0] = _cygvContracts[(EXCHANGE)cvalLogicSet.CyExchange][(int)cvalLogicSet.CyTokens[0]];
                            var cyInstString = cyScrips[0].UniqueSymbolPerExchange;
                            for (var i = 1; i < cyConcatInst; i++)
                            {
                                cyScrips[i] = _cygvContracts[(EXCHANGE)cvalLogicSet.CyExchange][(int)cvalLogicSet.CyTokens[i]];
                                cyInstString = cyInstString + ", " + cyScrips[i].UniqueSymbolPerExchange;
                            }
                            if (cvalLogicSet.CyStrategy == (uint)Strategy.BOX_RATIO_4L
                                    || cvalLogicSet.CyStrategy == (uint)Strategy.RATIO2L3L)
                            {
                                OnMsgUpdate(MessageCode.LogicsetPauseSuccess, "[Logicset Paused] [" + (Strategy)cvalLogicSet.CyStrategy + "] [ INST : " + cyInstString + "]  [ LSIDX: " +
                                                                cvalLogicSet.CyLogicsetIdx + "] [ RATIO: " + cvalLogicSet.CyQtyRation[0] + "," + cvalLogicSet.CyQtyRation[1] + "," + cvalLogicSet.CyQtyRation[2] + "," + cvalLogicSet.CyQtyRation[3] +
                                                                "] [ BUYSELL: " + cvalLogicSet.CyBuySellFlag[0] + "," + cvalLogicSet.CyBuySellFlag[1] + "," +
                                                                cvalLogicSet.CyBuySellFlag[2] + "," + cvalLogicSet.CyBuySellFlag[3] + "] [ " + cvalLogicSet.CyBuyQty + " , " + cvalLogicSet.CyMaxBuyQty +
                                                                " , " + cvalLogicSet.CyBuyValue + " , " + cvalLogicSet.CySellValue + " , " + cvalLogicSet.CyMaxSellQty + " , " + cvalLogicSet.CySellQty + "]");
                            }
                            else
                            {
                                OnMsgUpdate(MessageCode.LogicsetPauseSuccess, "[Logicset Paused] [" + (Strategy)cvalLogicSet.CyStrategy + "] [ INST : "
                                            + cyInstString + "]  [ LSIDX: " + cvalLogicSet.CyLogicsetIdx + "] [ " + cvalLogicSet.CyBuyQty + " , " + cvalLogicSet.CyMaxBuyQty +
                                                                " , " + cvalLogicSet.CyBuyValue + " , " + cvalLogicSet.CySellValue + " , " + cvalLogicSet.CyMaxSellQty + " , " + cvalLogicSet.CySellQty + "]");
                            }

                            //update GUI
                            OnLogicsetUpdate(MessageCode.LogicsetPauseSuccess, cvalLogicSet);
                        }
                        break;

                    // Same decoding, labelled as started and raised with LogicsetStartSuccess.
                    case MessageCode.LogicsetStartSuccess:
                        {
                            //get the message
                            var cyLogicData = Marshal.AllocHGlobal(clvPacketLength - 14);
                            Marshal.Copy(buf, 14, cyLogicData, clvPacketLength - 14);
                            var cvalLogicSet = (CydsStrategyLogicset)Marshal.PtrToStructure(cyLogicData, typeof(CydsStrategyLogicset));
                            Marshal.FreeHGlobal(cyLogicData);

                            var cyConcatInst = cvalLogicSet.CyContractCount;
                            if (cvalLogicSet.CyStrategy == (uint)Strategy.FUTURE_BIDDING) cyConcatInst = 1;
                            var cyScrips = new StContract[cyConcatInst];

                            cyScrips[0] = _cygvContracts[(EXCHANGE)cvalLogicSet.CyExchange][(int)cvalLogicSet.CyTokens[0]];
                            var cyInstString = cyScrips[0].UniqueSymbolPerExchange;
                            for (var i = 1; i < cyConcatInst; i++)
                            {
                                cyScrips[i] = _cygvContracts[(EXCHANGE)cvalLogicSet.CyExchange][(int)cvalLogicSet.CyTokens[i]];
                                cyInstString = cyInstString + ", " + cyScrips[i].UniqueSymbolPerExchange;
                            }
                            if (cvalLogicSet.CyStrategy == (uint)Strategy.BOX_RATIO_4L
                                    || cvalLogicSet.CyStrategy == (uint)Strategy.RATIO2L3L)
                            {
                                OnMsgUpdate(MessageCode.LogicsetStartSuccess, "[Logicset Started] [" + (Strategy)cvalLogicSet.CyStrategy + "] [ INST : " + cyInstString + "]  [ LSIDX: " +
                                                                cvalLogicSet.CyLogicsetIdx + "] [ RATIO: " + cvalLogicSet.CyQtyRation[0] + "," + cvalLogicSet.CyQtyRation[1] + "," + cvalLogicSet.CyQtyRation[2] + "," + cvalLogicSet.CyQtyRation[3] +
                                                                "] [ BUYSELL: " + cvalLogicSet.CyBuySellFlag[0] + "," + cvalLogicSet.CyBuySellFlag[1] + "," +
                                                                cvalLogicSet.CyBuySellFlag[2] + "," + cvalLogicSet.CyBuySellFlag[3] + "] [ " + cvalLogicSet.CyBuyQty + " , " + cvalLogicSet.CyMaxBuyQty +
                                                                " , " + cvalLogicSet.CyBuyValue + " , " + cvalLogicSet.CySellValue + " , " + cvalLogicSet.CyMaxSellQty + " , " + cvalLogicSet.CySellQty + "]");
                            }
                            else
                            {
                                OnMsgUpdate(MessageCode.LogicsetStartSuccess, "[Logicset Started] [" + (Strategy)cvalLogicSet.CyStrategy + "] [ INST : " + cyInstString + "]  [ LSIDX: " +
                                                                cvalLogicSet.CyLogicsetIdx + "] [ " + cvalLogicSet.CyBuyQty + " , " + cvalLogicSet.CyMaxBuyQty +
                                                                " , " + cvalLogicSet.CyBuyValue + " , " + cvalLogicSet.CySellValue + " , " + cvalLogicSet.CyMaxSellQty + " , " + cvalLogicSet.CySellQty + "]");
                            }

                            //update GUI
                            OnLogicsetUpdate(MessageCode.LogicsetStartSuccess, cvalLogicSet);
                        }
                        break;

                    // Same decoding as the other logicset replies; these lines also append the
                    // executed buy and sell quantities.
                    case MessageCode.LogicsetUpdated:
                        {
                            //get the message
                            var cyLogicData = Marshal.AllocHGlobal(clvPacketLength - 14);
                            Marshal.Copy(buf, 14, cyLogicData, clvPacketLength - 14);
                            var cvalLogicSet = (CydsStrategyLogicset)Marshal.PtrToStructure(cyLogicData, typeof(CydsStrategyLogicset));
                            Marshal.FreeHGlobal(cyLogicData);

                            var cyConcatInst = cvalLogicSet.CyContractCount;
                            if (cvalLogicSet.CyStrategy == (uint)Strategy.FUTURE_BIDDING) cyConcatInst = 1;
                            var cyScrips = new StContract[cyConcatInst];

                            cyScrips[0] = _cygvContracts[(EXCHANGE)cvalLogicSet.CyExchange][(int)cvalLogicSet.CyTokens[0]];
                            var cyInstString = cyScrips[0].UniqueSymbolPerExchange;
                            for (var i = 1; i < cyConcatInst; i++)
                            {
                                cyScrips[i] = _cygvContracts[(EXCHANGE)cvalLogicSet.CyExchange][(int)cvalLogicSet.CyTokens[i]];
                                cyInstString = cyInstString + ", " + cyScrips[i].UniqueSymbolPerExchange;
                            }
                            if (cvalLogicSet.CyStrategy == (uint)Strategy.BOX_RATIO_4L
                                    || cvalLogicSet.CyStrategy == (uint)Strategy.RATIO2L3L)
                            {
                                OnMsgUpdate(MessageCode.LogicsetUpdated, "[Logicset Updated] [" + (Strategy)cvalLogicSet.CyStrategy + "] [ INST : " + cyInstString + "]  [ LSIDX: " +
                                                                cvalLogicSet.CyLogicsetIdx + "] [ RATIO: " + cvalLogicSet.CyQtyRation[0] + "," + cvalLogicSet.CyQtyRation[1] + "," + cvalLogicSet.CyQtyRation[2] + "," + cvalLogicSet.CyQtyRation[3] +
                                                                "] [ BUYSELL: " + cvalLogicSet.CyBuySellFlag[0] + "," + cvalLogicSet.CyBuySellFlag[1] + "," +
                                                                cvalLogicSet.CyBuySellFlag[2] + "," + cvalLogicSet.CyBuySellFlag[3] + "] [ " + cvalLogicSet.CyBuyQty + " , " + cvalLogicSet.CyMaxBuyQty +
                                                                " , " + cvalLogicSet.CyBuyValue + " , " + cvalLogicSet.CySellValue + " , " + cvalLogicSet.CyMaxSellQty + " , " + cvalLogicSet.CySellQty +
                                                                "," + cvalLogicSet.CyBuyExecQty + "," + cvalLogicSet.CySellExecQty + "]");
                            }
                            else
                            {
                                OnMsgUpdate(MessageCode.LogicsetUpdated, "[Logicset Updated] [" + (Strategy)cvalLogicSet.CyStrategy + "] [ INST : " + cyInstString + "]  [ LSIDX: " +
                                                                cvalLogicSet.CyLogicsetIdx + "] [ " + cvalLogicSet.CyBuyQty + " , " + cvalLogicSet.CyMaxBuyQty +
                                                                " , " + cvalLogicSet.CyBuyValue + " , " + cvalLogicSet.CySellValue + " , " + cvalLogicSet.CyMaxSellQty + " , " + cvalLogicSet.CySellQty +
                                                                "," + cvalLogicSet.CyBuyExecQty + "," + cvalLogicSet.CySellExecQty + "]");
                            }

                            //update GUI
                            OnLogicsetUpdate(MessageCode.LogicsetUpdated, cvalLogicSet);
                        }
                        break;

                    // The body echoes the rejected logicset. Only its first token is used, to name
                    // the instrument, with the token shown when the hash finds no contract.
                    case MessageCode.LogicsetAddFailure:
                        {
                            var cvalLogicData = Marshal.AllocHGlobal(clvPacketLength - 14);
                            Marshal.Copy(buf, 14, cvalLogicData, clvPacketLength - 14);
                            var cvalLogicSet = (CydsStrategyLogicset)Marshal.PtrToStructure(cvalLogicData, typeof(CydsStrategyLogicset));
                            Marshal.FreeHGlobal(cvalLogicData);

                            var hash = UtilityMain.ReturnHashcodeGivenExngToken((int)cvalLogicSet.CyExchange, (int)cvalLogicSet.CyTokens[0]);
                            var cyScripnameStr = cvalLogicSet.CyTokens[0].ToString();

                            if (_cygvContracts[(EXCHANGE)cvalLogicSet.CyExchange].ContainsKey(hash))
                                cyScripnameStr = _cygvContracts[(EXCHANGE)cvalLogicSet.CyExchange][hash].
                                    UniqueSymbolPerExchange;

                            //get the ErrCode
                            var err = (ErrCode)BitConverter.ToInt32(buf, 6);

                            // Passed with false, as for every logicset failure; only
                            // RiskActionNotification passes true.
                            OnErrorMessage(err, false);
                            OnMsgUpdate(MessageCode.LogicsetAddFailure, "[ERROR] " + cyScripnameStr + " Logicset add failure !!");
                        }
                        break;

                    // Modify, delete, start and pause failures read no body. Only the ErrCode at
                    // header offset 6 is raised, and a fixed line is logged.
                    case MessageCode.LogicsetModifyFailure:
                        {
                            //get the ErrCode
                            var err = (ErrCode)BitConverter.ToInt32(buf, 6);
                            //raise backendnotification message
                            OnErrorMessage(err, false);
                            OnMsgUpdate(MessageCode.LogicsetModifyFailure, "[ERROR] Logicset update failure !!");
                        }
                        break;

                    case MessageCode.LogicsetDelFailure:
                        {
                            //get the ErrCode
                            var err = (ErrCode)BitConverter.ToInt32(buf, 6);
                            //raise backendnotification message
                            OnErrorMessage(err, false);
                            OnMsgUpdate(MessageCode.LogicsetDelFailure, "[ERROR] Logicset delete failure !!");
                        }
                        break;

                    case MessageCode.LogicsetStartFailure:
                        {
                            //get the ErrCode
                            var err = (ErrCode)BitConverter.ToInt32(buf, 6);
                            //raise backendnotification message
                            OnErrorMessage(err, false);
                            OnMsgUpdate(MessageCode.LogicsetStartFailure, "[ERROR] Logic set start failure !!");
                        }
                        break;

                    case MessageCode.LogicsetPauseFailure:
                        {
                            //get the ErrCode
                            var err = (ErrCode)BitConverter.ToInt32(buf, 6);
                            //raise backendnotification message
                            OnErrorMessage(err, false);
                            OnMsgUpdate(MessageCode.LogicsetPauseFailure, "[ERROR] Logic set pause failure !!");
                        }
                        break;
                        
                    // Only a log line; the download's end is signalled to handlers through
                    // LogicsetDwln.
                    case MessageCode.LogicsetDownloadBegin:
                        {
                            OnMsgUpdate(MessageCode.LogicsetDownloadBegin, "Starting Logicsets/Portfolio Download");
                        }
                        break;

                    case MessageCode.LogicsetDownloadEnd:
                        {
                            OnMsgUpdate(MessageCode.LogicsetDownloadEnd, "Portfolio/Logicset Download Ends");
                            OnLogicsetDwln(MessageCode.LogicsetDownloadEnd);
                        }
                        break;
                    #endregion
                        
                    // The server text fills the body. The full 1024-byte copy is decoded, so the
                    // message ends in NUL characters.
                    case MessageCode.LoginFailure:
                        {
                            ExgLoggedIn = false;
                            var strTempBuffer = new byte[1024];
                            // Copies packet length minus 14 bytes from offset 14 into a 1024-byte
                            // buffer, which the Listener's length check keeps within range.
                            Buffer.BlockCopy(buf, 14, strTempBuffer, 0, clvPacketLength - 14);
                            var loginMessage = Encoding.UTF8.GetString(strTempBuffer);
                            OnMsgUpdate(MessageCode.LoginFailure, loginMessage);
                        }
                        break;

                    // Decodes the user record, logs it, marks the session logged in and raises
                    // LoginSuccess, then requests strategies and logicsets and restarts the
                    // heartbeat.
                    case MessageCode.LoginSuccess:
                        {
                            var cyUserData = Marshal.AllocHGlobal(clvPacketLength - 14);
                            Marshal.Copy(buf, 14, cyUserData, clvPacketLength - 14);
                            CydsUsers cvalUsers;
                            cvalUsers = (CydsUsers)Marshal.PtrToStructure(cyUserData, typeof(CydsUsers));
                            Marshal.FreeHGlobal(cyUserData);

                            OnMsgUpdate(MessageCode.LoginSuccess, " [" + cvalUsers.CySlno + ", " + new string(cvalUsers.CyUserId).Trim(new[] { ' ', '\0' }) + ", "
                                                            + new string(cvalUsers.CyCtclId).Trim(new[] { ' ', '\0' }) + ", " + new string(cvalUsers.CyBrokerId).Trim(new[] { ' ', '\0' }) + ", "
                                                            + new string(cvalUsers.CyUserName).Trim(new[] { ' ', '\0' }) + ", " + cvalUsers.CyUserType + ", " 
                                                    + cvalUsers.CyProCliType + ", " + new string(cvalUsers.CyAccountNum).Trim(new[] { ' ', '\0' }) + ", " + (UserStatus) cvalUsers.CyStatus + " ]");

                            // Set before the event is raised, so handlers already see the
                            // logged-in state.
                            ExgLoggedIn = true;
                            _loginusertype = cvalUsers.CyUserType;
                            OnLoginSuccess(MessageCode.LoginSuccess, cvalUsers);

                            // Written from this thread to the same stream the caller's threads
                            // use, before the heartbeat starts.
                            DownloadStrategies();
                            DownloadLogicset();

                            // A login on a link that was not closed finds the previous heartbeat still running.
                            if (_clvHeartBeat != null)
                                if (_clvHeartBeat.IsAlive)
                                    _clvHeartBeat.Abort();
                            // Started after the two download requests, so its first heartbeat
                            // follows them on the stream.
                            _clvHeartBeat = new Thread(HeartBeatThread) { IsBackground = true };
                            _clvHeartBeat.Start();
                        }
                        break;

                    // Clears the flag; the socket and listener are left as they are.
                    case MessageCode.LogoutSuccess:
                        {
                            ExgLoggedIn = false;
                            OnMsgUpdate(MessageCode.LogoutSuccess, "User logged out.");
                        }
                        break;

                    #region UsersDownload
                    // Each frame carries one user record, logged and passed on through
                    // UsersUpdate.
                    case MessageCode.UsersDownloadResponse:
                        {
                            var cyUserData = Marshal.AllocHGlobal(clvPacketLength - 14);
                            Marshal.Copy(buf, 14, cyUserData, clvPacketLength - 14);
                            CydsUsers cvalUsers;
                            cvalUsers = (CydsUsers)Marshal.PtrToStructure(cyUserData, typeof(CydsUsers));
                            Marshal.FreeHGlobal(cyUserData);

                            OnMsgUpdate(MessageCode.UsersDownloadResponse, " [" + cvalUsers.CySlno + "] [ " + new string(cvalUsers.CyUserId).Trim(new[] { ' ', '\0' }) + ", "
                                                            + new string(cvalUsers.CyBrokerId).Trim(new[] { ' ', '\0' }) + ", "
                                                            + new string(cvalUsers.CyCtclId).Trim(new[] { ' ', '\0' }) + ", " + new string(cvalUsers.CyUserName).Trim(new[] { ' ', '\0' }) + ", "
                                                            + cvalUsers.CyUserType + ", " + (UserStatus) cvalUsers.CyStatus + " ]");

                            //pass to GUI
                            OnUsersUpdate(MessageCode.UsersDownloadResponse, cvalUsers);
                        }
                        break;

                    case MessageCode.UsersDownloadSuccess:
                        {
                            OnMsgUpdate(MessageCode.UsersDownloadSuccess, "Successfully downloaded users from server !!");
                        }
                        break;

                    case MessageCode.UsersDownloadFailure:
                        {
                            OnMsgUpdate(MessageCode.UsersDownloadFailure, "Couldn't download users from server !!");
                        }
                        break;
                    #endregion

                    #region Rm_gets
                    // Each frame carries one user's risk limits, logged and raised through
                    // RmLimitUpdate.
                    case MessageCode.RmLimitsDownloadResponse:
                        {
                            var cyUserData = Marshal.AllocHGlobal(clvPacketLength - 14);
                            Marshal.Copy(buf, 14, cyUserData, clvPacketLength - 14);
                            CydsRmLimits cvalRmlimits;
                            cvalRmlimits = (CydsRmLimits)Marshal.PtrToStructure(cyUserData, typeof(CydsRmLimits));
                            Marshal.FreeHGlobal(cyUserData);

                            OnMsgUpdate(MessageCode.RmLimitsDownloadResponse, " [RMS] [" + new string(cvalRmlimits.CyUserId).Trim(new[] { ' ', '\0' }) + "] ["
                                + cvalRmlimits.CySingleQtyLimit + "] [" + cvalRmlimits.CyOverallQtyLimit + "] [" + cvalRmlimits.CyLossLimit + "] [" 
                                + cvalRmlimits.CySingleOrderValue + "] [" + cvalRmlimits.CyGrossExposure + "]");

                            //pass to GUI
                            OnRmLimitUpdate(MessageCode.RmLimitsDownloadResponse, cvalRmlimits);
                        }
                        break;

                    case MessageCode.RmLimitsDownloadSuccess:
                        {
                            OnMsgUpdate(MessageCode.RmLimitsDownloadSuccess, "Successfully downloaded RM limits from server !!");
                        }
                        break;

                    // DPR prices use 10,000 on BSECASH and 100 elsewhere. A raw 98765 shows as
                    // 987.65 outside BSECASH.
                    case MessageCode.RmDprDownloadResponse:
                        {
                            var cyUserData = Marshal.AllocHGlobal(clvPacketLength - 14);
                            Marshal.Copy(buf, 14, cyUserData, clvPacketLength - 14);
                            CydsRmInputDpr cvalRmDprlimits;
                            cvalRmDprlimits = (CydsRmInputDpr)Marshal.PtrToStructure(cyUserData, typeof(CydsRmInputDpr));
                            Marshal.FreeHGlobal(cyUserData);

                            var cyDivisor = (cvalRmDprlimits.CyExchange == (uint)EXCHANGE.BSECASH) ? 10000 : 100;
                            var cyDivMultiplyWd = (cvalRmDprlimits.CyExchange == (uint)EXCHANGE.BSECASH) ? "0.0000##" : "0.00##";

                            var hash = UtilityMain.ReturnHashcodeGivenExngToken((int)cvalRmDprlimits.CyExchange, (int)cvalRmDprlimits.CyToken);
                            var cyScripnameStr = cvalRmDprlimits.CyToken.ToString();

                            if (_cygvContracts[(EXCHANGE)cvalRmDprlimits.CyExchange].ContainsKey(hash))
                                cyScripnameStr = _cygvContracts[(EXCHANGE)cvalRmDprlimits.CyExchange][hash].
                                    UniqueSymbolPerExchange;

                            OnMsgUpdate(MessageCode.RmDprDownloadResponse, " [Input Dpr] [" + (EXCHANGE)cvalRmDprlimits.CyExchange + "] [" + cyScripnameStr + "] [" 
                                + ((double)cvalRmDprlimits.ClDpr / cyDivisor).ToString(cyDivMultiplyWd) + "] [" + ((double)cvalRmDprlimits.CrDpr / cyDivisor).ToString(cyDivMultiplyWd) + "] [" + cvalRmDprlimits.CmaxSingleQty + "]");

                            //pass to GUI
                            OnRmDprUpdate(MessageCode.RmDprDownloadResponse, cvalRmDprlimits);
                        }
                        break;

                    case MessageCode.RmLimitsDownloadFailure:
                        {
                            OnMsgUpdate(MessageCode.RmLimitsDownloadFailure, "Could not download RM limits from server !!");
                        }
                        break;

                    case MessageCode.RmDprDownloadSuccess:
                        {
                            OnMsgUpdate(MessageCode.RmDprDownloadSuccess, "Successfully downloaded Dpr Limits from server !!");
                        }
                        break;

                    case MessageCode.RmDprDownloadFailure:
                        {
                            OnMsgUpdate(MessageCode.RmDprDownloadFailure, "Could not download RM limits from server !!");
                        }
                        break;
                    #endregion

                    #region CTCLLimitsDownload
                    // Each frame carries one CTCL limit record, logged and raised through
                    // CtclLimitUpdate.
                    case MessageCode.CTCLLimitsDownloadResponse:
                        {
                            var cyUserData = Marshal.AllocHGlobal(clvPacketLength - 14);
                            Marshal.Copy(buf, 14, cyUserData, clvPacketLength - 14);
                            CydsCtclLimitDetails cvalCTCLLimits;
                            cvalCTCLLimits = (CydsCtclLimitDetails) Marshal.PtrToStructure(cyUserData, typeof (CydsCtclLimitDetails));
                            Marshal.FreeHGlobal(cyUserData);

                            // CtclCode is encoded to UTF-8 and decoded back, then cut at its first
                            // NUL, so the line shows only the code's text.
                            var cyEncode = new UTF8Encoding();
                            OnMsgUpdate(MessageCode.CTCLLimitsDownloadResponse, " [CTCLS] [" + (Encoding.UTF8.GetString(cyEncode.GetBytes(cvalCTCLLimits.CtclCode)).Split('\0')[0]) + "] ["
                                                            + cvalCTCLLimits.SingleOrdValue + "] [" + cvalCTCLLimits.SingleOrdQty + "] [" + cvalCTCLLimits.LossLimit + "] ["
                                                            + cvalCTCLLimits.BuyTurnoverVal + "] [" + cvalCTCLLimits.SellTurnoverVal + "] [" + cvalCTCLLimits.OverallQtyVal + "]");

                            //pass to GUI
                            OnCtclLimitUpdate(MessageCode.CTCLLimitsDownloadResponse, cvalCTCLLimits);
                        }
                        break;

                    case MessageCode.CTCLLimitsDownloadSuccess:
                        {
                            OnMsgUpdate(MessageCode.CTCLLimitsDownloadSuccess, "Successfully downloaded CTCL limits from server !!");
                        }
                        break;

                    case MessageCode.CTCLLimitsDownloadFailure:
                        {
                            OnMsgUpdate(MessageCode.CTCLLimitsDownloadFailure, "Could not download CTCL limits from server !!");
                        }
                        break;
                    #endregion

                    // Strategy engine state replies carry nothing that is read; each becomes a
                    // fixed log line.
                    case MessageCode.StrategyStartedState:
                        {
                            OnMsgUpdate(MessageCode.StrategyStartedState, "Strategy engine in running state !!!!");
                        }
                        break;

                    case MessageCode.StrategyPausedState:
                        {
                            OnMsgUpdate(MessageCode.StrategyPausedState, "Strategy engine in paused state !!!!");
                        }
                        break;

                    // The status is an Int16 at the start of the body, raised through UserStatus
                    // and then logged.
                    case MessageCode.UserStatusResponse:
                        {
                            var cyUserStatus = (UserStatus) BitConverter.ToInt16(buf, 14);
                            OnUserStatus(cyUserStatus);
                            OnMsgUpdate(MessageCode.UserStatusResponse, "User Status Response : " +  cyUserStatus);
                        }
                        break;

                    case MessageCode.UserStateChangeToActiveSuccess:
                        {
                            OnMsgUpdate(MessageCode.UserStateChangeToActiveSuccess, "User Status Changed to Active.");
                        }
                        break;

                    case MessageCode.UserStateChangeToIdleSuccess:
                        {
                            OnMsgUpdate(MessageCode.UserStateChangeToIdleSuccess, "User Status Changed to Idle.");
                        }
                        break;

                    case MessageCode.UserStateChangeFailure:
                        {
                            // The Int16 at offset 14 is read as the current status and named in
                            // the failure line.
                            var cyUserStatus = (UserStatus)BitConverter.ToInt16(buf, 14);
                            OnMsgUpdate(MessageCode.UserStateChangeFailure, "Present user status (" + cyUserStatus + "), does not allow status change.");
                        }
                        break;

                    case MessageCode.SaveBanScriptsFailure:
                        {
                            OnMsgUpdate(MessageCode.SaveBanScriptsFailure, "Server cannot save the banned script.");
                        }
                        break;

                    case MessageCode.SaveBanScriptsSuccess:
                        {
                            OnMsgUpdate(MessageCode.SaveBanScriptsSuccess, "Successfully added script to banned list.");
                        }
                        break;

                    case MessageCode.DownloadBanScriptsFailed:
                        {
                            OnMsgUpdate(MessageCode.DownloadBanScriptsFailed, "Cannot fetch banned scripts from server.");
                        }
                        break;

                    case MessageCode.DownloadBanScriptsSuccess:
                        {
                            OnMsgUpdate(MessageCode.DownloadBanScriptsSuccess, "Completely downloaded banned scripts list.");
                        }
                        break;

                    // Decodes one banned script, logs its symbol or, without a contract match, its
                    // token, and raises BannedScriptUpdate.
                    case MessageCode.DownloadBanScriptsResponse:
                        {
                            var cyData = Marshal.AllocHGlobal(clvPacketLength - 14);
                            Marshal.Copy(buf, 14, cyData, clvPacketLength - 14);
                            var cyBannedScript = (CydsBanScripts)Marshal.PtrToStructure(cyData, typeof(CydsBanScripts));
                            Marshal.FreeHGlobal(cyData);

                            var hash = UtilityMain.ReturnHashcodeGivenExngToken((int)cyBannedScript.CyExchange, (int)cyBannedScript.CyToken);
                            var cyScripnameStr = cyBannedScript.CyToken.ToString();

                            if (_cygvContracts[(EXCHANGE)cyBannedScript.CyExchange].ContainsKey(hash))
                                cyScripnameStr = _cygvContracts[(EXCHANGE)cyBannedScript.CyExchange][hash].
                                    UniqueSymbolPerExchange;


                            OnMsgUpdate(MessageCode.DownloadBanScriptsResponse, " [BANNED SCRIPTS] [" + cyScripnameStr + "]");

                            //update the GUI
                            OnBannedScriptUpdate(cyBannedScript);
                        }
                        break;

                    // Error code from header offset 6 and a message struct in the body. The
                    // message array is shown as it is, trailing NULs included, and the error goes
                    // out with true.
                    case MessageCode.RiskActionNotification:
                        {
                            var errCode = (ErrCode) BitConverter.ToInt32(buf, 6);

                            var cyData = Marshal.AllocHGlobal(clvPacketLength - 14);
                            Marshal.Copy(buf, 14, cyData, clvPacketLength - 14);
                            var cyRiskActionNotification = (CydsRiskActionNotification)Marshal.PtrToStructure(cyData, typeof(CydsRiskActionNotification));
                            Marshal.FreeHGlobal(cyData);

                            OnMsgUpdate(MessageCode.RiskActionNotification, new string(cyRiskActionNotification.Message));
                            OnErrorMessage(errCode, true);
                        }
                        break;

                    // Treated like a failed login: the flag is cleared, the server text is shown,
                    // and a line tagged LogoutSuccess follows.
                    case MessageCode.UserAlreadyLoggedin:
                        {
                            ExgLoggedIn = false;
                            var strTempBuffer = new byte[1024];
                            Buffer.BlockCopy(buf, 14, strTempBuffer, 0, clvPacketLength - 14);
                            var loginMessage = Encoding.UTF8.GetString(strTempBuffer);
                            OnMsgUpdate(MessageCode.UserAlreadyLoggedin, loginMessage);
                            OnMsgUpdate(MessageCode.LogoutSuccess, "User logged out.");
                        }
                        break;

                    // Same handling as UserAlreadyLoggedin, with the server's disconnect text.
                    case MessageCode.UserDisconnected:
                        {
                            ExgLoggedIn = false;
                            var strTempBuffer = new byte[1024];
                            Buffer.BlockCopy(buf, 14, strTempBuffer, 0, clvPacketLength - 14);
                            var loginMessage = Encoding.UTF8.GetString(strTempBuffer);
                            OnMsgUpdate(MessageCode.UserDisconnected, loginMessage);
                            OnMsgUpdate(MessageCode.LogoutSuccess, "User logged out.");
                        }
                        break;

                    // Square-off replies carry nothing that is read; each success or failure
                    // becomes a fixed log line.
                    case MessageCode.SquareoffCurMonExpContractSuccess:
                        {
                            OnMsgUpdate(MessageCode.SquareoffCurMonExpContractSuccess, "Current month squareoff request was accepted by server.");
                        }
                        break;

                    case MessageCode.SquareoffNearMonExpContractSuccess:
                        {
                            OnMsgUpdate(MessageCode.SquareoffNearMonExpContractSuccess, "Near month squareoff request was accepted by server.");
                        }
                        break;

                    case MessageCode.SquareoffFarMonExpContractSuccess:
                        {
                            OnMsgUpdate(MessageCode.SquareoffFarMonExpContractSuccess, "Far month squareoff request was accepted by server.");
                        }
                        break;

                    case MessageCode.SquareoffCurMonExpContractFailure:
                        {
                            OnMsgUpdate(MessageCode.SquareoffCurMonExpContractFailure, "Could not perform current month squareoff.");
                        }
                        break;

                    case MessageCode.SquareoffNearMonExpContractFailure:
                        {
                            OnMsgUpdate(MessageCode.SquareoffNearMonExpContractFailure, "Could not perform near month squareoff.");
                        }
                        break;

                    case MessageCode.SquareoffFarMonExpContractFailure:
                        {
                            OnMsgUpdate(MessageCode.SquareoffFarMonExpContractFailure, "Could not perform far month squareoff.");
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Header-only request written with no socket check, so it needs a connected stream.
        /// ReaderThread logs UserStateChangeToActiveSuccess or UserStateChangeFailure.
        /// </summary>
        public void ActivateUser()
        {
            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            Int16 cyFlength = 0;
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.UserStateChangeToActiveRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);
        }

        /// <summary>
        /// Same as ActivateUser, under UserStateChangeToIdleRequest; the success reply is
        /// UserStateChangeToIdleSuccess.
        /// </summary>
        public void DeactivateUser()
        {
            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            Int16 cyFlength = 0;
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.UserStateChangeToIdleRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);
        }

        /// <summary>
        /// Header-only request with no socket check; the reply's Int16 status is raised through
        /// UserStatus.
        /// </summary>
        public void GetUserStatus()
        {
            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            Int16 cyFlength = 0;
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.GetUserStatusRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);
        }

        /// <summary>
        /// Header-only request with no socket check. ReaderThread logs a StrategyStartedState
        /// reply.
        /// </summary>
        public void StartTrading()
        {
            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            Int16 cyFlength = 0;
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.StrategyStateChangeToPlayRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);
        }

        /// <summary>
        /// Header-only request with no socket check. ReaderThread logs a StrategyPausedState reply.
        /// </summary>
        public void StopTrading()
        {
            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            Int16 cyFlength = 0;
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.StrategyStateChangeToPauseRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);
        }

        /// <summary>
        /// Header-only request with no socket check; any state reply is handled by ReaderThread,
        /// not by this return value.
        /// </summary>
        public bool GetStrategyStatus()
        {
            var clvArr = Enumerable.Repeat((byte)0, 1024).ToArray();
            Int16 cyFlength = 0;
            AddHeaderToPacketBeforeSend(ref clvArr, (Int16)MessageCode.GetStrategyStatusRequest, ref cyFlength);
            _cyStream.Write(clvArr, 0, cyFlength);
            return false;
        }
    }
}
