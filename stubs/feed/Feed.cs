// Stand-in for the exchange's market feed (the NSE multicast broadcast) and for a TCP feed
// source, to drive DataReceiver's BroadcastReceiver on this machine. It reads quotes, index values
// and spreads from a text file (see quotes.txt) and
//  - multicast: sends each as one datagram of the exchange's broadcast format (net id, packet
//    count, per packet a compressed length and the LZO1Z-compressed message, big-endian) to the
//    group and port of its segment, read from a configuration.ini like the program's; it sends
//    only on the loopback interface (127.0.0.1) with a multicast TTL of 0, so nothing leaves
//    this machine;
//  - tcp-serve / tcp-connect: sends each quote as a CydsNetBroadcast frame (as TcpReceiver reads
//    it) to a program that connects to it, or to a program that listens.
// The message layouts are DataReceiver's own structs; compression goes through its Lzo class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using CortexUtility;
using DataReceiver;

namespace Feed
{
    internal static class Program
    {
        private const string Usage =
            "usage: mono feed.exe multicast CONFIGURATION.ini QUOTES.txt [ROUNDS [INTERVAL_MS]]\n" +
            "       mono feed.exe tcp-serve IP PORT QUOTES.txt     (the program connects: actAsServer false)\n" +
            "       mono feed.exe tcp-connect IP PORT QUOTES.txt   (the program listens: actAsServer true)";

        private static readonly DateTime NseBase = new DateTime(1980, 1, 1);
        private static readonly Lzo Lzo = new Lzo();

        private static int Main(string[] args)
        {
            if (args.Length >= 3 && args[0] == "multicast")
            {
                int rounds = args.Length > 3 ? int.Parse(args[3]) : 1;
                int interval = args.Length > 4 ? int.Parse(args[4]) : 1000;
                SendMulticast(ReadGroups(args[1]), ReadQuotes(args[2]), rounds, interval);
                return 0;
            }
            if (args.Length == 4 && (args[0] == "tcp-serve" || args[0] == "tcp-connect"))
            {
                var endPoint = new IPEndPoint(IPAddress.Parse(args[1]), int.Parse(args[2]));
                var frames = ReadQuotes(args[3]).Where(q => q.Segment >= 0).Select(Frame).ToList();
                if (args[0] == "tcp-serve")
                {
                    var listener = new TcpListener(endPoint);
                    listener.Start();
                    Console.WriteLine("feed: listening on " + endPoint);
                    using (var client = listener.AcceptTcpClient())
                        SendFrames(client, frames);
                    listener.Stop();
                }
                else
                    using (var client = new TcpClient())
                    {
                        client.Connect(endPoint);
                        SendFrames(client, frames);
                    }
                return 0;
            }
            Console.Error.WriteLine(Usage);
            return 2;
        }

        // ---- input ----

        private class Quote
        {
            public string Kind;        // cash, fo, cur, index or spread
            public int Segment;        // 0 cash, 1 F&O, 2 currency; -1 for index and spread lines
            public int Token, Token2;
            public string Name;
            public readonly Dictionary<string, string> Values = new Dictionary<string, string>();

            public int this[string key]
            {
                get { return Values.ContainsKey(key) ? int.Parse(Values[key]) : 0; }
            }
        }

        private static List<Quote> ReadQuotes(string file)
        {
            var quotes = new List<Quote>();
            foreach (var line in File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0 && l[0] != '#'))
            {
                var words = line.Split(new[] {' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
                var quote = new Quote {Kind = words[0], Segment = Array.IndexOf(new[] {"cash", "fo", "cur"}, words[0])};
                int next = 2;
                if (quote.Kind == "index")
                    quote.Name = words[1].Replace('_', ' ');
                else
                    quote.Token = int.Parse(words[1]);
                if (quote.Kind == "spread")
                    quote.Token2 = int.Parse(words[next++]);
                else if (quote.Kind != "index" && quote.Segment < 0)
                    throw new FormatException("unknown kind in: " + line);
                foreach (var pair in words.Skip(next).Select(w => w.Split(new[] {'='}, 2)))
                    quote.Values[pair[0]] = pair[1];
                quotes.Add(quote);
            }
            return quotes;
        }

        /// <summary>Group and port per segment from header/value line pairs, as Main reads them.</summary>
        private static IPEndPoint[] ReadGroups(string file)
        {
            var lines = File.ReadAllLines(file).Select(l => l.Trim()).ToArray();
            var groups = new IPEndPoint[3];
            var names = new[] {"NSECASH", "NSEFO", "NSECUR"};
            for (int i = 0; i < 3; i++)
            {
                var ip = IPAddress.Parse(lines[Array.IndexOf(lines, "[" + names[i] + "_MULTICAST_IP]") + 1]);
                var port = int.Parse(lines[Array.IndexOf(lines, "[" + names[i] + "_PORT]") + 1]);
                groups[i] = new IPEndPoint(ip, port);
            }
            return groups;
        }

        // ---- multicast: the exchange's broadcast ----

        private static void SendMulticast(IPEndPoint[] groups, List<Quote> quotes, int rounds, int interval)
        {
            using (var sender = new UdpClient())
            {
                sender.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, IPAddress.Loopback.GetAddressBytes());
                sender.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 0);
                for (int round = 0; round < rounds; round++)
                {
                    if (round > 0)
                        Thread.Sleep(interval);
                    foreach (var quote in quotes)
                    {
                        int segment = quote.Segment >= 0 ? quote.Segment : quote.Kind == "index" ? 0 : 1;
                        var datagram = Datagram(Message(quote));
                        sender.Send(datagram, datagram.Length, groups[segment]);
                        Console.WriteLine("feed: {0} {1} -> {2} ({3} bytes)", quote.Kind, quote.Name ?? quote.Token.ToString(), groups[segment], datagram.Length);
                    }
                }
            }
        }

