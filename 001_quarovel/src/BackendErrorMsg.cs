/*
 * Declares the callback signatures for backend events, the error and reason codes those events
 * carry, and the fixed binary records exchanged with the backend. Most records use sequential
 * layout with Pack = 1 and ANSI characters. That lets Marshal.PtrToStructure and
 * Marshal.StructureToPtr map them byte for byte onto a buffer with no padding. Each char becomes
 * one byte, and each ByValArray becomes an inline block of exactly SizeConst elements.
 */
using System;
using System.Runtime.InteropServices;
using System.Net.Sockets;
using Nevron.UI.WinForm.Docking;
using Nevron.Presentation;
using System.Dynamic;
using CortexUtility;

namespace quarovel
{
    public delegate void BackendErrorMsg(ErrCode cfvErrorCode, bool cfvBackendNotification);

    /// <summary>
    /// Most handlers below take a MessageCode followed by a single payload. The badla,
    /// banned-script, strategies-download and user-status handlers take only a payload, and
    /// BackendLogicsetDownload takes only the code.
    /// </summary>
    public delegate void BackendOrderNotification(MessageCode cfvType, CydsTrade cfvOrder);
    public delegate void BackendOrderError(MessageCode cfvType, StOrderResponse cfvOrderResponse);
    public delegate void BackendPendingOrder(MessageCode cfvType, StOrderResponse cfvOrderResponse);
    public delegate void BackendCtclLimitsMethod(MessageCode cfvType, CydsCtclLimitDetails cfvCtclLimitDetails);
    public delegate void BackendRmLimitsMethod(MessageCode cfvType, CydsRmLimits cfvRmLimits);
    public delegate void BackendRmDprMethod(MessageCode cfvType, CydsRmInputDpr cfvRmDpr);
    public delegate void BackendUsersMethods(MessageCode cfvType, CydsUsers cfvUsers);
    public delegate void BackendBadlaNotificationEventHandler(CydsBadla cfvBadla);
    public delegate void BackendBannedScriptEventHandler(CydsBanScripts cfvScripts);

    public delegate void BackendLogicsetMethod(MessageCode cfvType, CydsStrategyLogicset cfvLogicset);
    public delegate void BackendLogicsetDownload(MessageCode cfvType);
    public delegate void BackendLoginSuccess(MessageCode cfvMessageCode, CydsUsers cfvUser);
    public delegate void BackendStrategiesDownloadEventHandler(StrategiesDownload strategies);
    public delegate void BackendUserStatusResponse(UserStatus cfvStatus);
    public delegate void BackendTbtUpdateEventHandler(MessageCode cfvType, TbtSnapquote snapquote);
    public delegate void BackendInfoMethod(MessageCode cfvType, string cfvMessage);

    /// <summary>
    /// Codes are grouped by their thousands digit. Because 0 is ErrorNotOccured, a default or
    /// zeroed ErrCode reads as that member. Casting an unlisted number such as 1107 still yields an
    /// ErrCode, but one with no name, and ToString prints just the number.
    /// </summary>
    public enum ErrCode
    {
        ErrorNotOccured                                    = 0,
        UserNotFound                                       = 1101,
        UserPasswdMismatch                                 = 1102,
        UserPasswdWrong                                    = 1103,
        TradingSystemNotAvailable                          = 1104,
        UserNotAllowedToAddLogicset                        = 1105,
        UserIsInActive                                     = 1106,

        BuySellCombinationNotvalid                         = 2001,
        ContractCountNotFound                              = 2100,
        StrategyNameInvalid                                = 2101,
        StrategyInstrumentNotFound                         = 2102,
        StrategyLogicsetNotFound                           = 2103,
        LogicSetIsAlreadyAdded                             = 2104,
        MaxNumLogicsetExcced                               = 2105,
        StrategyAlreadyPresent                             = 2106,
        StrategyNotHandledByBackend                        = 2107,

        NoHistoricalDataFound                              = 3101,

        InstrumentNotInBucketList                          = 4101,
        InstrumentNotInContractFile                        = 4102,
        InstrumentDataNotReceived                          = 4103,
        InstrumentNameInvalid                              = 4104,
        InstrumentExpiryDateMismatch                       = 4105,

        AdruptSellQuantity                                 = 5101,
        AdruptBuyQuantity                                  = 5102,
        AdruptBuyValue                                     = 5103,
        AdruptSellValue                                    = 5104,

