/*
 * Lays out a market-watch record (message type 0x7211) as a packed, sequential binary struct. Pack
 * = 1 and fixed-size arrays let the fields map byte for byte, in declared order, onto a received
 * buffer when marshalled.
 */
using System;
using System.Runtime.InteropServices;

namespace DataReceiver
{
    //--------------------------------------------------------------------
    // Marketwatch Structure (Message Type : 0x7211)
    //--------------------------------------------------------------------

    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi), Serializable()]
    struct NsefomarketTc7211
    {

        /// <summary>
        /// SizeConst fixes these eight bytes inline ahead of Header. Without it the marshaller
        /// could not size the array, and every later field offset would shift.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        private readonly byte[] Reserved;
        public FoBcastHeader Header;
        public Int32 Token1;
        public Int32 Token2;
        public Int16 MbpBuy;
        public Int16 MbpSell;
        public Int32 LastActiveTime;
        public Int32 TradedVolume;
        public Double TotalTradedValue;
        /// <summary>
        /// Five buy depth levels followed by five sell levels. Reordering these fields changes the
        /// byte offsets of everything after them.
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
        public Double TotalBuyOrderVolume;
        public Double TotalSellOrderVolume;
        public Int32 OpenPriceDifference;
        public Int32 DayHighPriceDifference;
        public Int32 DayLowPriceDifference;
        public Int32 LastTradedPriceDifference;
        public Int32 LastUpdateTime;
    }
}
