/*
 * Declares byte-packed structures whose field order matches the broadcast packets and contract
 * records this receiver handles, plus the callback types used to pass decoded data on. Each packet
 * structure named with a transaction code begins with an eight-byte prefix and then 40 bytes of
 * message header, followed by a body specific to that transaction. Depth levels, per-token market
 * records and index entries are embedded by value. With Pack = 1 and no padding, each outer
 * structure's size is exactly the sum of its parts. Marshal reads the multi-byte fields in the
 * host's native byte order, and no byte swapping is declared here.
 */
using System;
using System.Runtime.InteropServices;
using CortexUtility;

namespace DataReceiver
{

    #region Delegates

    public delegate void BcastDataEvent(StBcastData cyfvBcast);
    /// <summary>
    /// NsecashmarketTc6501 is a struct, so each handler gets its own copy of the news record,
    /// though its char and byte arrays are still shared references.
    /// </summary>
    public delegate void BcastNewsEvent(NsecashmarketTc6501 cyfvNews);
    public delegate void BcastSpreadEvent(StBcastSpread fvBcastSpread);
    public delegate void IndexBroadcast(StBcastIndex cyfvIndex);

    #endregion

    #region Structures

 
    /// <summary>
    /// A contract reference record laid out byte for byte. Each ByValTStr field occupies exactly
    /// SizeConst bytes, and that count includes the terminating null, so Description holds at most
    /// 49 characters, Series 6 and OptionTp 2.
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CydsNetContract
    {
        /// <summary>
        /// Marshalled at the size of the EXCHANGE enum's underlying type, so the offsets of every
        /// later field depend on that type.
        /// </summary>
        internal EXCHANGE Exchange;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
        internal string ExchangeString;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        internal string Description;

        internal int Token;

        internal int UlToken;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        internal string Series;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 11)]
        internal string Symbol;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        internal string DivNews;

        //len 25
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 25)]
        internal string CompanyName;

        internal int Expiry;

        internal int Strike;

        internal int Divisor;

        internal int LotSize;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
        internal string OptionTp;

        //len 10
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
        internal string ExpiryDt;

        //len 20
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        internal string Isin;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
        internal string CurDivisorFormat;
    }

    /// <summary>
    /// A flattened snapshot for one contract: depth arrays, day statistics, per-contract double
    /// values and, at the end, the contract record embedded by value. Copying this struct therefore
    /// copies the contract details as well, apart from the shared array references.
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct CydsNetBroadcast
    {
        internal EXCHANGE Exchange;
        internal int Token;

        internal int PakcetTime;

        /// <summary>
        /// Each of the six depth arrays is marshalled as exactly five ints, which is 20 bytes. On a
        /// default-constructed struct these fields are null references until arrays are assigned.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        internal int[] BestbuyPrice;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        internal int[] BestsellPrice;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        internal int[] BestbuyQty;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        internal int[] BestsellQty;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        internal int[] BuyOrders;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        internal int[] SellOrders;

        internal int VolumeTradedToday;

        internal int LastTradeQty;

        internal int LastTradeTime;

        internal int LastTradePrice;

        internal double AverageTradePrice;

        internal double TotalBuyQty;

        internal double TotalSellQty;

        internal int OpenPrice;

        internal int HighPrice;

        internal int LowPrice;

        internal int ClosePrice;

        internal double TotalTradedValue;


        internal double ImpliedVol;

        internal double Delta;

        internal double Gamma;

        internal double Vega;

        internal double Theta;

        internal double Rho;

        internal double FairValue;

        internal int LastTradedVolume;


        internal double FiftyTwoWeeksHigh;

        internal double FiftyTwoWeeksLow;

        internal int NetPriceChangeFromClosingPrice;

        internal double PercentageChange;

        internal double OpenInterest;

        /// <summary>
        /// Embedded by value, not as a reference, so its bytes follow OpenInterest directly in the
        /// unmanaged layout.
        /// </summary>
        internal CydsNetContract ContractDetails;
    }

    /// <summary>
    /// One industry index entry of 27 bytes: 22 characters, a 4-byte value and one reserved byte.
    /// Each char takes one byte because the struct uses the default ANSI character set.
    /// NsecashmarketTc7203 carries 17 of these entries back to back.
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct BcastIndIndices
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
        public char[] Industry_Name;

        /// int4 0 to 2,147,483,647 Integer
        public int Index_Value;

        /// <summary>
        /// The field is private and readonly but is still marshalled, which keeps each entry at 27
        /// bytes so the next entry in an array starts at the right offset.
        /// </summary>
        readonly byte Reserved;
    }

    /// <summary>
    /// A 40-byte broadcast header: 2+2+4+2+2+2+4+4+8+8+2. The private reserved arrays still take up
    /// their bytes, which is what puts LogTime, TransCode and MessageLength at the offsets noted
    /// beside them.
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct FoBcastHeader
    {
        //0-1 reserved
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        private readonly byte[] Reserved1;

        //2-3 reserved
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        private readonly byte[] Reserved12;

        /// int4 0 to 2,147,483,647 Integer
        //4-7
        public int LogTime;

        //0 to 0,9,a to z,A to Z 
        //8-9
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] AlphaChar;

        //10-11
        public short TransCode;

        //12-13
        public short ErrorCode;

        //14-17
        public int BCSeqNo;

        //18-21
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        private readonly byte[] Reserved2;

        /// int8 [0-9][a-z][A-Z] char
        //22-29
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] TimeStamp2;

        /// int8 [0-9][a-z][A-Z] char
        //30-37
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] Filler;

        //38-39
        public short MessageLength;
    }

    /// <summary>
    /// Spans the same 40 bytes as FoBcastHeader. The difference is that bytes 18-21 are split into
    /// a public 1-char field and a 3-char field instead of one private reserved block.
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct CuBcastHeader
    {
        //0-1
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        private readonly byte[] Reserved1;

        //2-3
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        private readonly byte[] Reserved2;

        //4-7
        public int LogTime;

        //8-9
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] AlphaChar;

        //10-11
        public short TransCode;

        //12-13
        public short ErrorCode;

        //14-17
        public int BCSeqNo;

        //18
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public char[] Reserved3;

        //19-21
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public char[] Reserved4;

        //22-29
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] TimeStamp2;

        //30-37
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] Filler;

        //38-39
        public short MessageLength;
    }

    /// <summary>
    /// Two bytes shorter than the other headers, at 38 bytes. The leading reserved block is only 2
    /// bytes and there is no sequence number, so LogTime starts at offset 2 instead of 4.
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct CuMsgHeader
    {
        //0-1
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        private readonly byte[] Reserved1;

        //2-5
        public int LogTime;

        //6-7
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] AlphaChar;

        //8-9
        public short TransCode;

        //10-11
        public short ErrorCode;

        //12-19
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] Reserved2;

        //20-27
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] TimeStamp1;

        //28-35
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] TimeStamp2;

        //36-37
        public short MessageLength;
    }


    //for nse tc7201: mw bcast
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct FoMsgHeader
    {
        //0- 3
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        private readonly byte[] Reserved1;

        //4 - 7
        public int LogTime;

        //8 - 9
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] AlphaChar;

        //10 - 11
        public short TransCode;

        //12 - 13
        public short ErrorCode;

        //14 - 21
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        private readonly char[] Reserved2;

        //22 - 29
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] TimeStamp1;

        //30 - 37
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] TimeStamp2;

        //38 - 39
        public short MessageLength;
    }


    /// <summary>
    /// One 10-byte depth level. Pack = 1 keeps Volume at offset 2; with default packing the
    /// marshaller would insert two padding bytes after the short and move Volume to offset 4.
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct MbpBuySell
    {
        public short NoOrder;   //0-1

        public int Volume; //2-5

        public int Price; //6-9
    }

    /// <summary>
    /// A 40-byte header. Unlike FoMsgHeader, bytes 14-21 are a public byte array here rather than a
    /// private char array.
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct MsgHeader
    {
        //0-3
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        private readonly byte[] Reserved1;

        //4-7
        public int LogTime;
        //8-9
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] AlphaChar;
        //10-11
        public short TransactionCode;
        //12-13
        public short ErrorCode;
        //14-21
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] Reserved2;
        //22-29
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] TimeStamp1;
        //30-37
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] TimeStamp2;
        //38-39
        public short MessageLength;
    }

    //for nse tc6501 news bcast
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct NsecashmarketTc6501
    {
        /// <summary>
        /// Eight bytes that come before the header. The offsets noted below count from the start of
        /// the header, so BranchNumber, commented as 40-41, sits at struct offsets 48-49. The whole
        /// struct is 8 + 40 + 257 = 305 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        private readonly byte[] Ignored;

        internal MsgHeader Header;
        //40-41
        public short BranchNumber;

        //42-46
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public char[] BrokerNumber;

        //47-49
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public char[] ActionCode;

        //50-53
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Reserved;

        //54
        public byte BCAST_Destination;
        /// <summary>
        /// Fills byte 55 so that BroadcastMessageLength starts on byte 56, as the neighbouring
        /// comments give.
        /// </summary>
        private readonly byte Reserved2;
        //56-57
        public short BroadcastMessageLength;

        //58-296
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 239)]
        public char[] BroadcastMessage;
    }


    /// <summary>
    /// A 214-byte per-token record. It holds 56 bytes of trade and auction fields, then ten 12-byte
    /// NseMbpInformation levels (120 bytes, five buy levels before five sell levels), then the
    /// flags, the two totals and the four day prices. NsefoMbpData has the same layout.
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct NsecuMbpData
    {
        public int Token;

        public short BookType;

        public short TradingStatus;

        public int VolumeTradedToday;

        public int LastTradedPrice;

        public byte NetChangeIndicator;

        public byte Reserved1;

        public int NetPriceChangeFromClosingPrice;

        public int LastTradeQuantity;

        public int LastTradeTime;

        public int AverageTradePrice;

        public short AuctionNumber;

        public short AuctionStatus;

        public short InitiatorType;

        public int InitiatorPrice;

        public int InitiatorQuantity;

        public int AuctionPrice;

        public int AuctionQuantity;

        /// <summary>
        /// Starts at offset 56 of the record; sell5 ends at offset 176.
        /// </summary>
        public NseMbpInformation buy1;

        public NseMbpInformation buy2;

        public NseMbpInformation buy3;

        public NseMbpInformation buy4;

        public NseMbpInformation buy5;

        public NseMbpInformation sell1;

        public NseMbpInformation sell2;

        public NseMbpInformation sell3;

        public NseMbpInformation sell4;

        public NseMbpInformation sell5;

        public short BbTotalBuyFlag;

        public short BbTotalSellFlag;

        /// <summary>
        /// The two doubles sit at offsets 180 and 188. With Pack = 1 they are not aligned to 8
        /// bytes.
        /// </summary>
        public double TotalBuyQuantity;

        public double TotalSellQuantity;

        public byte MBP_Indicator;

        public byte Reserved2;

        public int ClosingPrice;

        public int OpenPrice;

        public int HighPrice;

        public int LowPrice;
    }

    //essential
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct NsecumarketTc7208
    {
        /// <summary>
        /// The same eight-byte prefix as the other packet structs. With it, the header starts at
        /// offset 8 and NoOfRecords at offset 48.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        private readonly byte[] Reserved;
        public CuBcastHeader Header;

        /// <summary>
        /// Marshalling always fills both DATA1 and DATA2 whatever this count holds. The layout
        /// totals 8 + 40 + 2 + 214 + 214 = 478 bytes, with DATA1 at offset 50 and DATA2 at offset
        /// 264.
        /// </summary>
        public short NoOfRecords;

        public NsecuMbpData DATA1;

        public NsecuMbpData DATA2;
    }


    //essential
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct NsecumarketTc7213
    {
        /// <summary>
        /// The layout totals 80 bytes: 8 prefix + 40 header + four 4-byte ints + 16 filler
        /// characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        private readonly byte[] Reserved;

        public CuBcastHeader Header;

        public int Token;

        public int BidPrice;

        public int AskPrice;

        public int DealPrice;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] Filler;
    }

    //Nsecum interval 30 seconds
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct NsecumarketTc7211
    {
        /// <summary>
        /// Here the prefix array is public, unlike the private readonly prefix in the other packet
        /// structs. The byte count is still 8.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] Reserved;

        public CuBcastHeader Header;

        /// <summary>
        /// Token1 starts at struct offset 48, directly after the prefix and the 40-byte header.
        /// </summary>
        public int Token1;

        public int Token2;

        public short MbpBuy;

        public short MbpSell;

        public int LastActiveTime;

        public int TradedVolume;
        public double TotalTradedValue;
        /// <summary>
        /// The ten 10-byte MbpBuySell levels run from offset 76 to 175. With the totals and the
        /// price fields after them, the struct comes to 212 bytes.
        /// </summary>
        public MbpBuySell buy1;
        public MbpBuySell buy2;
        public MbpBuySell buy3;
        public MbpBuySell buy4;
        public MbpBuySell buy5;
        public MbpBuySell sell1;
        public MbpBuySell sell2;
        public MbpBuySell sell3;
        public MbpBuySell sell4;
        public MbpBuySell sell5;

        public double TotalBuyOrderVolume;
        public double TotalSellOrderVolume;

        public int OpenPriceDifference;
        public int DayHighPriceDifference;
        public int DayLowPriceDifference;
        public int LastTradedPriceDifference;
        public int LastUpdateTime;
    }


    #region Cash TC7203

    /// <summary>
    /// A 40-byte header with the same field positions as FoBcastHeader, except that one 4-byte
    /// leading reserved block replaces two 2-byte ones.
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct NsecashBcastHeader
    {
        //0-3
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        private readonly byte[] Reserved1;

        //4-7
        public int LogTime;
        //8-9
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] AlphaChar;
        //10-11
        public short TransCode;
        //12-13
        public short ErrorCode;
        //14-17
        public int BCSeqNo;
        //18-21
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        private readonly byte[] Reserved2;
        //22-29
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] TimeStamp2;
        //30-37
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] Filler2;
        //38-39
        public short MessageLength;
    }
    #endregion

    #region CA TC7207
    /// <summary>
    /// One 72-byte index entry at the offsets noted beside each field: a 22-character name, ten
    /// ints, one double and two single bytes. NsecashmarketTc7207 carries six of them, 432 bytes in
    /// all.
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct BcastIndices
    {
        //0-21
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
        public char[] Index_Name;

        /// int4 0 to 2,147,483,647 Integer
        //22-25
        public int IndexValue;

        // int4 0 to 2,147,483,647 Integer
        //26-29
        public int HighIndexValue;

        /// int4 0 to 2,147,483,647 Integer
        //30-33
        public int LowIndexValue;

        /// int4 0 to 2.147.483.647 Integer
        //34-37
        public int OpeningIndex;

        /// int4 0 to 2.147.483.647 Integer
        //38-41
        public int ClosingIndex;

        /// int4 0 to 100,000 Integer Percentage ratio value
        //42-45
        public int PercentChange;

        /// int4 0 to 2,147,483,647 Integer
        //46-49
        public int YearlyHigh;

        /// int4 0 to 2,147,483,647 Integer
        //50-53
        public int YearlyLow;

        /// int4 0 to 9,999 Integer
        //54-57
        public int NoOfUpmoves;

        /// int4 0 to 9,999 Integer
        //58-61
        public int NoOfDownmoves;

        /// double 0.0000 to 999,999,999.99 Double Precision 
        //62-69
        public double MarketCapitalisation;

        /// char U ,D
        //70
        public byte NetChangeIndicator;

        //71
        public byte FILLER;
    }
    #endregion


    //essential---token1
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct NsecashMbpData
    {
        //+2
        public short Token;

        //+2
        public short BookType;

        //+2
        public short TradingStatus;

        //+4
        public int VolumeTradedToday;

        //+4
        public int LastTradedPrice;

        //c or u +1
        public byte NetChangeIndicator;

        //reserved: 1
        public byte Reserved1;

        //+4
        public int NetPriceChangeFromClosingPrice;

        //+4
        public int LastTradeQuantity;

        //+4
        public int LastTradeTime;

        //+4
        public int AverageTradePrice;

        //+2
        public short AuctionNumber;

        //+2
        public short AuctionStatus;

        //+2
        public short InitiatorType;

        //+4
        public int InitiatorPrice;

        //+4
        public int InitiatorQuantity;

        //4
        public int AuctionPrice;

        //4
        public int AuctionQuantity;

        /// <summary>
        /// Because Token in this struct is a 2-byte short, buy1 starts at offset 54 rather than the
        /// 56 of NsecuMbpData and NsefoMbpData. That makes the whole record 212 bytes instead of
        /// 214.
        /// </summary>
        public NseMbpInformation buy1;

        public NseMbpInformation buy2;

        public NseMbpInformation buy3;

        public NseMbpInformation buy4;

        public NseMbpInformation buy5;

        public NseMbpInformation sell1;

        public NseMbpInformation sell2;

        public NseMbpInformation sell3;

        public NseMbpInformation sell4;

        public NseMbpInformation sell5;

        //+2
        public short BbTotalBuyFlag;

        //+2
        public short BbTotalSellFlag;

        //+8
        public double TotalBuyQuantity;

        //+8
        public double TotalSellQuantity;

        //1
        public byte MBP_Indicator;
        //1
        public byte Reserved2;

        //+4
        public int ClosingPrice;

        //+4
        public int OpenPrice;

        //+4
        public int HighPrice;

        //+4
        public int LowPrice;
    }




    //essential Nse-cash
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct NsecashmarketTc7203
    {
        /// <summary>
        /// An eight-byte prefix ahead of the header, so the header occupies struct offsets 8-47.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        private readonly byte[] Ignored;

        public NsecashBcastHeader Header;

        public short NoOfRecords;

        /// <summary>
        /// Always 17 entries of 27 bytes, 459 bytes in all, whatever NoOfRecords holds. The struct
        /// totals 8 + 40 + 2 + 459 = 509 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
        public BcastIndIndices[] IND_Indices;
    }



    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct NsecashmarketTc7207
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        private readonly byte[] Ignored;

        public NsecashBcastHeader Header;

        public short NoOfRecords;

        /// <summary>
        /// Six 72-byte entries, so the struct totals 8 + 40 + 2 + 432 = 482 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public BcastIndices[] Indices;
    }

    //essential Nse-cash
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct NsecashmarketTc7208
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        private readonly byte[] Ignored;

        public NsecashBcastHeader Header;

        /// <summary>
        /// Both records are always marshalled whatever this count holds. Each is 212 bytes, so
        /// DATACM1 is at offset 50, DATACM2 at offset 262, and the total is 474 bytes.
        /// </summary>
        public short No_Of_Records;

        public NsecashMbpData DATACM1;

        public NsecashMbpData DATACM2;
    }


    /// <summary>
    /// A 12-byte depth level (4 + 4 + 2 + 2). Each MBP record in this file embeds ten of them by
    /// value.
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct NseMbpInformation
    {
        /// Int4 O Int4 0-2,147,483,647 , 0=Buy 1=SELL
        public int Quantity;

        /// Int4 O Int4 1-2,147,483,647 Implicit Decimal: 
        // Decimal places available : 2 (e.g.100=1.00)
        public int Price;

        /// Short 0-65,535 Short unsigned
        public short NumberOfOrders;

        //0or1
        /// Short, 0-65,535, Short unsigned 
        public short BbBuySellFlag;

    }




    //essential
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct NsefomarketTc7208
    {
        /// <summary>
        /// The sizes noted below add up to 478 bytes, the same as NsecumarketTc7208, since both use
        /// a 40-byte header and two 214-byte records.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        private readonly byte[] Reserved;
        //8

        public FoMsgHeader Header;
        //40

        public short NoOfRecords;

        //2

        public NsefoMbpData DATA1;

        //214
        public NsefoMbpData DATA2;

        //214

    }



    //essential +BuySell Sum
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct NsefoMbpData
    {
        //id
        public int Token;  //4
        public short BookType;  //6

        public short TradingStatus;  //8

        public int VolumeTradedToday;  //12

        public int LastTradedPrice; //16

        public byte NetChangeIndicator; //17

        public byte Reserved1;  //18

        public int NetPriceChangeFromClosingPrice;  //22

        public int LastTradeQuantity; //26
        public int LastTradeTime;   //30

        public int AverageTradePrice; //34

        public short AuctionNumber; //36
        public short AuctionStatus; //38

        public short InitiatorType; //40
        public int InitiatorPrice;  //44

        public int InitiatorQuantity;  //48

        public int AuctionPrice;  //52

        public int AuctionQuantity;  //56
        /// <summary>
        /// The end offsets in the trailing comments step by 12 bytes per level, which is the size
        /// of NseMbpInformation.
        /// </summary>
        public NseMbpInformation buy1;  //68

        public NseMbpInformation buy2;   //80
        public NseMbpInformation buy3;   //92
        public NseMbpInformation buy4;   //104
        public NseMbpInformation buy5;   //116

        public NseMbpInformation sell1;  //128
        public NseMbpInformation sell2;  //140
        public NseMbpInformation sell3;  //152
        public NseMbpInformation sell4;  //164
        public NseMbpInformation sell5;  //176

        public short BbTotalBuyFlag;  //178
        public short BbTotalSellFlag;  //180

        public double TotalBuyQuantity;  //188

        public double TotalSellQuantity; //196
        public byte MBP_Indicator;  //197
        public byte Reserved2;  //198

        public int ClosingPrice; //202
        public int OpenPrice; //206
        public int HighPrice; //210
        public int LowPrice;   //214


    }

    //essential
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct NsefomarketTc7130
    {
        /// <summary>
        /// The 40-byte header is written out field by field here instead of embedding a header
        /// struct. NoOfRecords takes header bytes 12-13, where the other headers place ErrorCode,
        /// and the eight-byte Reserved2 that follows shifts every later block so that MessageLength
        /// still ends at header byte 39.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        private readonly byte[] Reserved;  //0-7 =8

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        private readonly byte[] Reserved1;  //8-11 || Header:0-3

        public int LogTime;  //12-15   Header 4-7

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] MarketType;  //16-17  Header:8-9

        public short TransactionCode;  //18-19------2  Header :10,11

        /// <summary>
        /// Sits at header bytes 12-13, which is struct offset 20 once the eight-byte prefix is
        /// counted.
        /// </summary>
        public short NoOfRecords;  //20-21---2

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        private readonly byte[] Reserved2;  //22-29---8

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        private readonly char[] TimeStamp;  //30-37 , 8

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        private readonly byte[] Reserved3;  //38-45  8

        public short MessageLength;  //46-47, Header:38-39

        /// <summary>
        /// Exactly 58 eight-byte entries are always marshalled, independent of NoOfRecords.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 58)]
        public NsefoOpenInt[] Oi;  //58 * 8  + 48 = 512

        //512
    }


    //Nsefo

    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct NsefomarketTc7201
    {
        /// <summary>
        /// The same eight-byte prefix; the FoMsgHeader after it ends at offset 47.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        private readonly byte[] Reserved;  //0-7 =8

        public FoMsgHeader Header;  //+40

        public short NoOfRecords;  //48-49  +2

        /// <summary>
        /// Five fixed entries of 86 bytes; the offsets noted beside the field count the prefix,
        /// unlike the header-relative offsets in NsecashmarketTc6501.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public NsefoMwBcast[] MW_Bcast;  //50-479, 5*86

    }

    /// <summary>
    /// An 86-byte entry: a 4-byte token, three 26-byte NsefoMwInfo blocks and a 4-byte
    /// open-interest value.
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct NsefoMwBcast
    {
        public int Token;  //0-3, 4

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public NsefoMwInfo[] MW_INFO;  //4-81, 3 *26 times

        public int OpenInterest;       //82-85, 4

    }

    /// <summary>
    /// A 26-byte block. The two-byte indicator array puts BuyVolume at offset 2, which Pack = 1
    /// keeps without padding.
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct NsefoMwInfo
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] ST_INDICATOR;  //0-1

        public int BuyVolume;  //2-5

        public int BuyPrice;  //6-9

        public int SellVolume;  //10-13

        public int SellPrice;  //14-17

        public int LastTradePrice; //18-21

        public int LastTradeTime;  //22-25

    }

    /// <summary>
    /// An 8-byte pair of token and value, 58 of which fill NsefomarketTc7130.
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct NsefoOpenInt
    {
        public int Token;

        /// Int4 0 to 2,147,483,647 Integer 
        /// 4 byte
        public int CurrentOi;
    }
    #endregion

}