        //Limit Errors
        RmLimitPass                                        = 6000,
        /// <summary>
        /// RmLimitPass (6000) sits in the same range as the Rm failure codes, so a test that only
        /// compares against ErrorNotOccured treats it as an error.
        /// </summary>
        RmInstrumentNotfound                               = 6001,
        RmSingleOrderQtyCrossed                            = 6101,
        RmSingleOrderQtyNotAllowed                         = 6102,
        RmOverallQtyCrossed                                = 6103,
        RmSingleOrderValueCrossed                          = 6104,
        RmLossLimitCrossed                                 = 6105,
        RmGrossExposureCrossed                             = 6106,
        RmExecutedQtyMoreThanMaxQty                        = 6107,

        RmPriceOutsideDpr                                  = 7001,
        RmActionOrderNotFired                              = 7002,
        RmBannedInstrument                                 = 7003,

        SingleQtyLotSzMultipleError                      = 8001,
        OverallQtyLotSzMultipleError                     = 8002,
        RmLimitOrderValueCrossed                           = 8003,

        UnknownErrorOccured                                = 9001,

        //NseErrors
        OrderCancelledByExchange                = 10122,
        /// <summary>
        /// These values are explicit, so their declared order, with 10122 before 10033, has no
        /// effect on any value.
        /// </summary>
        RiskNotification                        = 10033,
        CollateralAlert                         = 10049,
    }

    /// <summary>
    /// There is no member for 3 or for 9 to 113, so those raw values cast to an unnamed
    /// BseReasonCode.
    /// </summary>
    public enum BseReasonCode
    {
        NoSpclReason                                       = 0,
        StopTrading                                        = 1,
        Emergency                                          = 2,
        StopButtonActivated                                = 4,
        BusinessUnitSuspended                              = 5,
        SessionLoss                                        = 6,
        RRMCollateral                                      = 7,
        PriceBandShrink                                    = 8,
        ProductStateClosing                                = 114,
        ProductStateEOD                                    = 115,
        RRMRegulatory                                      = 116,
        /// <summary>
        /// RRMMWPL and ProductStateClosing are both 114, so they compare equal. Enum.ToString on
        /// 114 may return either name, so code must not branch on the name text.
        /// </summary>
        RRMMWPL                                            = ProductStateClosing,
    }

    
    /// <summary>
    /// With Pack = 1 the record is 109 bytes. The header takes 29 bytes, the ten sell and buy
    /// counters take 40 bytes, and the four inline arrays take 40 more (two of four uints, two of
    /// four one-byte chars).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1), SerializableAttribute()]
    public struct CydsStrategyLogicset
    {
        public uint CyLogicsetIdx;
        /// <summary>
        /// Being a 2-byte ushort, this field puts CyExchange at offset 6 rather than 8, because
        /// Pack = 1 adds no alignment padding.
        /// </summary>
        public ushort _cyStatus;

        public uint CyExchange;
        public uint CyStrategy;

        /// <summary>
        /// When marshalling back to unmanaged memory, the managed array must hold exactly 11
        /// elements. Otherwise StructureToPtr throws instead of padding or truncating.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public char[] CyUserId;

        public uint CyContractCount;

        public int CySellValue;
        public uint CySellQty;
        public uint CyMaxSellQty;
        public uint CySellExecQty;
        public int CySellExecValue;
        
