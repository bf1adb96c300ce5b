/*
 * Defines byte-packed value types that mirror a binary layout: a tick-by-tick snapshot quote with
 * twenty price and quantity slots per book side, a request naming one contract by exchange and
 * token, and a fixed sixteen-slot list of strategy ids. It also defines enums for strategy kinds
 * and user status, whose numeric values matter wherever they are stored or sent.
 */
using System;
using System.Net.Mail;
using CortexUtility;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Timers;


namespace quarovel
{
    #region Struct_Definations

    #region TickByTickSnapQuote

    /// <summary>
    /// Pack = 1 removes all padding, so fields sit back to back in declared order; reordering,
    /// adding or retyping a field changes every later offset.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    [Serializable]
    public struct TbtSnapquote
    {
        public long _exTimeinMili;
        public int _streamid;
        public int _exchange;
        public int _token1;
        public int _token2;
        public int _lastSeqNo;
        public long _spdKey;
        public int _lastTradePrice;
        public int _lastTradeQuantity;
        public long _totalTradeQuantity;
        public int _lastTradePrice2;
        public int _lastTradeQuantity2;
        public long _totalTradeQuantity2;
        public int _depth;

        /// <summary>
        /// ByValArray with SizeConst 20 places exactly twenty ints inline, so the array must hold
        /// twenty elements before the struct is marshalled out.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public int[] _bestBidQuantity;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public int[] _bestBidPrice;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public int[] _bestAskQuantity;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public int[] _bestAskPrice;


    }

    /// <summary>
    /// Asks the backend for the snapshot of one contract; answered with a TbtSnapquote.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct TbtNotifyRequest
    {
        public int _exchange;
        public int _token1;
    }

    #endregion TickByTickSnapQuote

    /// <summary>
    /// The strategies the backend permits the user: _count ids of the Strategy enum.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct StrategiesDownload
    {
        public int _count;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public int[] _strategies;
    }

    /// <summary>
    /// Enumerator type for strategies
    /// </summary>
    public enum Strategy{Manual, SPREAD_2LIOC, TRIANGLE_3LIOC, BUTTERFLY_3LIOC, SPREADBOT = 5, BOX_RATIO_4L =7,TRIANGLEBOT,RATIO2L3L,FUTURE_BIDDING=10,CONREV2L=11, OPTION2L, BREAKOUT}

    /// <summary>
    /// Values run from 0 to 8 in declared order, so Active is 0 and Blocked is 8; inserting a
    /// member shifts every later number.
    /// </summary>
    public enum UserStatus
    {
        Active,
        InactiveByRmLossLimit,
        InactiveByRmGrossExposureLimit,
        InactiveByAdmin,
        DbErrorStatus,
        NewUser,
        Admin,
        IdleByOwn,
        Blocked
    }

    #endregion
   
}
