using System;
namespace CortexUtility
{
    /// <summary>
    /// Binary serialization writes every field, including the DateTime values and the enum.
    /// </summary>
    [Serializable]
    public struct StContract
    {
        /// <summary>
        /// Exchange and ExchangeString are kept separately, so nothing here makes them agree.
        /// </summary>
        public EXCHANGE Exchange;				/* NSE/NFO/CDS/BSE/BFO/BCD/MCX */
        public string ExchangeString;		/* NSE/NFO/CDS/BSE/BFO/BCD/MCX */
        public string Description;			/* 20 Chars + "\0" */
        /// <summary>
        /// Tokens are unique only within one exchange, so a lookup key also needs Exchange.
        /// </summary>
        public int Token;						/* Doesn't Include Exchange Code as MSB Byte */
        public int Tokenspd;					/* Doesn't Include Exchange Code as MSB Byte */
        public int UlToken;					/* Doesn't Include Exchange Code as MSB Byte */
        public string Series;					/* 2 Chars + "\0" */
        public string CFXCode;				/* 5 Chars + "\0" */
        public string Symbol;					/* 20 Chars + "\0" */
        public string DivNews;				/* 20 Chars + "\0" */
        public string CompanyName;			/* 40 Chars + "\0" */
        public DateTime BCstartDate;			/* EC_Time - YYYYMMDD */
        public DateTime BCendDate;			/* EC_Time - YYYYMMDD */
        public DateTime DivDate;				/* EC_Time - YYYYMMDD */
        /// <summary>
        /// Unlike the DateTime fields, Expiry is an int: seconds since the exchange's base time
        /// (NSE's for NSE contracts, 1970 for BSE's), not the YYYYMMDD form noted.
        /// </summary>
        public int Expiry;						/* EC_Time - YYYYMMDD */
        public int ExpirySpd;					/* EC_Time - YYYYMMDD */
        public int Strike;						/* 4 Bytes */
        public int Precision;					/* 4 Bytes */
        public int Divisor;					/* 4 Bytes */
        public int LotSize;					/* 4 Bytes */
        public int Multiplier;				/* 4 Bytes */
        public int ClosingPrice;				/* 4 Bytes */
        public int ProductID;					/* 4 Bytes */
        public string OptionTp;               /* 2 Chars + "\0" */
        public string ReservedId;				/* 1 Chars + "\0" */
        public string Permitted;				/* 1 Chars + "\0" */
        public string ExpiryDt;               /* 20 Chars + "\0" */
        public string UniqueSymbolPerExchange;/* 20 Chars + "\0" */
        public string CurDivisorFormat;		/* 5 Chars + "\0" */
    }; /* Contract Size = 212 Bytes */

    /// <summary>
    /// Codes are not consecutive, so 4, 5 and 9 to 12 are left unnamed; casting one of them gives a
    /// value with no name.
    /// </summary>
    public enum EXCHANGE : int
    {
        /// <summary>
        /// Default for an unset StContract.Exchange.
        /// </summary>
        None = 0,
        NSECASH = 1,		/* Called by Stock Contracts as NSE */
        NSEFO = 2,		/* Called by FO Contracts as NFO */
        NSECUR = 3,		/* Called by Currency Contracts as CDS */
        BSECASH = 6,		/* Called by Stock Contracts as BSE */
        BSEFO = 7,		/* Called by FO Contracts as BFO */
        BSECUR = 8,		/* Called by Currency Contracts as BCD */
        Moscow = 13,		/* Called by Commodity Contracts as MOEX */
        MCX = 14,
        MCXFO = 15,
        BSX = 16,
        CFX = 17,
        ICX = 18,
    };
}
