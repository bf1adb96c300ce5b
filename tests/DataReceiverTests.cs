/*
 * Builds exchange messages byte by byte from the marshalled layouts of the parser's structs and
 * wraps them in datagrams, compressed with Lzo or not. It sends them over multicast or TCP to a
 * BroadcastReceiver set up the way Main sets it up. A Feed owns the contract tables, the receiver,
 * its log and a UDP sender, and pours each receiver event into a BlockingCollection. Tests then
 * take events with Next, which fails after five seconds. The TCP tests build little-endian frames
 * from CydsNetBroadcast and let the receiver connect out or listen. The last tests call NseParser
 * and Lzo directly, with no network.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using CortexUtility;
using DataReceiver;
using Xunit;

namespace Tests
{
    /// <summary>
    /// DataReceiver as Main joins it: BroadcastReceiver over multicast (groups on the loopback
    /// interface, which .ci/run routes there) and over TCP, with datagrams built here in the
    /// exchange's format, and NseParser's own rules.
    /// </summary>
    [Collection("log file")]
    public class DataReceiverTests
    {
        /// <summary>
        /// Each Feed adds 3 to this atomically and takes the result, so the first Feed uses ports
        /// 34103 to 34105, one per segment, and no two Feeds share a port.
        /// </summary>
        static int _nextPort = 34100;
        /// <summary>
        /// Expiries in the contract table are counted in seconds from this date.
        /// </summary>
        static readonly DateTime NseBase = new DateTime(1980, 1, 1);

        // ---- the exchange's format, built independently of NseParser ----

        static void Set(byte[] message, Type type, string path, long value)
        {
            // Walks a dotted path, adding each field's offset within its own struct and moving on
            // to that field's type; the last field's size gives the byte count. For "DATA1.Token":
            // the offset of DATA1 in the message, plus the offset of Token in DATA1's type.
            int offset = 0, size = 0;
            foreach (var name in path.Split('.'))
            {
                offset += (int) Marshal.OffsetOf(type, name);
                type = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FieldType;
                // Enum fields are treated as 4 bytes rather than sized by Marshal.SizeOf.
                size = type.IsEnum ? 4 : Marshal.SizeOf(type);
            }
            Put(message, offset, value, size);
        }

        static void Put(byte[] message, int offset, long value, int size)
        {
            // Writes the most significant byte first. The code 7208 in 2 bytes gives 0x1C, then
            // 0x28. A value wider than the size keeps only its low bytes, and a negative value
            // keeps its two's-complement bytes.
            for (int i = 0; i < size; i++) message[offset + i] = (byte) (value >> (8 * (size - 1 - i)));
        }

        static byte[] Message(Type type, short code)
        {
            // A zeroed buffer the size of the struct; only the code and the length are set here.
            var message = new byte[Marshal.SizeOf(type)];
            // The message code goes into bytes 18 and 19, most significant byte first.
            message[18] = (byte) (code >> 8); message[19] = (byte) code;
            int length = message.Length - 8;
            // The length written is the message size minus 8, in bytes 46 and 47.
            message[46] = (byte) (length >> 8); message[47] = (byte) length;
            return message;
        }

        static byte[] Quote(Type type, string record, int token, int ltp, int bid, int ask)
        {
            // One record, with a best-buy quantity of 50 and a close 100 below the last price: a
            // last price of 250000 gives a close of 249900.
            var message = Message(type, 7208);
            // The cash struct spells the record count field differently from the others.
            Set(message, type, type == typeof (NsecashmarketTc7208) ? "No_Of_Records" : "NoOfRecords", 1);
            Set(message, type, record + ".Token", token);
            Set(message, type, record + ".LastTradedPrice", ltp);
            Set(message, type, record + ".buy1.Price", bid);
            Set(message, type, record + ".buy1.Quantity", 50);
            Set(message, type, record + ".sell1.Price", ask);
            Set(message, type, record + ".ClosingPrice", ltp - 100);
            return message;
        }

        /// <summary>
        /// Bid 5 below and ask 5 above the last price: 1812345 gives 1812340 and 1812350.
        /// </summary>
        static byte[] FoQuote(int token, int ltp) { return Quote(typeof (NsefomarketTc7208), "DATA1", token, ltp, ltp - 5, ltp + 5); }

        /// <summary>Net id, packet count, then per packet its length and the message (0: plain).</summary>
        static byte[] Datagram(bool compress, params byte[][] messages)
        {
            var lzo = new Lzo();
            // The packet count takes one byte, so at most 255 messages fit in a datagram.
            var data = new List<byte> {0, 1, 0, (byte) messages.Length};
            foreach (var message in messages)
            {
                var body = compress ? lzo.Compress(message) : message;
                if (compress) Array.Resize(ref body, body.Length - 4); // Compress appends the raw length
                // A plain message gets length 0, the mark for an uncompressed message.
                int length = compress ? body.Length : 0;
                data.Add((byte) (length >> 8)); data.Add((byte) length);
                data.AddRange(body);
            }
            return data.ToArray();
        }

        // ---- BroadcastReceiver as Main creates it ----

        class Feed : IDisposable
        {
            /// <summary>
            /// One token table for each of the three exchanges; contracts must be added before the
            /// receiver starts.
            /// </summary>
            public readonly Dictionary<EXCHANGE, Dictionary<int, StContract>> Contracts = new[] {EXCHANGE.NSECASH, EXCHANGE.NSEFO, EXCHANGE.NSECUR}.ToDictionary(e => e, e => new Dictionary<int, StContract>());
            /// <summary>
            /// Spread contracts keyed by the code from ReturnSpreadHashCode, for F&amp;O only.
            /// </summary>
            public readonly Dictionary<EXCHANGE, Dictionary<long, StContract>> Spreads = new Dictionary<EXCHANGE, Dictionary<long, StContract>> {{EXCHANGE.NSEFO, new Dictionary<long, StContract>()}};
            public readonly Dictionary<int, StOhlc> Ohlc = new Dictionary<int, StOhlc>();
            /// <summary>
            /// Filled by the receiver for every token it has quoted; the load test counts its
            /// entries.
            /// </summary>
            public readonly Dictionary<int, StBcastData> Latest = new Dictionary<int, StBcastData>();
            /// <summary>
            /// Events land in BlockingCollections so the test thread can wait for them with a
            /// timeout.
            /// </summary>
            public readonly BlockingCollection<StBcastData> Quotes = new BlockingCollection<StBcastData>();
            public readonly BlockingCollection<StBcastIndex> Indices = new BlockingCollection<StBcastIndex>();
            public readonly BlockingCollection<StBcastSpread> SpreadQuotes = new BlockingCollection<StBcastSpread>();
            public readonly BlockingCollection<StOhlc> Bars = new BlockingCollection<StOhlc>();
            public BroadcastReceiver Receiver;
            public readonly Logger Log = new Logger();
            readonly int _port = Interlocked.Add(ref _nextPort, 3);
            readonly UdpClient _sender = new UdpClient();

            public StContract Add(EXCHANGE exchange, int token, string series = "FUTSTK")
            {
                var contract = new StContract {Exchange = exchange, ExchangeString = exchange.ToString(), Token = token, Series = series, Symbol = "SYM" + token, OptionTp = "XX", Divisor = 100, ExpiryDt = ""};
                Contracts[exchange][token] = contract;
                return contract;
            }

            public void StartMulticast(params StContract[] registered)
            {
                // Segment i uses group 239.7.7.(i + 1) on port _port + i, the same mapping Send
                // uses; 0 is cash, 1 F&O and 2 currency.
                var rtvars = new RuntimeVariables[3];
                for (int i = 0; i < 3; i++)
                    rtvars[i] = new RuntimeVariables {MulticastIp = "239.7.7." + (i + 1), MulticastLocalIp = "0.0.0.0", MulticastPort = _port + i};
                Receiver = new BroadcastReceiver(Contracts, Spreads, Latest, new Dictionary<long, StBcastSpread>(), Ohlc, 3, rtvars, Log, false);
                // The handlers are attached before the receiver starts, so no early event is
                // missed.
                Hook();
                // Only registered contracts raise quote events; UnregisteredTokenRaisesNoEvent
                // relies on this.
                Receiver.RegisterSymbol(registered);
                Receiver.StartBroadcastReceiver();
                Thread.Sleep(500); // the receiver's threads bind and join the groups
                // Multicast goes out on the loopback interface, where the receiver joined its
                // groups.
                _sender.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, IPAddress.Loopback.GetAddressBytes());
            }

            public void Hook()
            {
                // Each handler just adds the event's value to its collection.
                Receiver.BcastDataUpdate += Quotes.Add;
                Receiver.IndexUpdate += Indices.Add;
                Receiver.BcastSpreadupdate += SpreadQuotes.Add;
                Receiver.OhlcUpdate += Bars.Add;
            }

            /// <summary>Sends to segment 0 cash, 1 F&O or 2 currency.</summary>
            public void Send(int segment, byte[] datagram)
            {
                _sender.Send(datagram, datagram.Length, new IPEndPoint(IPAddress.Parse("239.7.7." + (segment + 1)), _port + segment));
            }

            // The log is closed first: a receiver thread aborted while it writes a line would
            // leave the log's buffer locked for good.
            public void Dispose()
            {
                Log.Close();
                Receiver.Dispose();
                _sender.Close();
            }
        }

        static T Next<T>(BlockingCollection<T> events)
        {
            T item;
            // The failure message names the event type that never came.
            Assert.True(events.TryTake(out item, 5000), "no " + typeof (T).Name + " event");
            return item;
        }

        // ---- multicast ----

        [Fact]
        public void RegisteredQuoteOfEachSegmentReachesBcastDataUpdate()
        {
            using (var feed = new Feed())
            {
                feed.StartMulticast(feed.Add(EXCHANGE.NSECASH, 22), feed.Add(EXCHANGE.NSEFO, 35001), feed.Add(EXCHANGE.NSECUR, 1234));
                feed.Send(0, Datagram(true, Quote(typeof (NsecashmarketTc7208), "DATACM1", 22, 250000, 249995, 250010)));
                feed.Send(1, Datagram(true, FoQuote(35001, 1812345)));
                feed.Send(2, Datagram(true, Quote(typeof (NsecumarketTc7208), "DATA1", 1234, 8312500, 8312000, 8313000)));

                // Keyed by exchange, since the three groups' quotes can arrive in any order.
                var quotes = new[] {Next(feed.Quotes), Next(feed.Quotes), Next(feed.Quotes)}.ToDictionary(q => q.Exchange);
                // Token, last price, best bid, best ask, bid quantity 50, and the close 100 below
                // the last price.
                Assert.Equal(new[] {22, 250000, 249995, 250010, 50, 249900}, Fields(quotes[EXCHANGE.NSECASH]));
                Assert.Equal(new[] {35001, 1812345, 1812340, 1812350, 50, 1812245}, Fields(quotes[EXCHANGE.NSEFO]));
                Assert.Equal(new[] {1234, 8312500, 8312000, 8313000, 50, 8312400}, Fields(quotes[EXCHANGE.NSECUR]));
            }
        }

        static int[] Fields(StBcastData q)
        {
            return new[] {q.Token, q.LastTradePrice, q.BestbuyPrice[0], q.BestsellPrice[0], q.BestbuyQty[0], q.ClosePrice};
        }

        [Fact]
        public void UnregisteredTokenRaisesNoEvent()
        {
            using (var feed = new Feed())
            {
                // In the contract table but not registered.
                feed.Add(EXCHANGE.NSEFO, 41000);
                feed.StartMulticast(feed.Add(EXCHANGE.NSEFO, 42000));
                feed.Send(1, Datagram(true, FoQuote(41000, 1000)));
                feed.Send(1, Datagram(true, FoQuote(42000, 2000)));

                // The quote for 41000 was sent first, yet the first event is for 42000, so the
                // unregistered quote was dropped.
                Assert.Equal(42000, Next(feed.Quotes).Token);
                Assert.Empty(feed.Quotes);
            }
        }

        [Fact]
        public void IndexValuesReachIndexUpdate()
        {
            using (var feed = new Feed())
            {
                // No contracts are registered: index values reach IndexUpdate without
                // registration.
                feed.StartMulticast();
                var type = typeof (NsecashmarketTc7207);
                var message = Message(type, 7207);
                Set(message, type, "NoOfRecords", 2);
                int first = (int) Marshal.OffsetOf(type, "Indices");
                int value = (int) Marshal.OffsetOf(typeof (BcastIndices), "IndexValue");
                // Only the first record gets a name; the second is checked by its value alone.
                System.Text.Encoding.ASCII.GetBytes("Nifty 50").CopyTo(message, first);
                // The second record's value sits 72 bytes after the first one's.
                Put(message, first + value, 2250000, 4);
                Put(message, first + 72 + value, 2250001, 4);
                feed.Send(0, Datagram(true, message));

                var nifty = Next(feed.Indices);
                Assert.Equal("Nifty 50", nifty.CyIndexName);
                Assert.Equal(2250000, nifty.CyIndexValue);
                Assert.Equal(2250001, Next(feed.Indices).CyIndexValue);
            }
        }

        [Fact]
        public void SpreadQuoteReachesBcastSpreadupdate()
        {
            using (var feed = new Feed())
            {
                // The key is built from the pair of tokens, and the pair must be in the table
                // before the receiver starts.
                feed.Spreads[EXCHANGE.NSEFO][UtilityMain.ReturnSpreadHashCode(51, 52)] = new StContract {Exchange = EXCHANGE.NSEFO};
                feed.StartMulticast();
                var type = typeof (NsefomarketTc7211);
                var message = Message(type, 7211);
                Set(message, type, "Token1", 51);
                Set(message, type, "Token2", 52);
                // A negative price, which Put stores as two's complement.
                Set(message, type, "buy1.Price", -1500);
                Set(message, type, "sell1.Price", 2500);
                Set(message, type, "TradedVolume", 900);
                feed.Send(1, Datagram(true, message));

                var spread = Next(feed.SpreadQuotes);
                Assert.Equal(new[] {51, 52, -1500, 2500, 900}, new[] {spread.Token1, spread.Token2, spread.BestbuyPrice[0], spread.BestsellPrice[0], spread.TradedVolume});
            }
        }

        [Fact]
        public void OptionQuoteComesWithItsImpliedVolatility()
        {
            using (var feed = new Feed())
            {
                // The call's underlying is this future; the future is quoted first, so its price
                // is known when the option quote arrives.
                var future = feed.Add(EXCHANGE.NSEFO, 61000);
                var call = feed.Add(EXCHANGE.NSEFO, 61001, "OPTIDX");
                call.UlToken = 61000; call.Strike = 1500000; call.OptionTp = "CE";
                // Thirty days from now, in seconds from NseBase.
                call.Expiry = (int) DateTime.Now.AddDays(30).Subtract(NseBase).TotalSeconds;
                feed.Contracts[EXCHANGE.NSEFO][61001] = call;
                feed.StartMulticast(future, call);
                feed.Send(1, Datagram(true, FoQuote(61000, 1500000)));
                Next(feed.Quotes);

                // At the money with no interest, a call is worth S * erf(sigma * sqrt(T) / (2 * sqrt 2)).
                double x = 0.2 * Math.Sqrt(30 / 365.0) / (2 * Math.Sqrt(2));
                // Four terms of erf's series, enough when x is this small. With sigma 0.2 and 30
                // days, x is about 0.02027 and erf about 0.02287, so the call's price is about
                // 34307, which should give back 0.2.
                double erf = 2 / Math.Sqrt(Math.PI) * (x - Math.Pow(x, 3) / 3 + Math.Pow(x, 5) / 10 - Math.Pow(x, 7) / 42);
                feed.Send(1, Datagram(true, FoQuote(61001, (int) Math.Round(1500000 * erf))));

                var option = Next(feed.Quotes);
                Assert.Equal(61001, option.Token);
                // Compared to three decimal places.
                Assert.Equal(0.2, option.ImpliedVol, 3);
            }
        }

        [Fact]
        public void QuoteOfAContractNotTradedTodayReachesBcastDataUpdateOnEachSegment()
        {
            using (var feed = new Feed())
            {
                feed.StartMulticast(feed.Add(EXCHANGE.NSECASH, 23), feed.Add(EXCHANGE.NSEFO, 35003), feed.Add(EXCHANGE.NSECUR, 1235));
                // A last price of 0 on each segment; the close is then -100, and the change must
                // still be 0.
                feed.Send(0, Datagram(true, Quote(typeof (NsecashmarketTc7208), "DATACM1", 23, 0, 249995, 250010)));
                feed.Send(1, Datagram(true, FoQuote(35003, 0)));
                feed.Send(2, Datagram(true, Quote(typeof (NsecumarketTc7208), "DATA1", 1235, 0, 8312000, 8313000)));

                var quotes = new[] {Next(feed.Quotes), Next(feed.Quotes), Next(feed.Quotes)};
                Assert.Equal(new[] {0.0, 0.0, 0.0}, quotes.Select(q => q.PercentageChange));
            }
        }

        [Fact]
        public void OpenInterestStaysWithTheNextQuote()
        {
            using (var feed = new Feed())
            {
                feed.StartMulticast(feed.Add(EXCHANGE.NSEFO, 36001));
                var type = typeof (NsefomarketTc7130);
                var openInterest = Message(type, 7130);
                Set(openInterest, type, "NoOfRecords", 1);
                // The open interest record: the token first, then the open interest 4 bytes later.
                Put(openInterest, (int) Marshal.OffsetOf(type, "Oi"), 36001, 4);
                Put(openInterest, (int) Marshal.OffsetOf(type, "Oi") + 4, 125000, 4);
                // Three messages in one datagram: a quote, the open interest, then a second quote.
                feed.Send(1, Datagram(true, FoQuote(36001, 1000), openInterest, FoQuote(36001, 1005)));

                Next(feed.Quotes);
                // The second quote of the token carries the open interest sent before it.
                Assert.Equal(125000, Next(feed.Quotes).OpenInterest);
            }
        }

        [Fact]
        public void QuotesOfTheThreeSegmentsArrivingTogetherAreAllKept()
        {
            using (var feed = new Feed())
            {
                var types = new[] {typeof (NsecashmarketTc7208), typeof (NsefomarketTc7208), typeof (NsecumarketTc7208)};
                var exchanges = new[] {EXCHANGE.NSECASH, EXCHANGE.NSEFO, EXCHANGE.NSECUR};
                // Token t goes to exchange t % 3 as contract 10000 + t; none is registered, so the
                // test counts Latest rather than events.
                for (int token = 0; token < 6000; token++) feed.Add(exchanges[token % 3], 10000 + token);
                feed.StartMulticast();
                // Forty batches of 150 tokens, each split into three datagrams of 50 quotes, one
                // per segment: 120 datagrams, partly arriving at the same time.
                for (int first = 0; first < 6000; first += 150)
                    for (int segment = 0; segment < 3; segment++)
                        feed.Send(segment, Datagram(true, Enumerable.Range(first, 150).Where(token => token % 3 == segment)
                            .Select(token => Quote(types[segment], segment == 0 ? "DATACM1" : "DATA1", 10000 + token, 1000, 995, 1005)).ToArray()));

                // Waits up to ten seconds for all 6000 tokens to show up.
                for (int i = 0; i < 100 && feed.Latest.Count < 6000; i++) Thread.Sleep(100);
                Assert.Equal(6000, feed.Latest.Count);
            }
        }

        // ---- TCP ----

        /// <summary>
        /// One start of the TCP receiver as its caller makes it, with the market info table, on a
        /// feed that the session writes frames to, whole or in pieces.
        /// </summary>
        static void OverTcp(Action<Feed, Func<byte[], StBcastData>> session, bool inPieces = false)
        {
            // Port 0 lets the system pick a free port; the receiver connects to it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            using (var feed = new Feed())
            {
                // With these two flags the receiver connects out to the listener; the server test
                // below passes them the other way round.
                feed.Receiver = new BroadcastReceiver(feed.Contracts, feed.Spreads, new Dictionary<int, StBcastData>(), new Dictionary<long, StBcastSpread>(), feed.Ohlc, feed.Log, true, false);
                feed.Hook();
                feed.Receiver.StartBroadcastReceiver("127.0.0.1", ((IPEndPoint) listener.LocalEndpoint).Port);
                // Blocks until the receiver has connected.
                using (var client = listener.AcceptTcpClient())
                    session(feed, frame =>
                    {
                        // Each call writes one frame and returns the next quote event.
                        if (inPieces) return InPieces(feed, client, frame);
                        client.GetStream().Write(frame, 0, frame.Length);
                        return Next(feed.Quotes);
                    });
            }
            listener.Stop();
        }

        /// <summary>Writes the frame in three pieces, cut in the header and in the body.</summary>
        static StBcastData InPieces(Feed feed, TcpClient client, byte[] frame)
        {
            // Pieces of 2, 38 and the rest: the first cut splits the 10-byte header, the second
            // falls inside the body. Each write is followed by a 50 ms pause.
            foreach (var cut in new[] {new[] {0, 2}, new[] {2, 40}, new[] {40, frame.Length}})
            {
                client.GetStream().Write(frame, cut[0], cut[1] - cut[0]);
                Thread.Sleep(50);
            }
            return Next(feed.Quotes);
        }

        // A minute passes: the next quote closes the token's one-minute bar.
        static void MinutePasses(Feed feed, int token)
        {
            // The bar is read, changed and stored back in the dictionary, so the change holds even
            // when the bar is a value type.
            var bar = feed.Ohlc[token];
            // With the last update a minute back, the receiver treats the next quote as starting a
            // new minute.
            bar.LastUpdateTime = DateTime.Now.AddMinutes(-1);
            feed.Ohlc[token] = bar;
        }

        static long MarketInfo(string symbol, string column)
        {
            using (var db = new SQLiteConnection("data source=cortexplus.dbf;Password=DB_PASSWORD_PLACEHOLDER"))
            {
                db.Open();
                var cmd = db.CreateCommand();
                // The column is pasted into the SQL, and callers pass either a column name or
                // count(*); the symbol goes in as a parameter.
                cmd.CommandText = "SELECT " + column + " FROM marketWiseInfo WHERE InstrumentName = @symbol AND Series = 'FUTSTK'";
                cmd.Parameters.Add(new SQLiteParameter("@symbol", symbol));
                return Convert.ToInt64(cmd.ExecuteScalar());
            }
        }

        [Fact]
        public void TcpFramesGiveQuotesBarsAndTheIndicesOfThisMonthsIndexFutures()
        {
            // A symbol unique to this run, so rows left by earlier runs don't count.
            var symbol = "T" + DateTime.Now.Ticks % 1000000000;
            OverTcp((feed, send) =>
            {
                Assert.Equal(12345, send(Frame(71000, symbol, 12345)).LastTradePrice);
                MinutePasses(feed, 71000);
                Assert.Equal(12400, send(Frame(71000, symbol, 12400)).LastTradePrice);
                var bar = Next(feed.Bars);
                Assert.Equal(new[] {1, 71000}, new[] {bar.CyIndex, bar.CyKey});
                // The bar closed by the second quote opens at 12345 and closes at 12400, divided
                // by the divisor of 100.
                Assert.Equal(new[] {123.45, 124.00}, new[] {bar.CyOpen[0], bar.CyClose[0]});

                // The change against the close is in hundredths of a percent: up 0.28%, down 0.5%.
                var month = DateTime.Now.ToString("ddMMMyyyy").ToUpper();
                send(Frame(71001, "NIFTY", 2612345, series: "FUTIDX", expiry: month, close: 2605000));
                var index = Next(feed.Indices);
                Assert.Equal("NIFTY", index.CyIndexName);
                // (2612345 - 2605000) / 2605000 is about 0.00282, which gives 28 hundredths of a
                // percent.
                Assert.Equal(28, index.CyPercentageChange);
                send(Frame(71002, "BANKNIFTY", 5970000, series: "FUTIDX", expiry: month, close: 6000000));
                // (5970000 - 6000000) / 6000000 is -0.005, which gives -50.
                Assert.Equal(-50, Next(feed.Indices).CyPercentageChange);
            });
            // The session left exactly one market info row for the symbol.
            Assert.Equal(1L, MarketInfo(symbol, "count(*)"));
        }

        [Fact]
        public void ASecondStartOnTheSameDayKeepsOneMarketInfoRowThatGoesOnUpdating()
        {
            var symbol = "T" + DateTime.Now.Ticks % 1000000000;
            OverTcp((feed, send) => send(Frame(71000, symbol, 12345)));
            // The update reads the two bars closed last, with volume traded in the later one.
            OverTcp((feed, send) =>
            {
                // Volumes of 10, 20 and 35 over three minutes, so two bars close.
                send(Frame(71000, symbol, 12345, volume: 10));
                MinutePasses(feed, 71000);
                send(Frame(71000, symbol, 12400, volume: 20));
                MinutePasses(feed, 71000);
                send(Frame(71000, symbol, 12500, volume: 35));
            });
            Assert.Equal(1L, MarketInfo(symbol, "count(*)"));
            // The last bar's close of 12500, at a divisor of 100, is stored as 125.
            Assert.Equal(125L, MarketInfo(symbol, "LastClosePrice"));
        }

        [Fact]
        public void FramesArrivingInPiecesGiveWholeQuotes()
        {
            OverTcp((feed, send) =>
            {
                // The symbol comes from the contract details carried inside the frame.
                Assert.Equal("INPIECES", send(Frame(73000, "INPIECES", 12345)).ContractDetails.Symbol);
                Assert.Equal(12400, send(Frame(73000, "INPIECES", 12400)).LastTradePrice);
            }, inPieces: true);
        }

        [Fact]
        public void AsServerItReadsFramesInPiecesAndFreesItsPortWhenStopped()
        {
            int port = TestHost.FreePort();
            using (var feed = new Feed())
            {
                // The flags are swapped from OverTcp: here the receiver listens on the port.
                feed.Receiver = new BroadcastReceiver(feed.Contracts, feed.Spreads, new Dictionary<int, StBcastData>(), new Dictionary<long, StBcastSpread>(), feed.Ohlc, feed.Log, false, true);
                feed.Hook();
                feed.Receiver.StartBroadcastReceiver("127.0.0.1", port);
                Thread.Sleep(500); // the receiver's thread starts listening
                using (var client = new TcpClient("127.0.0.1", port))
                    Assert.Equal("INPIECES", InPieces(feed, client, Frame(74000, "INPIECES", 12345)).ContractDetails.Symbol);
                Thread.Sleep(200); // the receiver sees the client go
            }
            // Start throws if the port is still held, so binding it again shows the receiver let
            // it go.
            var again = new TcpListener(IPAddress.Loopback, port);
            again.Start();
            again.Stop();
        }

        /// <summary>FF 00, Int16 length, 6 ignored bytes, then CydsNetBroadcast, little-endian.</summary>
        static byte[] Frame(int token, string symbol, int ltp, int volume = 10, string series = "FUTSTK", string expiry = "", int close = 0)
        {
            // Each depth array has five entries.
            var bcast = new CydsNetBroadcast
            {
                Exchange = EXCHANGE.NSEFO, Token = token, LastTradePrice = ltp, VolumeTradedToday = volume, ClosePrice = close,
                BestbuyPrice = new int[5], BestsellPrice = new int[5], BestbuyQty = new int[5], BestsellQty = new int[5], BuyOrders = new int[5], SellOrders = new int[5],
                ContractDetails = new CydsNetContract {Exchange = EXCHANGE.NSEFO, ExchangeString = "NSEFO", Token = token, Series = series, Symbol = symbol, Divisor = 100, ExpiryDt = expiry}
            };
            int size = Marshal.SizeOf(typeof (CydsNetBroadcast));
            // A 10-byte header, then the struct. The Int16 length counts the struct plus 6: a
            // 500-byte struct gives a 510-byte frame with a length of 506. BitConverter uses the
            // machine's byte order.
            var frame = new byte[10 + size];
            frame[0] = 0xFF;
            BitConverter.GetBytes((short) (6 + size)).CopyTo(frame, 2);
            IntPtr ptr = Marshal.AllocHGlobal(size);
            // The struct is marshalled into unmanaged memory, copied into the frame after the
            // header, and the memory is freed.
            Marshal.StructureToPtr(bcast, ptr, false);
            Marshal.Copy(ptr, frame, 10, size);
            Marshal.FreeHGlobal(ptr);
            return frame;
        }

        // ---- NseParser's rules ----

        [Fact]
        public void ParserReadsCompressedAndPlainMessagesAndSeveralPackets()
        {
            var parser = new NseParser();
            foreach (var compress in new[] {true, false})
            {
                // The same two quotes, first compressed and then plain; both must give tokens 1
                // and 2 with prices 100 and 200.
                var packets = (object[]) parser.DecryptAndReturnPacketArray(Datagram(compress, FoQuote(1, 100), FoQuote(2, 200)), NseParser.Submarket.Nsefo);
                Assert.Equal(new[] {1, 2}, packets.Cast<NsefomarketTc7208>().Select(p => p.DATA1.Token));
                Assert.Equal(new[] {100, 200}, packets.Cast<NsefomarketTc7208>().Select(p => p.DATA1.LastTradedPrice));
            }
        }

        [Fact]
        public void LzoGivesBackLongDataAndRefusesCutData()
        {
            var lzo = new Lzo();
            // 40000 bytes repeating 0 to 250.
            var data = Enumerable.Range(0, 40000).Select(i => (byte) (i % 251)).ToArray();
            var compressed = lzo.Compress(data);
            Assert.Equal(data, lzo.Decompress(compressed));

            // Keeps the first half and the last 4 bytes, so the trailing raw length still claims
            // 40000 bytes while the data is cut.
            var cut = compressed.Take(compressed.Length / 2).Concat(compressed.Skip(compressed.Length - 4)).ToArray();
            Assert.ThrowsAny<Exception>(() => lzo.Decompress(cut));
        }

        [Fact]
        public void ParserSkipsUnknownCodes()
        {
            var parser = new NseParser();
            var unknown = Message(typeof (NsefomarketTc7208), 7777);
            var cashOnly = Message(typeof (NsecashmarketTc7207), 7207);
            // Code 7777 is unknown, and a cash index message is not read on the F&O submarket;
            // only the F&O quote comes out.
            var packets = (object[]) parser.DecryptAndReturnPacketArray(Datagram(true, unknown, cashOnly, FoQuote(3, 300)), NseParser.Submarket.Nsefo);
            Assert.Equal(3, ((NsefomarketTc7208) packets.Single()).DATA1.Token);
        }
    }
}