        /// <summary>Net id 1, one packet: its compressed length, then the compressed message.</summary>
        private static byte[] Datagram(byte[] message)
        {
            var compressed = Lzo.Compress(message);
            int length = compressed.Length - 4; // Compress appends the raw length
            var datagram = new byte[6 + length];
            Put(datagram, 0, 1, 2);
            // Each datagram here holds one packet (the count of 1 written at offset 2) with one
            // compressed message, while the exchange's broadcast can pack several packets into one
            // datagram.
            Put(datagram, 2, 1, 2);
            Put(datagram, 4, length, 2);
            Array.Copy(compressed, 0, datagram, 6, length);
            return datagram;
        }

        private static byte[] Message(Quote q)
        {
            if (q.Kind == "index")
            {
                var type = typeof (NsecashmarketTc7207);
                var m = Header(type, 7207);
                // Only one index record is written per message, while the exchange's index
                // broadcast can carry several indices in one message.
                Set(m, type, "NoOfRecords", 1);
                int at = Offset(type, "Indices");
                var name = System.Text.Encoding.ASCII.GetBytes(q.Name);
                Array.Copy(name, 0, m, at, Math.Min(name.Length, 21));
                var fields = new[] {"IndexValue", "value", "HighIndexValue", "high", "LowIndexValue", "low", "OpeningIndex", "open", "ClosingIndex", "close"};
                for (int i = 0; i < fields.Length; i += 2)
                    Put(m, at + Offset(typeof (BcastIndices), fields[i]), q[fields[i + 1]], 4);
                int close = q["close"];
                Put(m, at + Offset(typeof (BcastIndices), "PercentChange"), close == 0 ? 0 : (q["value"] - close) * 10000L / close, 4);
                m[at + Offset(typeof (BcastIndices), "NetChangeIndicator")] = (byte) (q["value"] >= close ? '+' : '-');
                return m;
            }
            if (q.Kind == "spread")
            {
                var type = typeof (NsefomarketTc7211);
                var m = Header(type, 7211);
                Set(m, type, "Token1", q.Token);
                Set(m, type, "Token2", q.Token2);
                Set(m, type, "MbpBuy", 1);
                Set(m, type, "MbpSell", 1);
                Set(m, type, "buy1.Price", q["bid"]);
                Set(m, type, "buy1.Volume", q["bidqty"]);
                Set(m, type, "buy1.NoOrder", 1);
                Set(m, type, "sell1.Price", q["ask"]);
                Set(m, type, "sell1.Volume", q["askqty"]);
                Set(m, type, "sell1.NoOrder", 1);
                Set(m, type, "TradedVolume", q["volume"]);
                Set(m, type, "LastTradedPriceDifference", q["ltp"]);
                Set(m, type, "LastActiveTime", Now());
                return m;
            }
            var types = new[] {typeof (NsecashmarketTc7208), typeof (NsefomarketTc7208), typeof (NsecumarketTc7208)};
            var mbp = types[q.Segment];
            var message = Header(mbp, 7208);
            Set(message, mbp, q.Segment == 0 ? "No_Of_Records" : "NoOfRecords", 1);
            string r = q.Segment == 0 ? "DATACM1." : "DATA1.";
            Set(message, mbp, r + "Token", q.Token);
            Set(message, mbp, r + "LastTradedPrice", q["ltp"]);
            Set(message, mbp, r + "LastTradeQuantity", q["ltq"]);
            Set(message, mbp, r + "LastTradeTime", Now());
            Set(message, mbp, r + "VolumeTradedToday", q["volume"]);
            // Only the first buy and sell level is filled, and the other depth levels stay zero,
            // whereas the exchange's market-by-price message carries five levels per side. The
            // order counts are also fixed at 1 or 0 here instead of giving real order numbers.
            Set(message, mbp, r + "buy1.Price", q["bid"]);
            Set(message, mbp, r + "buy1.Quantity", q["bidqty"]);
            Set(message, mbp, r + "buy1.NumberOfOrders", q["bidqty"] > 0 ? 1 : 0);
            Set(message, mbp, r + "sell1.Price", q["ask"]);
            Set(message, mbp, r + "sell1.Quantity", q["askqty"]);
            Set(message, mbp, r + "sell1.NumberOfOrders", q["askqty"] > 0 ? 1 : 0);
            Set(message, mbp, r + "TotalBuyQuantity", BitConverter.DoubleToInt64Bits(q["bidqty"]));
            Set(message, mbp, r + "TotalSellQuantity", BitConverter.DoubleToInt64Bits(q["askqty"]));
            Set(message, mbp, r + "OpenPrice", q["open"]);
            Set(message, mbp, r + "HighPrice", q["high"]);
            Set(message, mbp, r + "LowPrice", q["low"]);
            Set(message, mbp, r + "ClosingPrice", q["close"]);
            return message;
        }