        public int CyBuyValue;
        public uint CyBuyQty;
        public uint CyMaxBuyQty;
        public uint CyBuyExecQty;
        public int CyBuyExecValue;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] CyTokens;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] CyQtyRation;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public char[] CyMarketFlag;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public char[] CyBuySellFlag;
    }

    /// <summary>
    /// The marshalled size is 75 bytes. That is 11 for the user id, 12 for the three uints, 24 for
    /// the three longs, then 4, 2, 8, 4, 1, 4, 4 and 1 for the remaining fields in order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1), SerializableAttribute()]
    public struct CydsTrade
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public char[] CyUserID;

        public uint CyExchange;
        public uint CyStrategy;
        public uint CyToken;

        public long CyOmsId;
        public long CyUniqueClientId;
        public long CyExchangeId;

        public uint CyTradeId;
        public UInt16 CyStatus;
        /// <summary>
        /// Under Pack = 1 this long starts at offset 53, which is not 8-byte aligned. The offsets
        /// match the packed buffer, not natural alignment.
        /// </summary>
        public long CyTradePrice;
        public uint CyTradeQty;
        public char CyOrderType;
        public uint CyTradeTime;
        public uint CyRemQty;
        public char CyExecutionType;
    }

    /// <summary>
    /// The packed size is 61 bytes: an 11-byte code, six 8-byte values and a 2-byte UInt16 at the
    /// end.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1), SerializableAttribute()]
    public struct CydsCtclLimitDetails
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public char[] CtclCode;
        public ulong SingleOrdValue;
        public ulong SingleOrdQty;
        public long LossLimit;

        /* adding overall trade trades details */
        public ulong BuyTurnoverVal;
        public ulong SellTurnoverVal;
        public ulong OverallQtyVal;
        public UInt16 BadPricePer;
    }

    /// <summary>
    /// The packed size is 63 bytes. That is the 11-byte user id, four 4-byte uints, a 4-byte int,
    /// and four 8-byte longs.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1), SerializableAttribute()]
    public struct CydsRmLimits
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public char[] CyUserId;
        public uint CySingleQtyLimit;
        public uint CyOverallQtyLimit;
        public uint CyBuyOverallQtyLimitUsed;
        public uint CySellOverallQtyLimitUsed;
        public int CyLossLimit;
        public long CySingleOrderValue;
        public long CyUsedBuyExposure;
        public long CyUsedSellExposure;
        public long CyGrossExposure;
    }

    /// <summary>
    /// Five consecutive uints give a fixed 20-byte record with no padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1), SerializableAttribute()]
    public struct CydsRmInputDpr
    {
        public uint CyExchange;
        public uint CyToken;
        public uint ClDpr;
        public uint CrDpr;
        public uint CmaxSingleQty;
    }

    /// <summary>
    /// The packed size is 141 bytes. The 64-byte name, the three 11-byte ids, the 20-byte password
    /// and the final 11-byte account number are inline arrays, and each must keep its exact length
    /// when written back.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1), SerializableAttribute()]
    public struct CydsUsers
    {
        public uint CySlno;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public char[] CyUserName;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public char[] CyUserId;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public char[] CyBrokerId;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public char[] CyCtclId;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public char[] CyPassword;
        /// <summary>
        /// With CharSet.Ansi this single char marshals as one byte, so CyProCliType starts directly
        /// after it.
        /// </summary>
        public char CyUserType;
        public int CyProCliType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public char[] CyAccountNum;
        public int CyStatus;
    }

    /// <summary>
    /// The packed size is 80 bytes: 11 for the user id, 12 for three uints, 32 for the inline
    /// logicset name, 8 for the exchange id, 1 for the order type and 16 for four ints.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1), SerializableAttribute()]
    public struct CydsBadla
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public char[] CyUserId;

        public uint CyExchange;
        public uint CyStrategy;
        public uint CyLsidx;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] CyLogicset;

        public long CyExchangeId;
        public char CyOrderType;
        public int CyExecutedBadla;
        public int CyUserdefBadla;
        public int CyTotalTradeQty;
        public int CyExchangeTime;

    }

    /// <summary>
    /// The packed size is 123 bytes. Header fields and three ints take 35 bytes, three longs take
    /// 24 bytes, and the inline 64-char message takes 64 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1), SerializableAttribute()]
    public struct CydsRiskActionNotification
    {
        public uint _SubErrorCode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public char[] UserId;

        public uint Exchange;
        public uint Strategy;
        public int UserIntVar1;
        public int LimitIntVar1;
        public int LimitIntVar2;

        public long User64Var1;
        public long Limit64Var1;
        public long Limit64Var2;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public char[] Message;
    }
    
    
    /// <summary>
    /// Unlike the other records, this struct has no StructLayout or Serializable attribute. It
    /// keeps the default sequential layout with natural alignment, so Marshal.SizeOf includes
    /// padding, and the size of CyExchange follows the underlying type of EXCHANGE.
    /// </summary>
    public struct CydsInstrumentRecord {
        public EXCHANGE CyExchange;
        public long CyExchangeId;
        public uint CyToken;

        public uint CyTotalBuyQty;
        public ulong CyTotalBuyValue;
        public uint CyTotalSellQty;
        public ulong CyTotalSellValue;

        public int CyLtp;
    }

    /// <summary>
    /// Three uints give a fixed 12-byte record.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1), SerializableAttribute()]
    public struct CydsBanScripts
    {
        public uint CyExchange;
        public uint CyToken;
        public uint CyCurOi;
    }

    /// <summary>
    /// The packed size is 129 bytes: a 128-byte inline file name followed by a single one-byte
    /// compression flag.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1), SerializableAttribute()]
    public struct Contractfileupload
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public char[] _Filename;
        public char _Compressiontype;
    }
}
