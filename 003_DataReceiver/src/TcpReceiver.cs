/*
 * Receives market broadcast records over TCP, either by listening for one client at a time or by
 * connecting out to a server, as chosen by the constructor flag. StartTcpReceiver stores the
 * address and port and starts one background thread. That thread reads framed packets, marshals
 * each body into a CydsNetBroadcast, converts it to StBcastData and hands it to
 * DoOperationOnReceivedDataAndFireEvent. That method updates the contract and latest-data
 * dictionaries passed in by the caller, refreshes OHLC data through BroadcastUtility and notifies
 * the parent. StopTcpReceiver closes the socket and aborts whichever thread is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using CortexUtility;

namespace DataReceiver
{
    public class TcpReceiver
    {
        private readonly BroadcastReceiver _cygvParent;
        private Thread _cgvServerListernerThread;
        private Thread _cgvClientListernerThread;

        private int _cgvPort;
        private string _cgvIpAdress;
        private TcpListener _cgvTcpListener;
        private TcpClient _cgvTcpClient;

        /// <summary>
        /// Holds the latest record per contract, keyed by the exchange/token hash from UtilityMain.
        /// It is the same instance the caller and BroadcastUtility hold, so writes here are visible
        /// to them.
        /// </summary>
        private readonly Dictionary<int, StBcastData> _cygvLatestBcastdata;
        /// <summary>
        /// Holds the known contracts per exchange, keyed by the same hash. Contracts first seen in
        /// the feed are added here.
        /// </summary>
        private readonly Dictionary<EXCHANGE, Dictionary<int, StContract>> _cygvNsecontracts;
        private readonly Logger _cygvLogger;
        /// <summary>
        /// Epoch base for LastTradeTime; PakcetTime counts seconds from it.
        /// </summary>
        private DateTime _cygvUnixBasetime = new DateTime(1970, 1, 1, 0, 0, 0);
        private readonly Dictionary<int, StOhlc> _cygvOneMinuteOhlc;
        private readonly bool _cygvAccessDatabase;
        private readonly BroadcastUtility _cygvBroadcastUtility;
        /// <summary>
        /// Selects server mode (bind and accept) or client mode (connect out) in StartTcpReceiver.
        /// </summary>
        private readonly bool _actAsServer;

        public TcpReceiver(BroadcastReceiver cygvParent, Dictionary<EXCHANGE, Dictionary<int, StContract>> cygvNsecontracts, Dictionary<int, StBcastData> cygvLatestBcastdata, Dictionary<int, StOhlc> cygvOneMinuteOhlc, Logger cygvLogger, bool cygvAccessDatabase, bool actAsServer)
        {
            _cygvParent = cygvParent;
            _cygvNsecontracts = cygvNsecontracts;
            _cygvLatestBcastdata = cygvLatestBcastdata;
            _cygvOneMinuteOhlc = cygvOneMinuteOhlc;
            _cygvAccessDatabase = cygvAccessDatabase;
            _actAsServer = actAsServer;

            _cygvLogger = cygvLogger;
            // BroadcastUtility gets the same dictionary instances, so its OHLC and colour updates
            // work on the data this class writes.
            _cygvBroadcastUtility = new BroadcastUtility(_cygvParent, _cygvNsecontracts, _cygvLatestBcastdata, _cygvOneMinuteOhlc, _cygvLogger, _cygvAccessDatabase);
        }

        #region public function
        public void RegisterSymbol(IEnumerable<StContract> cyfvContract)
        {
            // Symbols are not filtered and every record that arrives is processed, so this method
            // only logs.
            _cygvLogger.Write("We are not using register symbols when we are receving data from any other protocol. User will be able to feed data and use all of it.!!!", Logger.LogFlag.MAJOR);
        }
        /// <summary>
        /// This thread will be used to stop the tcp client or server to receive any futher data
        /// </summary>
        public void StopTcpReceiver()
        {
            // Acts only on a live thread. The listener is stopped after the abort, which closes
            // its listening socket.
            if (_cgvServerListernerThread != null)
                if (_cgvServerListernerThread.IsAlive)
                {
                    _cgvServerListernerThread.Abort();
                    if (_cgvTcpListener != null)
                        _cgvTcpListener.Stop();
                    _cgvServerListernerThread = null;
                }

            if (_cgvClientListernerThread != null)
                if (_cgvClientListernerThread.IsAlive)
                {
                    // The client socket is closed before the abort so that a Read blocked on it
                    // fails.
                    _cgvTcpClient.Close();
                    _cgvClientListernerThread.Abort();
                    _cgvClientListernerThread = null;
                }
        }
        /// <summary>
        /// This thread will be used to start the tcp client or server to receive data
        /// </summary>
        /// <param name="cgvIpAddress">IP address of the tcp server to listen</param>
        /// <param name="cgvPort">Port of the tcp server to listen</param>
        public void StartTcpReceiver(String cgvIpAddress, int cgvPort)
        {
            // Both values are stored before the thread starts because the listener methods read
            // them from these fields.
            _cgvIpAdress = cgvIpAddress;
            _cgvPort = cgvPort;
            // Background threads do not keep the process alive while they are blocked in Accept or
            // Read.
            if (_actAsServer)
            {
                _cgvServerListernerThread = new Thread(StartServerFeedListener){IsBackground = true};
                _cgvServerListernerThread.Start();
            }
            else
            {
                _cgvClientListernerThread = new Thread(StartClientFeedListener) { IsBackground = true };
                _cgvClientListernerThread.Start();
            }
        }
        #endregion

        /// <summary>
        /// Copies the marshalled network record field by field. The nested ContractDetails
        /// initializer sets members on the value already present instead of assigning a new one.
        /// UniqueSymbolPerExchange takes the Isin field. LastTradeTime is PakcetTime read as
        /// seconds after the Unix epoch, so 60 gives one minute past it.
        /// </summary>
        private StBcastData ReturnBroadcastDataPacketFromNetworkDataPacket(CydsNetBroadcast cyfvNetBcast)
        {
            var cyfvData = new StBcastData(cyfvNetBcast.Exchange)
                {
                    AverageTradePrice = cyfvNetBcast.AverageTradePrice,
                    BestbuyPrice = cyfvNetBcast.BestbuyPrice,
                    BestbuyQty = cyfvNetBcast.BestbuyQty,
                    BestsellPrice = cyfvNetBcast.BestsellPrice, 
                    BestsellQty = cyfvNetBcast.BestsellQty, 
                    BuyOrders = cyfvNetBcast.BuyOrders,
                    ClosePrice = cyfvNetBcast.ClosePrice,
                    ContractDetails =
                        {
                            ExchangeString = cyfvNetBcast.ContractDetails.ExchangeString,
                            Exchange = cyfvNetBcast.ContractDetails.Exchange,
                            Token = cyfvNetBcast.ContractDetails.Token,
                            UlToken = cyfvNetBcast.ContractDetails.UlToken,
                            Symbol = cyfvNetBcast.ContractDetails.Symbol,
                            Series = cyfvNetBcast.ContractDetails.Series,
                            ExpiryDt = cyfvNetBcast.ContractDetails.ExpiryDt,
                            Expiry = cyfvNetBcast.ContractDetails.Expiry,
                            Strike = cyfvNetBcast.ContractDetails.Strike,
                            OptionTp = cyfvNetBcast.ContractDetails.OptionTp,
                            Divisor = cyfvNetBcast.ContractDetails.Divisor,
                            CurDivisorFormat = cyfvNetBcast.ContractDetails.CurDivisorFormat,
                            UniqueSymbolPerExchange = cyfvNetBcast.ContractDetails.Isin,
                            Description = cyfvNetBcast.ContractDetails.Description
                        },
                    Delta = cyfvNetBcast.Delta,
                    FairValue = cyfvNetBcast.FairValue,
                    FiftyTwoWeeksHigh = cyfvNetBcast.FiftyTwoWeeksHigh, 
                    FiftyTwoWeeksLow = cyfvNetBcast.FiftyTwoWeeksLow, 
                    Gamma = cyfvNetBcast.Gamma, 
                    HighPrice = cyfvNetBcast.HighPrice, 
                    ImpliedVol = cyfvNetBcast.ImpliedVol, 
                    LastTradePrice = cyfvNetBcast.LastTradePrice,
                    LastTradeQty = cyfvNetBcast.LastTradeQty,
                    LastTradeTime = _cygvUnixBasetime.AddSeconds(cyfvNetBcast.PakcetTime),
                    LastTradedVolume = cyfvNetBcast.LastTradedVolume, 
                    LowPrice = cyfvNetBcast.LowPrice, 
                    NetPriceChangeFromClosingPrice = cyfvNetBcast.NetPriceChangeFromClosingPrice,
                    OpenInterest = cyfvNetBcast.OpenInterest, 
                    OpenPrice = cyfvNetBcast.OpenPrice,
                    PakcetTime = cyfvNetBcast.PakcetTime,
                    PercentageChange = cyfvNetBcast.PercentageChange, 
                    Rho = cyfvNetBcast.Rho,
                    SellOrders = cyfvNetBcast.SellOrders,
                    Theta = cyfvNetBcast.Theta,
                    Token = cyfvNetBcast.Token, 
                    TotalBuyQty = cyfvNetBcast.TotalBuyQty,
                    TotalSellQty = cyfvNetBcast.TotalSellQty,
                    TotalTradedValue = cyfvNetBcast.TotalTradedValue,
                    Vega = cyfvNetBcast.Vega,
                    VolumeTradedToday = cyfvNetBcast.VolumeTradedToday
                };
            return cyfvData;
        }
        /// <summary>
        /// Runs on the listener thread for every record. For series names of three or more
        /// characters, index futures may raise an index update. A missing underlying token is then
        /// looked up, first as the EQ contract and then as the FUT contract, with the same symbol
        /// and expiry.
        /// </summary>
        private void DoOperationOnReceivedDataAndFireEvent(StBcastData cylvData)
        {
            if (cylvData.ContractDetails.Series.Length >= 3)
            {
                BroadcastIndicesFutureFirstMonth(cylvData);
                if (cylvData.ContractDetails.UlToken == 0)
                    cylvData.ContractDetails.UlToken =
                        UtilityMain.ReturnContractToken(_cygvNsecontracts[cylvData.ContractDetails.Exchange],
                                                    cylvData.ContractDetails.Symbol, "EQ", cylvData.ContractDetails.ExpiryDt);
                if (cylvData.ContractDetails.UlToken == 0)
                    cylvData.ContractDetails.UlToken =
                        UtilityMain.ReturnContractToken(_cygvNsecontracts[cylvData.ContractDetails.Exchange],
                                                    cylvData.ContractDetails.Symbol, "FUT", cylvData.ContractDetails.ExpiryDt);
            }

            // The record and its contract share one key built from exchange and token. A contract
            // not yet known is added. Indexing _cygvNsecontracts throws if its exchange has no
            // inner dictionary, and the listener's catch then drops the connection.
            int cylvHashcode = UtilityMain.ReturnHashcodeGivenExngToken((int)cylvData.Exchange, cylvData.Token);
            if (!_cygvNsecontracts[cylvData.ContractDetails.Exchange].ContainsKey(cylvHashcode))
            {
                _cygvNsecontracts[cylvData.ContractDetails.Exchange].Add(cylvHashcode, cylvData.ContractDetails);
            }
            // The previous record is passed with the new one to cyf_set_cell_color before it is
            // overwritten, because after the replace it is gone. The first record for a key has no
            // predecessor and is simply added.
            if (_cygvLatestBcastdata.ContainsKey(cylvHashcode))
            {
                var cyfvContents = _cygvLatestBcastdata[cylvHashcode];
                _cygvBroadcastUtility.cyf_set_cell_color(cyfvContents, cylvData);
                _cygvLatestBcastdata[cylvHashcode] = cylvData;
            }
            else
                _cygvLatestBcastdata.Add(cylvHashcode, cylvData);

            // The parent is notified last, once both dictionaries already hold this record.
            _cygvBroadcastUtility.update_ohlc_datastructure(cylvData.ContractDetails.Exchange, cylvData);
            _cygvParent.OnBcastDataUpdate(cylvData);
        }
        /// <summary>
        /// Raises an index update only for FUTIDX records whose ExpiryDt contains the current month
        /// as an upper-case month abbreviation followed by a four-digit year, in the current
        /// culture. It reports that future's prices as the index values.
        /// </summary>
        private void BroadcastIndicesFutureFirstMonth(StBcastData cylvData)
        {
            if (cylvData.ContractDetails.Series != "FUTIDX")
                return;
            String cylvCurrentMonth = DateTime.Now.ToString("MMMyyyy").ToUpper();
            if (!cylvData.ContractDetails.ExpiryDt.Contains(cylvCurrentMonth))
                return;
            var cylvHoldingData = new StBcastIndex
                {
                    CyIndexName = cylvData.ContractDetails.Symbol,
                    CyIndexValue = cylvData.LastTradePrice,
                    CyHighIndexValue = cylvData.HighPrice,
                    CyLowIndexValue = cylvData.LowPrice,
                    CyOpeningIndex = cylvData.OpenPrice,
                    CyClosingIndex = cylvData.ClosePrice,
                    // In hundredths of a percent, as CyIndexDivisor below says: 0.28% is 28.
                    CyPercentageChange = (int)Math.Round(((double)cylvData.LastTradePrice / cylvData.ClosePrice - 1) * 100 * 100)
                };
            // A change of exactly zero is shown with '+'.
            cylvHoldingData.CyNetChangeIndicator = cylvHoldingData.CyPercentageChange < 0 ? '-' : '+';
            cylvHoldingData.CyIndexDivisor = 100;
            _cygvParent.OnIndexUpdate(cylvHoldingData);
        }
        /// <summary>
        /// Reads until count bytes are in, as a frame may arrive in pieces; fewer come back only
        /// when the peer has closed the connection.
        /// </summary>
        private static int ReadWhole(NetworkStream cyfvStream, byte[] cyfvBuffer, int cyfvOffset, int cyfvCount)
        {
            int cyfvBytesread = 0, n;
            // Read returns 0 once the peer closes, which ends the loop early. A count of 0 returns
            // 0 without reading.
            while (cyfvBytesread < cyfvCount && (n = cyfvStream.Read(cyfvBuffer, cyfvOffset + cyfvBytesread, cyfvCount - cyfvBytesread)) > 0)
                cyfvBytesread += n;
            return cyfvBytesread;
        }
        /// <summary>
        /// Binds to the configured address and port, then serves one client at a time: the next
        /// AcceptTcpClient runs only after the current client's read loop breaks. A bind failure
        /// logs, shows a message box and ends the thread.
        /// </summary>
        private void StartServerFeedListener()
        {
            try
            {
                var ipAd = IPAddress.Parse(_cgvIpAdress);
                /* Initializes the Listener */
                var localEndPoint = new IPEndPoint(ipAd, _cgvPort);
                _cgvTcpListener = new TcpListener(localEndPoint);
                _cgvTcpListener.Start();
            }
            catch (Exception ex)
            {
                _cygvLogger.Write(
                    "Server Input Connection: Error, could not initialized IP and Port for starting TCP server.   Error-" +
                    ex.Message, Logger.LogFlag.MAJOR);
                MessageBox.Show("Try change your TCP Settings at login window, Then start CortexPlus. If still persists, contact MelbeNia Software");
                return;
            }
            /* Start Listeneting at the specified port */
            while (true)
            {
                var cypvClient = _cgvTcpListener.AcceptTcpClient();
                var networkStream = cypvClient.GetStream();
                _cygvLogger.Write("Server Input Connection: Accepting new client from IpAddress " + cypvClient.Client.RemoteEndPoint + " !!!",
                                  Logger.LogFlag.MAJOR);
                while (true)
                {
                    try
                    {
                        /* Read broadcaster packets */
                        var cyfvPacket = Enumerable.Repeat<Byte>(0, 1024).ToArray();
                        // Each frame gets a fresh zero-filled 1024-byte buffer. The 4-byte header
                        // is 0xFF, 0x00, then a length.
                        int cyfvBytesread = ReadWhole(networkStream, cyfvPacket, 0, 4);
                        if (cyfvBytesread < 4)
                        {
                            _cygvLogger.Write("Server Input Connection: Disconnected client as zero data received!!!",
                                              Logger.LogFlag.MAJOR);
                            break;
                        }
                        // Bytes 4 and 5 are still zero from the fill, so on a little-endian
                        // machine this reads only the 16-bit length in bytes 2 and 3. For example,
                        // header FF 00 CE 00 gives 206.
                        int cyfvMsgLen = BitConverter.ToInt32(cyfvPacket, 2);
                        if (cyfvPacket[0] != 0xFF || cyfvPacket[1] != 0)
                        {
                            _cygvLogger.Write("Server Input Connection: The data packet is curropted....!!!",
                                              Logger.LogFlag.MAJOR);
                            break;
                        }
                        // The body must fit after the header in the 1024-byte buffer, so at most
                        // 1020 bytes. After its own first 6 bytes it must still hold a whole
                        // CydsNetBroadcast. A negative or too short length fails the second test.
                        if (cyfvMsgLen > cyfvPacket.Length - 4 ||
                            cyfvMsgLen - 6 < Marshal.SizeOf(typeof (CydsNetBroadcast)))
                        {
                            _cygvLogger.Write(
                                "Server Input Connection: The data passed is having arbitrary message length....!!!",
                                Logger.LogFlag.MAJOR);
                            break;
                        }
                        // The body is read to offset 4 and ends at 4 + msgLen.
                        cyfvBytesread = ReadWhole(networkStream, cyfvPacket, 4, cyfvMsgLen);
                        if (cyfvBytesread < cyfvMsgLen)
                        {
                            _cygvLogger.Write("Server Input Connection: Disconnected client as zero data received!!!",
                                              Logger.LogFlag.MAJOR);
                            break;
                        }
                        /* Convert CydsNetBroadcast to StBcastData */
                        var dataPtr = Marshal.AllocHGlobal(cyfvMsgLen - 6);
                        // The struct starts 6 bytes into the body, at offset 10, and runs to the
                        // body's end: with msgLen 206 this copies bytes 10 to 209, which is 200
                        // bytes. The unmanaged copy exists only for PtrToStructure and is freed
                        // right after.
                        Marshal.Copy(cyfvPacket, 10, dataPtr, cyfvMsgLen - 6);
                        var cyfvNetBcast =
                            (CydsNetBroadcast) Marshal.PtrToStructure(dataPtr, typeof (CydsNetBroadcast));
                        Marshal.FreeHGlobal(dataPtr);

                        StBcastData cyfvData = ReturnBroadcastDataPacketFromNetworkDataPacket(cyfvNetBcast);
                        DoOperationOnReceivedDataAndFireEvent(cyfvData);
                    }
                    catch (Exception ex)
                    {
                        // Any failure while reading or processing, including exceptions from the
                        // update handlers, drops this client and returns to Accept.
                        _cygvLogger.Write("Server Input Connection: Connection Lost. " + ex.Message, Logger.LogFlag.MAJOR);
                        break;
                    }
                }
                cypvClient.Close();
            }
        }
        /// <summary>
        /// Connects out to the configured server and reconnects with a new TcpClient each time a
        /// read loop ends. A failed connect logs and ends the thread without retrying. Each new
        /// TcpClient is stored in the field so StopTcpReceiver can close it.
        /// </summary>
        private void StartClientFeedListener()
        {
            var ipAd = IPAddress.Parse(_cgvIpAdress);
            var localEndPoint = new IPEndPoint(ipAd, _cgvPort);
            while (true)
            {
                _cgvTcpClient = new TcpClient();
                /* Connects to the server */
                try
                {
                    _cgvTcpClient.Connect(localEndPoint);
                }
                catch (SocketException ex)
                {
                    _cygvLogger.Write("Client Input Connection: Error, could not connect to ip " + _cgvIpAdress + " port " + _cgvPort + ". Error-" + ex.Message,
                                      Logger.LogFlag.MAJOR);
                    return;
                }
                var networkStream = _cgvTcpClient.GetStream();
                _cygvLogger.Write(
                    "Client Input Connection: Initiating new connetion to ip " + _cgvIpAdress + " port " + _cgvPort + " !!!",
                    Logger.LogFlag.MAJOR);

                while (_cgvTcpClient.Connected)
                {
                    /* Read broadcaster packets */
                    var cyfvPacket = Enumerable.Repeat<Byte>(0, 1024).ToArray();
                    try
                    {
                        int cyfvBytesread = ReadWhole(networkStream, cyfvPacket, 0, 4);
                        if (cyfvBytesread < 4)
                        {
                            _cygvLogger.Write("Client Input Connection: Disconnected from server 'received bytes zero'!!!",
                                              Logger.LogFlag.MAJOR);
                            break;
                        }
                        // Uses the same framing as the server loop, but the length is read as
                        // Int16 straight from bytes 2 and 3. A value above 32767 comes back
                        // negative and is rejected by the size check below.
                        short cyfvMsgLen = BitConverter.ToInt16(cyfvPacket, 2);
                        if (cyfvPacket[0] != 0xFF || cyfvPacket[1] != 0)
                        {
                            _cygvLogger.Write("Client Input Connection: The data packet is curropted....!!!",
                                              Logger.LogFlag.MAJOR);
                            break;
                        }
                        if (cyfvMsgLen > cyfvPacket.Length - 4 ||
                            cyfvMsgLen - 6 < Marshal.SizeOf(typeof (CydsNetBroadcast)))
                        {
                            _cygvLogger.Write(
                                "Client Input Connection: The data passed is having arbitrary message length....!!!",
                                Logger.LogFlag.MAJOR);
                            break;
                        }
                        cyfvBytesread = ReadWhole(networkStream, cyfvPacket, 4, cyfvMsgLen);
                        if (cyfvBytesread < cyfvMsgLen)
                        {
                            _cygvLogger.Write("Client Input Connection: Disconnected from server 'received bytes zero'!!!",
                                              Logger.LogFlag.MAJOR);
                            break;
                        }
                        /* Convert CydsNetBroadcast to StBcastData */
                        var dataPtr = Marshal.AllocHGlobal(cyfvMsgLen - 6);
                        // Same layout as the server path: the struct bytes start at offset 10 and
                        // span msgLen - 6 bytes.
                        Marshal.Copy(cyfvPacket, 10, dataPtr, cyfvMsgLen - 6);
                        var cyfvNetBcast =
                            (CydsNetBroadcast) Marshal.PtrToStructure(dataPtr, typeof (CydsNetBroadcast));
                        Marshal.FreeHGlobal(dataPtr);
                        StBcastData cyfvData = ReturnBroadcastDataPacketFromNetworkDataPacket(cyfvNetBcast);
                        DoOperationOnReceivedDataAndFireEvent(cyfvData);
                    }
                    catch (Exception ex)
                    {
                        // Any failure breaks to the outer loop, which closes this client and
                        // connects again.
                        _cygvLogger.Write("Client Input Connection: Connection Lost. " + ex.Message, Logger.LogFlag.MAJOR);
                        break;
                    }
                }
                _cgvTcpClient.Close();
            }
        }
    }
}
