/*
 * Receives NSE multicast market data with one receive thread per configured stream and decodes it
 * on three decrypter threads. Stream 0 is read as cash, stream 1 as futures and options, and
 * stream 2 as currency. Each receive thread runs a listener that fills that stream's circular
 * buffer, and the decrypter thread with the same index reads the buffer, parses the bytes with its
 * own NseParser and turns market-by-price records into quote structures. Quotes for contracts in
 * the per-exchange contract tables are stored in the caller's latest-quote dictionary under a
 * lock, and they are forwarded to the parent only if the contract was registered through
 * RegisterSymbol. Spread, index and news packets go to their own parent callbacks, and F&O
 * open-interest packets patch quotes that are already stored.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using CortexUtility;
using System.Net.Sockets;

namespace DataReceiver
{
    /// <summary>
    /// Holds one buffer, listener and receive thread per stream, plus the decrypter threads, all in
    /// arrays indexed the same way. The order of the runtime variables passed in therefore decides
    /// which decrypter reads which stream.
    /// </summary>
    public class MulticastReceiver
    {
        /// <summary>
        /// Built in the constructor over the same contract, quote and OHLC dictionaries. The quote
        /// paths pass it the stored quote and the new quote to set cell colours, and the currency
        /// and F&amp;O paths also use it for option calculations.
        /// </summary>
        private readonly BroadcastUtility _cygvBroadcastUtility;
        #region Private data definitions
        /// <summary>
        /// Receives every outgoing callback from this class: quote, spread, index and news updates.
        /// </summary>
        private readonly BroadcastReceiver _cygvParent;
        /// <summary>
        /// One receive thread per stream, sized by the constructor count. Slots that were never
        /// started stay null, and the stop method checks for that.
        /// </summary>
        private readonly Thread[] _mcastrecvThreads;
        /// <summary>
        /// The start method fills slots 0 to 2 without checking the length, so the constructor
        /// count must be at least 3 or starting throws IndexOutOfRangeException.
        /// </summary>
        private readonly Thread[] _mcastdecryptThreads;
        /// <summary>
        /// Listener objects: each one's listen method is the body of the matching receive thread,
        /// and its stop method ends that thread.
        /// </summary>
        private readonly ReceiveNStore[] _multicastListener;
        /// <summary>
        /// Per-stream circular buffers. Slot i is written by listener i and read by one decrypter
        /// thread: slot 0 by cash, 1 by F&amp;O and 2 by currency.
        /// </summary>
        private readonly Cirbuffer[] _multicastBuffer;
        /// <summary>
        /// Per-stream settings: multicast address, local address and port. Their count bounds the
        /// start and stop loops, so it must not exceed the array size given to the constructor.
        /// </summary>
        private readonly RuntimeVariables[] _cygvRtvars;
        /// <summary>
        /// Latest quote per contract, keyed by the exchange and token hash. This dictionary is
        /// shared with the caller and written from all three decrypter threads, each holding a
        /// lock on it.
        /// </summary>
        private readonly Dictionary<int, StBcastData> _cygvLatestBcastdata;
        /// <summary>
        /// Latest spread quote per two-leg hash, shared with the caller. Within this class only the
        /// F&amp;O decrypter thread writes it, and it is updated without taking a lock.
        /// </summary>
        private readonly Dictionary<Int64, StBcastSpread> _latestSpreadData;
        /// <summary>
        /// Contract tables per exchange, keyed by the exchange-token hash. A quote whose hash is
        /// not in its exchange's table is dropped before any state changes.
        /// </summary>
        private readonly Dictionary<EXCHANGE, Dictionary<int, StContract>> _cygvNsecontracts;
        /// <summary>
        /// Spread contract tables keyed by the 64-bit two-token hash. Spreads not listed under
        /// NSEFO are dropped.
        /// </summary>
        private readonly Dictionary<EXCHANGE, Dictionary<Int64, StContract>> _spreadContracts;
        /// <summary>
        /// Contracts whose quotes are forwarded to the parent, keyed like the quote dictionary.
        /// Quotes for other known contracts are still stored but not forwarded. RegisterSymbol
        /// writes it and the decrypter threads read it, both without a lock.
        /// </summary>
        private readonly Dictionary<int, StContract> _cygvRegisteredSymbols;
        private readonly Logger _cygvLogger;
        /// <summary>
        /// Handed only to the broadcast helper; this class never reads it directly.
        /// </summary>
        private readonly Dictionary<int, StOhlc> _cygvOneMinuteOhlc;
        /// <summary>
        /// Handed only to the broadcast helper; this class never reads it directly.
        /// </summary>
        private readonly bool _cygvAccessDatabase;
        /// <summary>
        /// Epoch for packet times. Header log times and last trade times are counted in seconds
        /// from 1 Jan 1980 00:00.
        /// </summary>
        private DateTime _cygvNseBasetime = new DateTime(1980, 1, 1, 0, 0, 0);
        #endregion

        /// <summary>
        /// Only allocates the arrays and stores references; no socket or thread exists until
        /// StartMulticastReceiver. The dictionaries are the caller's own instances, so every store
        /// made here is visible to the caller. The registered-symbol table is the only one created
        /// and owned here.
        /// </summary>
        public MulticastReceiver(BroadcastReceiver cygvParent, int numberOfExchangeMcastThreads, RuntimeVariables[] cygvRtvars, Dictionary<int, StBcastData> cygvLatestBcastdata, Dictionary<Int64, StBcastSpread> latestSpreadData, Logger cygvLogger, Dictionary<EXCHANGE, Dictionary<int, StContract>> cygvNsecontracts, Dictionary<EXCHANGE, Dictionary<Int64, StContract>> spreadContracts, Dictionary<int, StOhlc> cygvOneMinuteOhlc, bool cygvAccessDatabase )
        {
            _cygvParent = cygvParent;
            _mcastrecvThreads = new Thread[numberOfExchangeMcastThreads];
            _mcastdecryptThreads = new Thread[numberOfExchangeMcastThreads];
            _multicastBuffer = new Cirbuffer[numberOfExchangeMcastThreads];
            _multicastListener = new ReceiveNStore[numberOfExchangeMcastThreads];
            _cygvRegisteredSymbols = new Dictionary<int, StContract>();
            _cygvRtvars = cygvRtvars;
            _cygvLatestBcastdata = cygvLatestBcastdata;
            _cygvLogger = cygvLogger;
            _cygvNsecontracts = cygvNsecontracts;
            _cygvOneMinuteOhlc = cygvOneMinuteOhlc;
            _cygvAccessDatabase = cygvAccessDatabase;
            _latestSpreadData = latestSpreadData;
            _spreadContracts = spreadContracts;
            // Created last because it takes the stored dictionaries, logger and parent. By this
            // point all of those are assigned.
            _cygvBroadcastUtility = new BroadcastUtility(_cygvParent, _cygvNsecontracts, _cygvLatestBcastdata,
                _cygvOneMinuteOhlc, _cygvLogger, _cygvAccessDatabase);
        }

        /// <summary>
        /// Receive threads start first because their loop creates the buffers. If a decrypter
        /// started first, it would read a null buffer slot, throw, log an error on each pass and
        /// keep spinning until the buffers appeared.
        /// </summary>
        public void StartMulticastReceiver()
        {
            start_multicast_receiver_threads();
            start_multicast_decrypter_threads();
        }

        /// <summary>
        /// Listeners are stopped first, which closes their sockets so no more packets are buffered,
        /// and then the decrypter threads are aborted. Calling this before any start does nothing,
        /// because unstarted slots are null.
        /// </summary>
        public void StopMulticastReceiver()
        {
            stop_multicast_receiver_threads();
            stop_multicast_decrypter_threads();
        }

        /// <summary>
        /// Adds or replaces each contract under its exchange-token hash, so a contract registered
        /// twice keeps the later entry, and an empty sequence changes nothing. Registration only
        /// decides forwarding; quotes are stored whether a contract is registered or not.
        /// </summary>
        public void RegisterSymbol(IEnumerable<StContract> cyfvContract)
        {
            foreach (var curContract in cyfvContract)
            {
                int hashcode = UtilityMain.ReturnHashcodeGivenExngToken((int) curContract.Exchange, curContract.Token);
                if (!_cygvRegisteredSymbols.ContainsKey(hashcode))
                    _cygvRegisteredSymbols.Add(hashcode, curContract);
                else
                    _cygvRegisteredSymbols[hashcode] = curContract;
            }
        }

        /// <summary>
        /// Used to start the thread to decrypt the NSE packets received on the multicast.
        /// </summary>
        private void start_multicast_decrypter_threads()
        {
            // Thread slot and buffer index match: slot 0 decrypts buffer 0 (cash), slot 1 buffer 1
            // (F&O) and slot 2 buffer 2 (currency). Background threads do not keep the process
            // alive on exit.
            _mcastdecryptThreads[0] = new Thread(start_to_decrypt_nsecash_packet) {IsBackground = true};
            _mcastdecryptThreads[0].Start();
            _mcastdecryptThreads[1] = new Thread(start_to_decrypt_nsefo_packet) {IsBackground = true};
            _mcastdecryptThreads[1].Start();
            _mcastdecryptThreads[2] = new Thread(start_to_decrypt_nsecur_packet) {IsBackground = true};
            _mcastdecryptThreads[2].Start();
        }

        /// <summary>
        /// Used to stop the thread to decrypt the NSE packets received on the multicast.
        /// </summary>
        private void stop_multicast_decrypter_threads()
        {
            // Only threads that were started and are still alive are aborted. Abort raises
            // ThreadAbortException inside the decrypter's endless loop, and that is the only way
            // the loop ends.
            for (int i = 0; i < _cygvRtvars.Length; i++)
                if (_mcastdecryptThreads[i] != null)
                    if (_mcastdecryptThreads[i].IsAlive)
                        _mcastdecryptThreads[i].Abort();
        }

        /// <summary>
        /// Used to start the thread used to receive multicast data 
        /// NSE Cash, NSE Currency and NSE Futures & Options
        /// </summary>
        private void start_multicast_receiver_threads()
        {
            // Each pass builds the buffer, the listener and the receive thread for one stream, all
            // stored at the same index.
            for (int i = 0; i < _cygvRtvars.Length; i++)
            {
                // A new buffer is made on every start, so after a restart the decrypters read the
                // new buffer and packets left in the old one are not processed.
                _multicastBuffer[i] = new Cirbuffer(1000);
                _multicastListener[i] = new ReceiveNStore(_cygvRtvars[i].MulticastIp, _cygvRtvars[i].MulticastLocalIp,
                                                          _cygvRtvars[i].MulticastPort, _multicastBuffer[i],
                                                          _cygvLogger);

                // The listener method is the thread body. The listener's stop method ends it: it
                // aborts this thread and closes the socket.
                _mcastrecvThreads[i] = new Thread(_multicastListener[i].start_thread_to_listen_socket)
                                           {IsBackground = true};
                _mcastrecvThreads[i].Start();
            }
        }

        /// <summary>
        /// Used to stop the thread used to receive multicast data 
        /// NSE Cash, NSE Currency and NSE Futures & Options
        /// </summary>
        private void stop_multicast_receiver_threads()
        {
            // The listener's stop is called only while its receive thread is alive; threads that
            // finished or never started are skipped.
            for (int i = 0; i < _cygvRtvars.Length; i++)
            {
                if (_mcastrecvThreads[i] != null)
                    if (_mcastrecvThreads[i].IsAlive)
                    {
                        // The listener aborts its own thread and closes its socket, so the thread
                        // is not aborted here.
                        _multicastListener[i].stop_multicasting_and_close_socket();
                    }
            }
        }

        #region NSECUR Decryption
        /// <summary>
        /// Runs for the life of the thread. It blocks reading buffer 2, parses the bytes as
        /// currency data and hands each market-by-price packet to the record converter. Any
        /// exception from reading, parsing or converting is logged with a fixed message and the
        /// loop moves on to the next packet, so one bad packet does not stop the stream. The
        /// exception detail itself is not logged.
        /// </summary>
        private void start_to_decrypt_nsecur_packet()
        {
            // Create an object instance of the NSE PARSER
            NseParser nseMcastDecrypt = new NseParser();

            // Read the packets from the buffer, decrypt it and broadcast it.
            while (true)
            {
                try
                {
                    // Buffer 2 holds the currency stream because it is filled from the third
                    // runtime-variable entry.
                    var curpacket = (byte[]) _multicastBuffer[2].read_from_buffer();

                    // Decrypt Received Packet
                    var packetArray = (object[]) nseMcastDecrypt.DecryptAndReturnPacketArray(
                                                                                             curpacket,
                                                                                             NseParser.Submarket.
                                                                                                 Nsecurrency);

                    // A null parse result is skipped without logging.
                    if (packetArray != null)
                    {
                        if ((object) packetArray == (object) "ERROR")
                            continue;
                        // The parser's array can contain empty slots; only non-null entries are
                        // dispatched.
                        var listOfValidPackets = packetArray.Where((t => t != null));
                        foreach (var curPacket in listOfValidPackets)
                        {
                            if (curPacket is NsecumarketTc7208)
                            {
                                // Received Best 5 Buy/Sell orders, Traded Price, Traded Quantity, OHLC
                                var nseCurPacket = (NsecumarketTc7208) curPacket;
                                cast_data_to_cortex_bcast_datastructure(nseCurPacket);
                            }
                            else if (curPacket is NsecumarketTc7213)
                            {
                                // Open Interest Packet
                                var nseCurpacket = (NsecumarketTc7213) curPacket;
                            }
                            else
                            {
                                // Unknown packet types are logged by their runtime type and
                                // skipped; the rest of the array is still processed.
                                _cygvLogger.Write("Undesired packet type " + curPacket.GetType());
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // The ThreadAbortException from the stop method also lands here. The runtime
                    // rethrows it at the end of the catch, so the thread still ends after this one
                    // log line.
                    _cygvLogger.Write("There is some issue with data received in NSE Currency.");
                }
            }
            // ReSharper disable FunctionNeverReturns
        }

        /// <summary>
        /// This function Parses the NSE Currency Data received and broadcast nsecmarket packets to the cortex
        /// ui. These functions are type casting packets needed to transmit them to the client application.
        /// Eventhough there are multiple MBPS, cortex23 defines only one MBP structure of 5 deep buy and sell.
        /// </summary>
        /// <param name="cyfvNseCurPacket"></param>
        private void cast_data_to_cortex_bcast_datastructure(NsecumarketTc7208 cyfvNseCurPacket)
        {
            // The first record is always converted, even when the count is 0 or less; the second
            // is converted only when the count is above 1. For example, a count of 2 converts
            // DATA1 and then DATA2, both stamped with the same header log time.
            cast_data_to_cortex_bcast_datastructure(cyfvNseCurPacket.DATA1, cyfvNseCurPacket.Header.LogTime);

            if (cyfvNseCurPacket.NoOfRecords > 1)
                cast_data_to_cortex_bcast_datastructure(cyfvNseCurPacket.DATA2, cyfvNseCurPacket.Header.LogTime);
        }

        /// <summary>
        /// Used to convert NSE Currency packet into cortex bcast data structure.
        /// </summary>
        /// <param name="curPacket"></param>
        /// <param name="fvPacketTime"></param>
        private void cast_data_to_cortex_bcast_datastructure(NsecuMbpData curPacket, int fvPacketTime)
        {
            // The contract is looked up by the NSECUR hash. Tokens unknown in the currency
            // contract table, and a hash of 0, are dropped before any work is done.
            int cyfvContractHashcode = UtilityMain.ReturnHashcodeGivenExngToken((int) EXCHANGE.NSECUR, curPacket.Token);
            // ContainsKey is tested first, so a hash of 0 is rejected by the second test even when
            // the table holds that key.
            if (!_cygvNsecontracts[EXCHANGE.NSECUR].ContainsKey(cyfvContractHashcode) || cyfvContractHashcode == 0)
            {
                return;
            }

            // The packet time is the header log time, the same for both records of one packet.
            StBcastData bcastData = new StBcastData(EXCHANGE.NSECUR) {Token = curPacket.Token, PakcetTime = fvPacketTime};
            // The bound is the number of seconds from the 1980 epoch to now plus 1440 minutes (one
            // day); a log time past it is dropped. For example, if now plus a day is 1,000,000,000
            // seconds after the epoch, a log time of 1,000,000,001 returns here and 999,999,999
            // goes on.
            DateTime testtime = DateTime.Now.AddMinutes(1440);
            double diff = testtime.Subtract(_cygvNseBasetime).TotalSeconds;
            if (diff < fvPacketTime)
                return;

            // Depth is copied level by level: index 0 is the best buy or sell and index 4 the
            // fifth level, for price, quantity and order count.
            bcastData.BestbuyPrice[0] = curPacket.buy1.Price;
            bcastData.BestbuyQty[0] = curPacket.buy1.Quantity;
            bcastData.BuyOrders[0] = curPacket.buy1.NumberOfOrders;
            bcastData.BestbuyPrice[1] = curPacket.buy2.Price;
            bcastData.BestbuyQty[1] = curPacket.buy2.Quantity;
            bcastData.BuyOrders[1] = curPacket.buy2.NumberOfOrders;
            bcastData.BestbuyPrice[2] = curPacket.buy3.Price;
            bcastData.BestbuyQty[2] = curPacket.buy3.Quantity;
            bcastData.BuyOrders[2] = curPacket.buy3.NumberOfOrders;
            bcastData.BestbuyPrice[3] = curPacket.buy4.Price;
            bcastData.BestbuyQty[3] = curPacket.buy4.Quantity;
            bcastData.BuyOrders[3] = curPacket.buy4.NumberOfOrders;
            bcastData.BestbuyPrice[4] = curPacket.buy5.Price;
            bcastData.BestbuyQty[4] = curPacket.buy5.Quantity;
            bcastData.BuyOrders[4] = curPacket.buy5.NumberOfOrders;
            bcastData.BestsellPrice[0] = curPacket.sell1.Price;
            bcastData.BestsellQty[0] = curPacket.sell1.Quantity;
            bcastData.SellOrders[0] = curPacket.sell1.NumberOfOrders;
            bcastData.BestsellPrice[1] = curPacket.sell2.Price;
            bcastData.BestsellQty[1] = curPacket.sell2.Quantity;
            bcastData.SellOrders[1] = curPacket.sell2.NumberOfOrders;
            bcastData.BestsellPrice[2] = curPacket.sell3.Price;
            bcastData.BestsellQty[2] = curPacket.sell3.Quantity;
            bcastData.SellOrders[2] = curPacket.sell3.NumberOfOrders;
            bcastData.BestsellPrice[3] = curPacket.sell4.Price;
            bcastData.BestsellQty[3] = curPacket.sell4.Quantity;
            bcastData.SellOrders[3] = curPacket.sell4.NumberOfOrders;
            bcastData.BestsellPrice[4] = curPacket.sell5.Price;
            bcastData.BestsellQty[4] = curPacket.sell5.Quantity;
            bcastData.SellOrders[4] = curPacket.sell5.NumberOfOrders;

            bcastData.ClosePrice = curPacket.ClosingPrice;
            bcastData.HighPrice = curPacket.HighPrice;
            bcastData.LastTradePrice = curPacket.LastTradedPrice;
            bcastData.LastTradeQty = curPacket.LastTradeQuantity;
            // Seconds since the 1980 epoch are turned into a DateTime; for example, 86,400 becomes
            // 2 Jan 1980 00:00.
            bcastData.LastTradeTime = _cygvNseBasetime.AddSeconds(curPacket.LastTradeTime);
            bcastData.LowPrice = curPacket.LowPrice;
            bcastData.OpenPrice = curPacket.OpenPrice;
            bcastData.TotalBuyQty = curPacket.TotalBuyQuantity;
            bcastData.TotalSellQty = curPacket.TotalSellQuantity;
            bcastData.VolumeTradedToday = curPacket.VolumeTradedToday;

            // The net change is the close minus the last traded price. For example, a close of 100
            // and a last price of 98 give 2, and a percentage of 2*100/98, which is about 2.04;
            // with no trade yet the percentage is 0.
            bcastData.NetPriceChangeFromClosingPrice = curPacket.ClosingPrice - bcastData.LastTradePrice;
            bcastData.PercentageChange = bcastData.LastTradePrice == 0 ? 0 : (bcastData.NetPriceChangeFromClosingPrice*100)/bcastData.LastTradePrice;
            // Taken from the contract entry whose presence was checked at the top of the method.
            bcastData.ContractDetails = _cygvNsecontracts[EXCHANGE.NSECUR][cyfvContractHashcode];

            // The lock spans the read, compare and replace of the stored quote and the option
            // calculation. This keeps the decrypter threads and the open-interest updates from
            // interleaving on one entry.
            lock (_cygvLatestBcastdata)
            {
                // First quote for a contract: all ten depth cells start black and the quote is
                // stored as built.
                if (!_cygvLatestBcastdata.ContainsKey(cyfvContractHashcode))
                {
                    bcastData.BestBuyColor[0] = Color.Black;
                    bcastData.BestBuyColor[1] = Color.Black;
                    bcastData.BestBuyColor[2] = Color.Black;
                    bcastData.BestBuyColor[3] = Color.Black;
                    bcastData.BestBuyColor[4] = Color.Black;
                    bcastData.BestSellColor[0] = Color.Black;
                    bcastData.BestSellColor[1] = Color.Black;
                    bcastData.BestSellColor[2] = Color.Black;
                    bcastData.BestSellColor[3] = Color.Black;
                    bcastData.BestSellColor[4] = Color.Black;
                    _cygvLatestBcastdata.Add(cyfvContractHashcode, bcastData);
                }
                else
                {
                    // For later quotes, the helper is given the stored and the new quote before
                    // the new one replaces the stored one. The last traded volume, which this
                    // method never sets, is carried over from the stored quote.
                    StBcastData temp = _cygvLatestBcastdata[cyfvContractHashcode];
                    _cygvBroadcastUtility.cyf_set_cell_color(temp,bcastData);
                    bcastData.LastTradedVolume = temp.LastTradedVolume;
                    _cygvLatestBcastdata[cyfvContractHashcode] = bcastData;
                }
                // An option quote gets its implied volatility and greeks, stored with it.
                _cygvBroadcastUtility.update_option_calculations(ref bcastData, cyfvContractHashcode);
            }

            // The registration check and the callback run after the lock is released. The
            // forwarded value includes whatever the option calculation wrote through ref.
            if (_cygvRegisteredSymbols.ContainsKey(cyfvContractHashcode))
                _cygvParent.OnBcastDataUpdate(bcastData);
        }
        #endregion

        #region NSE CASH

        /// <summary>
        /// Same loop shape as the currency decrypter, but it reads buffer 0 with the cash parser
        /// and dispatches three packet types: quotes, news and indices. Exceptions are logged with
        /// a fixed message and the loop continues with the next packet.
        /// </summary>
        private void start_to_decrypt_nsecash_packet()
        {
            // Create an object instance of the NSE PARSER
            NseParser nseMcastDecrypt = new NseParser();

            // Read the packets from the buffer, decrypt it and broadcast it.
            while (true)
            {
                try
                {
                    // Buffer 0 holds the cash stream because it is filled from the first
                    // runtime-variable entry.
                    var curpacket = (byte[])_multicastBuffer[0].read_from_buffer();

                    // Decrypt Received Packet
                    var packetArray = (object[])nseMcastDecrypt.DecryptAndReturnPacketArray(curpacket, NseParser.Submarket.Nsecash);
                    var listOfValidPackets = packetArray.Where((t => t != null));
                    foreach (var curPacket in listOfValidPackets)
                    {
                        if (curPacket is NsecashmarketTc7208)
                        {
                            // Received Best 5 Buy/Sell orders, Traded Price, Traded Quantity, OHLC
                            var nseCashPacket = (NsecashmarketTc7208)curPacket;
                            cast_data_to_cortex_bcast_datastructure(nseCashPacket);
                        }
                        else if (curPacket is NsecashmarketTc6501)
                        {
                            // news packets.
                            var nseCashPacket = (NsecashmarketTc6501)curPacket;
                            // News is passed straight to the parent with no contract lookup;
                            // nothing is stored.
                            _cygvParent.OnBcastNewsUpdate(nseCashPacket);
                        }
                        else if (curPacket is NsecashmarketTc7207)
                        {
                            // index packets.
                            var nseCashPacket = (NsecashmarketTc7207)curPacket;
                            // One index object is filled and passed to the parent once per record,
                            // up to the packet's record count; a count of 0 sends nothing.
                            StBcastIndex cyfvStBcastIndex = new StBcastIndex();
                            for (int i = 0; i < nseCashPacket.NoOfRecords; i++)
                            {
                                cyfvStBcastIndex.IndexCharName = nseCashPacket.Indices[i].Index_Name;
                                // The fixed-width name becomes a string, trailing NUL characters
                                // are removed and then surrounding spaces are trimmed. For
                                // example, the characters 'A','B',' ','\0','\0' give "AB".
                                cyfvStBcastIndex.CyIndexName = new String(cyfvStBcastIndex.IndexCharName).
                                    TrimEnd(new[] { '\0' }).Trim();
                                cyfvStBcastIndex.CyIndexValue = nseCashPacket.Indices[i].IndexValue;
                                cyfvStBcastIndex.CyHighIndexValue = nseCashPacket.Indices[i].HighIndexValue;
                                cyfvStBcastIndex.CyLowIndexValue = nseCashPacket.Indices[i].LowIndexValue;
                                cyfvStBcastIndex.CyOpeningIndex = nseCashPacket.Indices[i].OpeningIndex;
                                cyfvStBcastIndex.CyClosingIndex = nseCashPacket.Indices[i].ClosingIndex;
                                cyfvStBcastIndex.CyNoUpMoves = nseCashPacket.Indices[i].NoOfUpmoves;
                                cyfvStBcastIndex.CyNoDownMoves = nseCashPacket.Indices[i].NoOfDownmoves;
                                cyfvStBcastIndex.CyYearlyHigh = nseCashPacket.Indices[i].YearlyHigh;
                                cyfvStBcastIndex.CyYearlyLow = nseCashPacket.Indices[i].YearlyLow;
                                cyfvStBcastIndex.CyPercentageChange = nseCashPacket.Indices[i].PercentChange;
                                // The indicator byte is cast directly to a char, with no mapping.
                                cyfvStBcastIndex.CyNetChangeIndicator = (char) nseCashPacket.Indices[i].NetChangeIndicator;
                                cyfvStBcastIndex.CyMarketCapitalisation = nseCashPacket.Indices[i].MarketCapitalisation;
                                cyfvStBcastIndex.CyIndexDivisor = 100;

                                _cygvParent.OnIndexUpdate(cyfvStBcastIndex);
                            }
                                     
                        }
                        else
                        {
                            // This log line carries no type name.
                            _cygvLogger.Write("Undesired packet type " );
                        }
                    }
                }
                catch (Exception)
                {
                    // A null parse result also ends up here, because Where throws on a null
                    // source; the loop then reads the next packet.
                    _cygvLogger.Write("There is some issue with data received in NSE Cash.");
                }
            }
            // ReSharper disable FunctionNeverReturns
        }

        /// <summary>
        /// This function Parses the NSE Cash Data and broadcast nsecmarket packets to the cortex
        /// ui. These functions are type casting packets needed to transmit them to the client application.
        /// Eventhough there are multiple MBPS, cortex23 defines only one MBP structure of 5 deep buy and sell.
        /// </summary>
        /// <param name="cyfvPacket"></param>
        private void cast_data_to_cortex_bcast_datastructure(NsecashmarketTc7208 cyfvPacket)
        {
            // Same two-record rule as the currency path, using the DATACM fields and
            // No_Of_Records.
            cast_data_to_cortex_bcast_datastructure(cyfvPacket.DATACM1, cyfvPacket.Header.LogTime );

            if (cyfvPacket.No_Of_Records > 1)
                cast_data_to_cortex_bcast_datastructure(cyfvPacket.DATACM2, cyfvPacket.Header.LogTime );
        }

        /// <summary>
        /// Casting MBP data into BCast struture of cortex shared memory. This function collects data and generate the cortex internal
        /// bcast structure to communicate it to the cortex application.
        /// </summary>
        /// <param name="cmPacket"></param>
        /// <param name="fvPacketTime"></param>
        private void cast_data_to_cortex_bcast_datastructure(NsecashMbpData cmPacket, int fvPacketTime)
        {
            // The token is cast to int to build the NSECASH hash. Unknown contracts and a hash of 0
            // are dropped.
            int cyfvContractHashcode = UtilityMain.ReturnHashcodeGivenExngToken((int) EXCHANGE.NSECASH, (int) cmPacket.Token );
            // The token is cast to int before hashing with NSECASH; a quote needs a table entry
            // and a nonzero hash to go on.
            if (!_cygvNsecontracts[EXCHANGE.NSECASH].ContainsKey(cyfvContractHashcode) || cyfvContractHashcode == 0)
            {
                return;
            }
            StBcastData bcastData = new StBcastData(EXCHANGE.NSECASH) {Token = cmPacket.Token, PakcetTime = fvPacketTime};
            
            // Same one-day-ahead bound on the log time as the other quote paths.
            DateTime testtime = DateTime.Now.AddMinutes(1440);
            double diff = testtime.Subtract(_cygvNseBasetime).TotalSeconds;
            if (diff < fvPacketTime)
                return;

            bcastData.BestbuyPrice[0] = cmPacket.buy1.Price;
            bcastData.BestbuyQty[0] = cmPacket.buy1.Quantity;
            bcastData.BuyOrders[0] = cmPacket.buy1.NumberOfOrders;
            bcastData.BestbuyPrice[1] = cmPacket.buy2.Price;
            bcastData.BestbuyQty[1] = cmPacket.buy2.Quantity;
            bcastData.BuyOrders[1] = cmPacket.buy2.NumberOfOrders;
            bcastData.BestbuyPrice[2] = cmPacket.buy3.Price;
            bcastData.BestbuyQty[2] = cmPacket.buy3.Quantity;
            bcastData.BuyOrders[2] = cmPacket.buy3.NumberOfOrders;
            bcastData.BestbuyPrice[3] = cmPacket.buy4.Price;
            bcastData.BestbuyQty[3] = cmPacket.buy4.Quantity;
            bcastData.BuyOrders[3] = cmPacket.buy4.NumberOfOrders;
            bcastData.BestbuyPrice[4] = cmPacket.buy5.Price;
            bcastData.BestbuyQty[4] = cmPacket.buy5.Quantity;
            bcastData.BuyOrders[4] = cmPacket.buy5.NumberOfOrders;
            bcastData.BestsellPrice[0] = cmPacket.sell1.Price;
            bcastData.BestsellQty[0] = cmPacket.sell1.Quantity;
            bcastData.SellOrders[0] = cmPacket.sell1.NumberOfOrders;
            bcastData.BestsellPrice[1] = cmPacket.sell2.Price;
            bcastData.BestsellQty[1] = cmPacket.sell2.Quantity;
            bcastData.SellOrders[1] = cmPacket.sell2.NumberOfOrders;
            bcastData.BestsellPrice[2] = cmPacket.sell3.Price;
            bcastData.BestsellQty[2] = cmPacket.sell3.Quantity;
            bcastData.SellOrders[2] = cmPacket.sell3.NumberOfOrders;
            bcastData.BestsellPrice[3] = cmPacket.sell4.Price;
            bcastData.BestsellQty[3] = cmPacket.sell4.Quantity;
            bcastData.SellOrders[3] = cmPacket.sell4.NumberOfOrders;
            bcastData.BestsellPrice[4] = cmPacket.sell5.Price;
            bcastData.BestsellQty[4] = cmPacket.sell5.Quantity;
            bcastData.SellOrders[4] = cmPacket.sell5.NumberOfOrders;

            bcastData.ClosePrice = cmPacket.ClosingPrice;
            bcastData.HighPrice = cmPacket.HighPrice;
            bcastData.LastTradePrice = cmPacket.LastTradedPrice;
            bcastData.LastTradeQty = cmPacket.LastTradeQuantity;
            bcastData.LastTradeTime = _cygvNseBasetime.AddSeconds(cmPacket.LastTradeTime);
            bcastData.LowPrice = cmPacket.LowPrice;
            bcastData.OpenPrice = cmPacket.OpenPrice;
            bcastData.TotalBuyQty = cmPacket.TotalBuyQuantity;
            bcastData.TotalSellQty = cmPacket.TotalSellQuantity;
            bcastData.VolumeTradedToday = cmPacket.VolumeTradedToday;
            // The net change is the close minus the last traded price. The percentage divides that
            // change by the last traded price, and is 0 while nothing has traded.
            bcastData.NetPriceChangeFromClosingPrice = cmPacket.ClosingPrice - bcastData.LastTradePrice;
            bcastData.PercentageChange = bcastData.LastTradePrice == 0 ? 0 : (bcastData.NetPriceChangeFromClosingPrice*100)/bcastData.LastTradePrice;
            bcastData.ContractDetails = _cygvNsecontracts[EXCHANGE.NSECASH][cyfvContractHashcode];

            // Same store and colour logic as the currency path, but no option calculation runs for
            // cash quotes.
            lock (_cygvLatestBcastdata)
            {
                if (!_cygvLatestBcastdata.ContainsKey(cyfvContractHashcode))
                {
                    bcastData.BestBuyColor[0] = Color.Black;
                    bcastData.BestBuyColor[1] = Color.Black;
                    bcastData.BestBuyColor[2] = Color.Black;
                    bcastData.BestBuyColor[3] = Color.Black;
                    bcastData.BestBuyColor[4] = Color.Black;
                    bcastData.BestSellColor[0] = Color.Black;
                    bcastData.BestSellColor[1] = Color.Black;
                    bcastData.BestSellColor[2] = Color.Black;
                    bcastData.BestSellColor[3] = Color.Black;
                    bcastData.BestSellColor[4] = Color.Black;

                    _cygvLatestBcastdata.Add(cyfvContractHashcode, bcastData);
                }
                else
                {
                    StBcastData temp = _cygvLatestBcastdata[cyfvContractHashcode];
                    _cygvBroadcastUtility.cyf_set_cell_color(temp, bcastData);
                    bcastData.LastTradedVolume = temp.LastTradedVolume;
                    _cygvLatestBcastdata[cyfvContractHashcode] = bcastData;
                }
            }

            // Forwarded only for registered contracts, after the lock is released.
            if (_cygvRegisteredSymbols.ContainsKey(cyfvContractHashcode))
                _cygvParent.OnBcastDataUpdate(bcastData);
        }

        #endregion

        #region NSEFO

        /// <summary>
        /// Reads buffer 1 with the F&amp;O parser and routes four packet types: quotes, spreads and
        /// two open-interest forms. Other types are logged by type, and exceptions are logged with
        /// a fixed message before the loop continues.
        /// </summary>
        private void start_to_decrypt_nsefo_packet()
        {
            // Create an object instance of the NSE PARSER
            NseParser nseMcastDecrypt = new NseParser();

            // Read the packets from the buffer, decrypt it and broadcast it.
            while (true)
            {
                try
                {
                    // Buffer 1 holds the F&O stream because it is filled from the second
                    // runtime-variable entry.
                    var curpacket = (byte[]) _multicastBuffer[1].read_from_buffer();

                    // Decrypt Received Packet
                    var packetArray = (object[]) nseMcastDecrypt.DecryptAndReturnPacketArray(
                                                                                             curpacket,
                                                                                             NseParser.Submarket.
                                                                                                 Nsefo);
                    if (packetArray != null)
                    {
                        if ((object) packetArray == (object) "ERROR")
                            continue;
                        var listOfValidPackets = packetArray.Where((t => t != null));
                        foreach (var curPacket in listOfValidPackets)
                        {
                            if (curPacket is NsefomarketTc7208)
                            {
                                // Received Best 5 Buy/Sell orders, Traded Price, Traded Quantity, OHLC
                                var nseFoPacket = (NsefomarketTc7208) curPacket;
                                cast_data_to_cortex_bcast_datastructure(nseFoPacket);
                            }
                            else if (curPacket is NsefomarketTc7211)
                            {
                                // Spread Packet
                                var nseFoPacket = (NsefomarketTc7211) curPacket;
                                cast_data_to_spread_bcast_structure(nseFoPacket);
                            }
                            else if( curPacket is NsefomarketTc7130 )
                            {
                                // Open Interest Packet
                                var nseFoPacket = (NsefomarketTc7130)curPacket;
                                // Open interest only updates quotes already stored; it is not
                                // forwarded.
                                cast_open_interest_packet_to_bcast_datastructure(nseFoPacket);
                            }
                            else if( curPacket is NsefomarketTc7201 )
                            {
                                // Open Interest Packet
                                var nseFoPacket = (NsefomarketTc7201)curPacket;
                                // This open-interest form reads its values from the market-watch
                                // records.
                                cast_open_interest_packet_to_bcast_datastructure(nseFoPacket);
                            }
                            else
                            {
                                _cygvLogger.Write("Undesired packet type " + curPacket.GetType());
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    _cygvLogger.Write("There is some issue with data received in NSE Future/Option.");
                }
            }
            // ReSharper disable FunctionNeverReturns
        }

        /// <summary>
        /// Casting of the TC7201 packet into Bcast structure. The functions update the broadcastructure stBcastData
        /// </summary>
        /// <param name="cyfvPacket"></param>
        private void cast_open_interest_packet_to_bcast_datastructure( NsefomarketTc7201 cyfvPacket )
        {
            // The whole packet is applied under the quote lock. Each record's token is hashed for
            // NSEFO, and tokens with no stored quote yet are skipped, so open interest that
            // arrives before a contract's first quote is not kept. Nothing is sent to the parent;
            // the value appears with the next quote, which carries it over.
            lock (_cygvLatestBcastdata)
            {
                for (int i = 0; i < cyfvPacket.NoOfRecords; i++)
                {
                    NsefoMwBcast curPacket = cyfvPacket.MW_Bcast[i];
                    int cyfvContractHashcode = UtilityMain.ReturnHashcodeGivenExngToken((int)EXCHANGE.NSEFO, curPacket.Token);
                    if (!_cygvLatestBcastdata.ContainsKey(cyfvContractHashcode))
                    {
                        continue;
                    }

                    // Reading, changing and storing the entry back keeps the update whether
                    // StBcastData is a value or a reference type.
                    StBcastData bcastData = _cygvLatestBcastdata[cyfvContractHashcode];
                    bcastData.OpenInterest = curPacket.OpenInterest;
                    _cygvLatestBcastdata[cyfvContractHashcode] = bcastData;
                }
            }
        }

        /// <summary>
        /// Casting of the TC7130 packet into Bcast structure. The functions update the broadcast truct stBcastdata
        /// </summary>
        /// <param name="cyfvPacket"></param>
        private void cast_open_interest_packet_to_bcast_datastructure(NsefomarketTc7130 cyfvPacket )
        {
              // Same as the market-watch form, but each record supplies its current open interest.
              lock (_cygvLatestBcastdata)
              {
                  for (int i = 0; i < cyfvPacket.NoOfRecords; i++)
                  {
                      NsefoOpenInt curPacket = cyfvPacket.Oi[i];
                      int cyfvContractHashcode = UtilityMain.ReturnHashcodeGivenExngToken((int)EXCHANGE.NSEFO, curPacket.Token);
                      if (!_cygvLatestBcastdata.ContainsKey(cyfvContractHashcode))
                      {
                          continue;
                      }

                      StBcastData bcastData = _cygvLatestBcastdata[cyfvContractHashcode];
                      bcastData.OpenInterest = curPacket.CurrentOi;
                      _cygvLatestBcastdata[cyfvContractHashcode] = bcastData ;
                  }
              }
        }

        /// <summary>
        /// This function Parses the NSE FO Data and broadcast it to the cortex
        /// ui. These functions are type casting packets needed to transmit them to the client application.
        /// The second MBP record is transmitted as well when the packet holds more than one record.
        /// </summary>
        /// <param name="cyfvPacket"></param>
        private void cast_data_to_cortex_bcast_datastructure(NsefomarketTc7208 cyfvPacket)
        {
            // Same two-record rule as the other quote paths: DATA1 always, DATA2 only for a count
            // above 1.
            cast_data_to_cortex_bcast_datastructure(cyfvPacket.DATA1, cyfvPacket.Header.LogTime);

            if (cyfvPacket.NoOfRecords > 1)
                cast_data_to_cortex_bcast_datastructure(cyfvPacket.DATA2, cyfvPacket.Header.LogTime);
        }

        /// <summary>
        /// Used to convert NSE FO packet into cortex bcast data structure.
        /// </summary>
        /// <param name="nfoPacket"></param>
        /// <param name="fvPacketTime"></param>
        private void cast_data_to_cortex_bcast_datastructure(NsefoMbpData nfoPacket, int fvPacketTime)
        {
            // The contract is looked up by the NSEFO hash. Unknown contracts and a hash of 0 are
            // dropped.
            int cyfvContractHashcode = UtilityMain.ReturnHashcodeGivenExngToken((int) EXCHANGE.NSEFO, nfoPacket.Token);
            // The quote needs an entry in the NSEFO table and a nonzero hash, or it is dropped.
            if (!_cygvNsecontracts[EXCHANGE.NSEFO].ContainsKey(cyfvContractHashcode) || cyfvContractHashcode == 0)
            {
                return;
            }
                

            StBcastData bcastData = new StBcastData(EXCHANGE.NSEFO) {Token = nfoPacket.Token, PakcetTime = fvPacketTime};
            
            // Same one-day-ahead bound on the log time as the other quote paths.
            DateTime testtime = DateTime.Now.AddMinutes(1440);
            double diff = testtime.Subtract(_cygvNseBasetime).TotalSeconds;
            if (diff < fvPacketTime)
                return;
            
            bcastData.BestbuyPrice[0] = nfoPacket.buy1.Price;
            bcastData.BestbuyQty[0] = nfoPacket.buy1.Quantity;
            bcastData.BuyOrders[0] = nfoPacket.buy1.NumberOfOrders;
            bcastData.BestbuyPrice[1] = nfoPacket.buy2.Price;
            bcastData.BestbuyQty[1] = nfoPacket.buy2.Quantity;
            bcastData.BuyOrders[1] = nfoPacket.buy2.NumberOfOrders;
            bcastData.BestbuyPrice[2] = nfoPacket.buy3.Price;
            bcastData.BestbuyQty[2] = nfoPacket.buy3.Quantity;
            bcastData.BuyOrders[2] = nfoPacket.buy3.NumberOfOrders;
            bcastData.BestbuyPrice[3] = nfoPacket.buy4.Price;
            bcastData.BestbuyQty[3] = nfoPacket.buy4.Quantity;
            bcastData.BuyOrders[3] = nfoPacket.buy4.NumberOfOrders;
            bcastData.BestbuyPrice[4] = nfoPacket.buy5.Price;
            bcastData.BestbuyQty[4] = nfoPacket.buy5.Quantity;
            bcastData.BuyOrders[4] = nfoPacket.buy5.NumberOfOrders;
            bcastData.BestsellPrice[0] = nfoPacket.sell1.Price;
            bcastData.BestsellQty[0] = nfoPacket.sell1.Quantity;
            bcastData.SellOrders[0] = nfoPacket.sell1.NumberOfOrders;
            bcastData.BestsellPrice[1] = nfoPacket.sell2.Price;
            bcastData.BestsellQty[1] = nfoPacket.sell2.Quantity;
            bcastData.SellOrders[1] = nfoPacket.sell2.NumberOfOrders;
            bcastData.BestsellPrice[2] = nfoPacket.sell3.Price;
            bcastData.BestsellQty[2] = nfoPacket.sell3.Quantity;
            bcastData.SellOrders[2] = nfoPacket.sell3.NumberOfOrders;
            bcastData.BestsellPrice[3] = nfoPacket.sell4.Price;
            bcastData.BestsellQty[3] = nfoPacket.sell4.Quantity;
            bcastData.SellOrders[3] = nfoPacket.sell4.NumberOfOrders;
            bcastData.BestsellPrice[4] = nfoPacket.sell5.Price;
            bcastData.BestsellQty[4] = nfoPacket.sell5.Quantity;
            bcastData.SellOrders[4] = nfoPacket.sell5.NumberOfOrders;

            bcastData.ClosePrice = nfoPacket.ClosingPrice;
            bcastData.HighPrice = nfoPacket.HighPrice;
            bcastData.LastTradePrice = nfoPacket.LastTradedPrice;
            bcastData.LastTradeQty = nfoPacket.LastTradeQuantity;
            bcastData.LastTradeTime = _cygvNseBasetime.AddSeconds(nfoPacket.LastTradeTime);
            bcastData.LowPrice = nfoPacket.LowPrice;
            bcastData.OpenPrice = nfoPacket.OpenPrice;
            bcastData.TotalBuyQty = nfoPacket.TotalBuyQuantity;
            bcastData.TotalSellQty = nfoPacket.TotalSellQuantity;
            bcastData.VolumeTradedToday = nfoPacket.VolumeTradedToday;
            // The net change is the close minus the last traded price. The percentage divides that
            // change by the last traded price, and is 0 while nothing has traded.
            bcastData.NetPriceChangeFromClosingPrice = nfoPacket.ClosingPrice - bcastData.LastTradePrice;
            bcastData.PercentageChange = bcastData.LastTradePrice == 0 ? 0 : (bcastData.NetPriceChangeFromClosingPrice*100)/bcastData.LastTradePrice;
            bcastData.ContractDetails = _cygvNsecontracts[EXCHANGE.NSEFO][cyfvContractHashcode];

            // Same store logic as the currency path, plus open interest carried over, followed by
            // the option calculation, all under the quote lock.
            lock (_cygvLatestBcastdata)
            {
                if (!_cygvLatestBcastdata.ContainsKey(cyfvContractHashcode))
                {
                    bcastData.BestBuyColor[0] = Color.Black;
                    bcastData.BestBuyColor[1] = Color.Black;
                    bcastData.BestBuyColor[2] = Color.Black;
                    bcastData.BestBuyColor[3] = Color.Black;
                    bcastData.BestBuyColor[4] = Color.Black;
                    bcastData.BestSellColor[0] = Color.Black;
                    bcastData.BestSellColor[1] = Color.Black;
                    bcastData.BestSellColor[2] = Color.Black;
                    bcastData.BestSellColor[3] = Color.Black;
                    bcastData.BestSellColor[4] = Color.Black;

                    _cygvLatestBcastdata.Add(cyfvContractHashcode, bcastData);
                }
                else
                {
                    // Open interest set by the 7130 or 7201 packets lives on the stored quote, and
                    // the last traded volume is not in the packet, so both are carried over.
                    StBcastData temp = _cygvLatestBcastdata[cyfvContractHashcode];
                    _cygvBroadcastUtility.cyf_set_cell_color(temp, bcastData);
                    bcastData.OpenInterest = temp.OpenInterest;
                    bcastData.LastTradedVolume = temp.LastTradedVolume;
                    _cygvLatestBcastdata[cyfvContractHashcode] = bcastData;
                }
                // An option quote gets its implied volatility and greeks, stored with it.
                _cygvBroadcastUtility.update_option_calculations(ref bcastData, cyfvContractHashcode);
            }

            // Forwarded only for registered contracts, with the option results included.
            if (_cygvRegisteredSymbols.ContainsKey(cyfvContractHashcode))
                _cygvParent.OnBcastDataUpdate(bcastData);
        }
        /// <summary>
        /// Casting NSE fo spread data into Bcast struture of cortex shared memory. This function collects data and generate the cortex internal
        /// bcast structure to communicate it to the cortex application.
        /// </summary>
        /// <param name="nfoPacket"></param>
        private void cast_data_to_spread_bcast_structure(NsefomarketTc7211 nfoPacket)
        {
            // Spreads are keyed by a 64-bit hash built from both leg tokens. The spread table must
            // list it under NSEFO and the hash must be nonzero.
            Int64 cyfvContractHashcode = UtilityMain.ReturnSpreadHashCode(nfoPacket.Token1, nfoPacket.Token2);
            if (!_spreadContracts[EXCHANGE.NSEFO].ContainsKey(cyfvContractHashcode) || cyfvContractHashcode == 0)
            {
                return;
            }
            StBcastSpread spreaddata = new StBcastSpread(EXCHANGE.NSEFO) { Token1 = nfoPacket.Token1, Token2 = nfoPacket.Token2 };

            // Same one-day-ahead bound, applied to the header log time before that time is stored.
            DateTime testtime = DateTime.Now.AddMinutes(1440);
            double diff = testtime.Subtract(_cygvNseBasetime).TotalSeconds;
            if (diff < nfoPacket.Header.LogTime)
                return;
            spreaddata.PakcetTime = nfoPacket.Header.LogTime;
            // Spread depth takes quantity from each level's Volume and order count from NoOrder;
            // index 0 is the best level.
            spreaddata.BestbuyPrice[0] = nfoPacket.buy1.Price;
            spreaddata.BestbuyQty[0] = nfoPacket.buy1.Volume;
            spreaddata.BuyOrders[0] = nfoPacket.buy1.NoOrder;
            spreaddata.BestbuyPrice[1] = nfoPacket.buy2.Price;
            spreaddata.BestbuyQty[1] = nfoPacket.buy2.Volume;
            spreaddata.BuyOrders[1] = nfoPacket.buy2.NoOrder;
            spreaddata.BestbuyPrice[2] = nfoPacket.buy3.Price;
            spreaddata.BestbuyQty[2] = nfoPacket.buy3.Volume;
            spreaddata.BuyOrders[2] = nfoPacket.buy3.NoOrder;
            spreaddata.BestbuyPrice[3] = nfoPacket.buy4.Price;
            spreaddata.BestbuyQty[3] = nfoPacket.buy4.Volume;
            spreaddata.BuyOrders[3] = nfoPacket.buy4.NoOrder;
            spreaddata.BestbuyPrice[4] = nfoPacket.buy5.Price;
            spreaddata.BestbuyQty[4] = nfoPacket.buy5.Volume;
            spreaddata.BuyOrders[4] = nfoPacket.buy5.NoOrder;
            spreaddata.BestsellPrice[0] = nfoPacket.sell1.Price;
            spreaddata.BestsellQty[0] = nfoPacket.sell1.Volume;
            spreaddata.SellOrders[0] = nfoPacket.sell1.NoOrder;
            spreaddata.BestsellPrice[1] = nfoPacket.sell2.Price;
            spreaddata.BestsellQty[1] = nfoPacket.sell2.Volume;
            spreaddata.SellOrders[1] = nfoPacket.sell2.NoOrder;
            spreaddata.BestsellPrice[2] = nfoPacket.sell3.Price;
            spreaddata.BestsellQty[2] = nfoPacket.sell3.Volume;
            spreaddata.SellOrders[2] = nfoPacket.sell3.NoOrder;
            spreaddata.BestsellPrice[3] = nfoPacket.sell4.Price;
            spreaddata.BestsellQty[3] = nfoPacket.sell4.Volume;
            spreaddata.SellOrders[3] = nfoPacket.sell4.NoOrder;
            spreaddata.BestsellPrice[4] = nfoPacket.sell5.Price;
            spreaddata.BestsellQty[4] = nfoPacket.sell5.Volume;
            spreaddata.SellOrders[4] = nfoPacket.sell5.NoOrder;

            spreaddata.TradedVolume = nfoPacket.TradedVolume;
            spreaddata.TotalTradedValue = nfoPacket.TotalTradedValue;
            spreaddata.TotalBuyOrderVolume = nfoPacket.TotalBuyOrderVolume;
            spreaddata.TotalSellOrderVolume = nfoPacket.TotalSellOrderVolume;
            // LastActiveTime is copied as the raw packet value; it is not converted from the 1980
            // epoch as quote trade times are.
            spreaddata.LastUpdateTime = nfoPacket.LastActiveTime;
            spreaddata.OpenPriceDifference=  nfoPacket.OpenPriceDifference;
            spreaddata.DayHighPriceDifference = nfoPacket.DayHighPriceDifference;
            spreaddata.DayLowPriceDifference = nfoPacket.DayLowPriceDifference;
            spreaddata.LastTradedPriceDifference = nfoPacket.LastTradedPriceDifference;

            // The first spread for a hash gets black cells. Later ones pass the stored and the new
            // spread to the helper before replacing the stored one, and no field is carried over
            // from the stored spread.
            if (!_latestSpreadData.ContainsKey(cyfvContractHashcode))
            {
                spreaddata.BestBuyColor[0] = Color.Black;
                spreaddata.BestBuyColor[1] = Color.Black;
                spreaddata.BestBuyColor[2] = Color.Black;
                spreaddata.BestBuyColor[3] = Color.Black;
                spreaddata.BestBuyColor[4] = Color.Black;
                spreaddata.BestSellColor[0] = Color.Black;
                spreaddata.BestSellColor[1] = Color.Black;
                spreaddata.BestSellColor[2] = Color.Black;
                spreaddata.BestSellColor[3] = Color.Black;
                spreaddata.BestSellColor[4] = Color.Black;

                _latestSpreadData.Add(cyfvContractHashcode, spreaddata);
            }
            else
            {
                StBcastSpread temp = _latestSpreadData[cyfvContractHashcode];
                _cygvBroadcastUtility.cyf_set_cell_color(temp, spreaddata);
                _latestSpreadData[cyfvContractHashcode] = spreaddata;
            }

            // Every accepted spread is forwarded; unlike quotes, there is no registration check.
            _cygvParent.OnBcastSpreadupdate(spreaddata);
        }
        #endregion

    }
}