        /// <summary>A zeroed message with the log time, transaction code and message length set.</summary>
        private static byte[] Header(Type type, short code)
        {
            var message = new byte[Marshal.SizeOf(type)];
            Put(message, 12, Now(), 4);
            Put(message, 18, code, 2);
            Put(message, 46, message.Length - 8, 2);
            return message;
        }

        private static int Now()
        {
            return (int) DateTime.Now.Subtract(NseBase).TotalSeconds;
        }

        private static int Offset(Type type, string field)
        {
            return (int) Marshal.OffsetOf(type, field);
        }

        /// <summary>Writes a field named by a dotted path through nested structs, big-endian.</summary>
        private static void Set(byte[] message, Type type, string path, long value)
        {
            int offset = 0;
            foreach (var name in path.Split('.'))
            {
                offset += Offset(type, name);
                type = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FieldType;
            }
            Put(message, offset, value, Marshal.SizeOf(type));
        }

        private static void Put(byte[] data, int offset, long value, int size)
        {
            for (int i = 0; i < size; i++)
                data[offset + i] = (byte) (value >> (8 * (size - 1 - i)));
        }

        // ---- TCP: CydsNetBroadcast frames ----

        private static void SendFrames(TcpClient client, List<byte[]> frames)
        {
            var stream = client.GetStream();
            foreach (var frame in frames)
            {
                stream.Write(frame, 0, frame.Length);
                Console.WriteLine("feed: frame of {0} bytes sent", frame.Length);
                Thread.Sleep(100);
            }
            Console.WriteLine("feed: all sent; waiting for the other side to close (Ctrl+C ends)");
            while (stream.Read(new byte[256], 0, 256) > 0)
            {
            }
        }

        /// <summary>FF 00, a 16-bit length of the rest, 6 unused bytes, then CydsNetBroadcast, little-endian.</summary>
        private static byte[] Frame(Quote q)
        {
            var exchange = new[] {EXCHANGE.NSECASH, EXCHANGE.NSEFO, EXCHANGE.NSECUR}[q.Segment];
            string value;
            var bcast = new CydsNetBroadcast
            {
                Exchange = exchange, Token = q.Token, PakcetTime = (int) DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds,
                BestbuyPrice = new[] {q["bid"], 0, 0, 0, 0}, BestbuyQty = new[] {q["bidqty"], 0, 0, 0, 0},
                BestsellPrice = new[] {q["ask"], 0, 0, 0, 0}, BestsellQty = new[] {q["askqty"], 0, 0, 0, 0},
                BuyOrders = new int[5], SellOrders = new int[5],
                LastTradePrice = q["ltp"], LastTradeQty = q["ltq"], VolumeTradedToday = q["volume"],
                OpenPrice = q["open"], HighPrice = q["high"], LowPrice = q["low"], ClosePrice = q["close"],
                TotalBuyQty = q["bidqty"], TotalSellQty = q["askqty"],
                ContractDetails = new CydsNetContract
                {
                    Exchange = exchange, ExchangeString = exchange.ToString(), Token = q.Token, Divisor = exchange == EXCHANGE.NSECUR ? 10000000 : 100,
                    Symbol = q.Values.TryGetValue("symbol", out value) ? value : "TOKEN" + q.Token,
                    Series = q.Values.TryGetValue("series", out value) ? value : "EQ",
                    ExpiryDt = q.Values.TryGetValue("expiry", out value) ? value : DateTime.Now.ToString("ddMMMyyyy").ToUpper()
                }
            };
            int size = Marshal.SizeOf(typeof (CydsNetBroadcast));
            var frame = new byte[10 + size];
            frame[0] = 0xFF;
            BitConverter.GetBytes((short) (6 + size)).CopyTo(frame, 2);
            IntPtr ptr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(bcast, ptr, false);
            Marshal.Copy(ptr, frame, 10, size);
            Marshal.FreeHGlobal(ptr);
            return frame;
        }
    }
}
