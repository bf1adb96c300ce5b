using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace quarovel
{
    /// <summary>
    /// Values are the message-type numbers carried in packet headers, so each must stay fixed;
    /// several blocks below take implicit values counted on from the last explicit one.
    /// </summary>
    public enum MessageCode
    {
        //Meta and Invitation
        None = 0                      /* No message code           */,
        DebugPacketLog = 1                      /* used for debugging        */,
        /// <summary>
        /// 1001 is also ExchangeErrorCode.OrderAdapterNotReady; the two enums share numbers and
        /// must be decoded from the right field.
        /// </summary>
        InvitationRequest = 1001                   /* Client->Server Invitation Request from remote app  */,

        //Client to Server Login and Logout
        LoginRequest = 1012                   /* Client->Server Login      */,
        LoginSuccess = 1013                /* Server->Client Login Response    */,
        LoginFailure = 1014                   /* Server->Client Login Response    */,
        LogoutRequest = 1015                   /* Client->Server Logout Request    */,
        LogoutSuccess = 1016                /* Server->Client Logout Response    */,

        UserAlreadyLoggedin = 1017                 /* Server->Client Login Response        */,
        UserDisconnected = 1018                 /* Server->Client disconnected by master        */,
        
        /* Trade Notification */
        TradeNotification = 1021                 /* Server->Client Trade Notification    */,
        PacketError = 1022                 /* Server->Client Packet Error    */,
        
        /* trade code to exchange */
        NewOrderRequest = 1110                /* Client->Server New Order Request       */,
        ModifyOrderRequest = 1111                /* Client->Server Modify Order Request    */,
        CancelOrderRequest = 1112                /* Client->Server Cancel Order Request    */,

        /* Order Process to Client */
        OrderErrorNotification = 1121                /* Server->Client Order Process Error Notification       */,
        OrderNotification = 1122                /* Server->Client Order Process Notification    */,
        /// <summary>
        /// Members are named Request and Failure while their comments say Server-&gt;Client
        /// notification; direction should be taken from how the code is used rather than these
        /// comments.
        /// </summary>
        OrderErrorDownloadRequest = 1123                /* Server->Client Order Process Notification    */,
        OrderErrorDownloadFailure = 1124                /* Server->Client Order Process Notification    */,
        ErrorExchangeNotification = 1125                /* Server->Client Perform Logoff from exchange for last trade time difference    */,
        AfterMarketOrderRequest = 1126		/* Client->Server AfterMarket Order Request   */,
        AfterMarketOrderResponse = 1127                /* Server->Client AfterMarket Order Response	*/,
        
        PreOpenMarketOrderRequest = 1128		/* Client->Server PreOpen Order Request   */,
        PreOpenOrderModifyRequest = 1129		/* Client->Server Modification Request for PreOpen Order Request   */,
        PreOpenOrderCancelRequest = 1130		/* Client->Server Cancel Request for PreOpen Order Request   */,
        
        /* Order Process to Client */
        PendingOrderDownloadRequest = 1201                /* Client->Server Pending Orders Download Request  */,
        PendingOrderDownloadFailure = 1202                /* Server->Client Pending Orders Download Failure Response */,
        
        /* Badla Notification */
        BadlaNotification = 1301                /* Server->Client Badla Notification       */,

        /* TBT Message code */
        TbtRefreshRequest = 2001          /* Client->Server Request for Tbt refresh update */,
        TbtRefreshUpdate = 2002          /* Server->Client update for Tbt refresh request */,
        TbtUpdateNotFound = 2003          /* Server->Client update is not available       */,

        /* Expiry Contracts Squareoff code */
        SquareoffCurMonExpContractsRequest = 4001		/* Client->Server Squareoff all OptionS and Futures in current-month expiry   */,
        SquareoffCurMonExpContractSuccess = 4002		/* Server->Client Squareoff Response of all OptionS and Futures in current-month expiry */,
        SquareoffCurMonExpContractFailure = 4003		/* Server->Client Squareoff Response of all OptionS and Futures in current-month expiry	*/,

        /* Expiry Contracts Squareoff code */
        SquareoffNearMonExpContractsRequest = 4005		/* Client->Server Squareoff all OptionS and Futures in Nex-month expiry   */,
        SquareoffNearMonExpContractSuccess = 4006		/* Server->Client Squareoff Response of all OptionS in Next-month expiry */,
        SquareoffNearMonExpContractFailure = 4007		/* Server->Client Squareoff Response of all OptionS in Next-month expiry	*/,

        /* Expiry Contracts Squareoff code */
        SquareoffFarMonExpContractsRequest = 4009		/* Client->Server Squareoff all OptionS and Futures in Far-month expiry   */,
        SquareoffFarMonExpContractSuccess = 4010		/* Server->Client Squareoff Response of all OptionS in Far-month expiry */,
        SquareoffFarMonExpContractFailure = 4011		/* Server->Client Squareoff Response of all OptionS in Far-month expiry	*/,

        /* RmLimits Download code */
        RmLimitsDownloadRequest = 5000,
        RmLimitsDownloadResponse,
        RmLimitsDownloadSuccess,
        RmLimitsDownloadFailure,

        /* RmLimits Save code */
        RmLimitsSaveRequest,
        RmLimitsSaveSuccess,
        RmLimitsSaveFailure,

        /* Users Download code */
        UsersDownloadRequest,
        UsersDownloadResponse,
        UsersDownloadSuccess,
        UsersDownloadFailure,

        /* Users Save code */
        UsersSaveRequest,
        UsersSaveSuccess,
        UsersSaveFailure,

        /* RmDpr Download code */
        RmDprDownloadRequest,
        RmDprDownloadResponse,
        RmDprDownloadSuccess,
        RmDprDownloadFailure,

        /* RmDpr Save code */
        RmDprSaveRequest,
        RmDprSaveSuccess,
        RmDprSaveFailure,

        /* Risk Action Broadcast code */
        RiskActionNotification,

        /* CTCLs Download code */
        CTCLLimitsDownloadRequest,
        CTCLLimitsDownloadResponse,
        CTCLLimitsDownloadSuccess,
        CTCLLimitsDownloadFailure,

        /* CTCLs Save code */
        CTCLLimitsSaveRequest,
        CTCLLimitsSaveSuccess,
        CTCLLimitsSaveFailure,

        /* User Status code */
        GetUserStatusRequest,
        UserStatusResponse,
        UserStateChangeToIdleRequest,
        UserStateChangeToIdleSuccess,
        UserStateChangeToActiveRequest,
        UserStateChangeToActiveSuccess,
        UserStateChangeFailure,

        /*Strategy State*/
        GetStrategyStatusRequest,
        StrategyStateChangeToPauseRequest,
        StrategyStateChangeToPlayRequest,
        StrategyStateChangedSuccess,
        StrategyStateChangedFailure,
        StrategyStartedState,
        StrategyPausedState,
        
        /* BanScripts Save code */
        SaveBanScriptsRequest,
        SaveBanScriptsFailure,
        SaveBanScriptsSuccess,

        /* BanScripts Download code */
        DownloadBanScriptsRequest,
        DownloadBanScriptsResponse,
        DownloadBanScriptsFailed,
        DownloadBanScriptsSuccess,
        
        /// <summary>
        /// These three members are still counted on from 5000, so they are the last values before
        /// the jump to 5100 and must stay below it; adding members above this point pushes the run
        /// toward 5100.
        /// </summary>
        UploadContractFileStart,
        UploadContractFile,
        UploadContractFileEnd,

        /*Strategies*/
        StrategiesDownloadRequest = 5100,
        StrategiesDownloadResponse,

        /* Logicset code */
        LogicsetDownloadRequest = 6000,
        LogicsetDownloadFailure,
        LogicsetDownloadBegin,
        LogicsetDownloadEnd,

        /* Logicset Add/Mod/Del code */
        LogicsetAddRequest = 7001,
        LogicsetModifyRequest,
        LogicsetDelRequest,
        LogicsetStartRequest,
        LogicsetPauseRequest,
        /// <summary>
        /// Failure and success blocks restart at 7011 and 7021, leaving room for up to ten
        /// requests; a sixth request added after LogicsetPauseRequest (7005) is still safe, but an
        /// eleventh would collide with 7011.
        /// </summary>
        LogicsetAddFailure = 7011,
        LogicsetModifyFailure,
        LogicsetDelFailure,
        LogicsetStartFailure,
        LogicsetPauseFailure,
        LogicsetAddSuccess = 7021,
        LogicsetModifySuccess,
        LogicsetDelSuccess,
        LogicsetVirtualAddSuccess,
        LogicsetStartSuccess,
        LogicsetPauseSuccess,
        /// <summary>
        /// LogicsetUpdated continues the success run and takes 7027.
        /// </summary>
        LogicsetUpdated,

        /*trade download*/
        TradeDownloadRequest = 8000,
        TradeDownloadFailure,

        /*badla download*/
        BadlaDownloadRequest,
        BadlaDownloadFailure,

        HeartBeat = 9000
    }

    /// <summary>
    /// Values in the comments name the order-entry state codes the server maps from; the C# values
    /// differ from them, so rejected is 8 here while the matching order-entry state is 06.
    /// </summary>
    public enum OrderStatus
    {
        NewOrder = 1                                        /* OE    -> 01, Server -> Algo */,
        OrderConfirmed = 2                                        /* OE    -> 02, Server -> Algo */,
        ModifyRequested = 3                                        /* Algo  -> 03, Server -> Algo */,
        CancelRequested = 4                                        /* Algo  -> 04, Server -> Algo */,
        CancelConfirmed = 5                                        /* OE    -> 05, Server -> Algo */,
        Order2LCancelConfirmed = 6                                        /* Order for 2nd leg of a strategy is cancelled, Server->Algo */,
        Order3LCancelConfirmed = 7                                        /* Order for 3rd leg of a strategy is cancelled, Server->Algo */,
        OrderRejected = 8                                        /* OE    -> 06, Server -> Algo */,
        ModifyRejected = 9                                        /* OE    -> 07, Server -> Algo */,
        CancelRejected = 10                                        /* OE    -> 08, Server -> Algo */,
        OrderModified = 11                                        /* OE    -> 09, Server -> Algo */,

        PartiallyFilled = 12                                        /* OE    -> OE, Server -> Algo */,
        CompletelyFilled = 13                                        /* OE    -> OE, Server -> Algo */,

        Downloaded = 14                                        /* DB    -> DB , Server -> Algo */,

        SendHeartBeatToExchange = 15                                        /* This Should not  Server -> Algo */,
        FreezeResponse = 16                                       /* Received For Limit Freeze Quantity  */,
        ModifyReceivedByExchangeConfirmed = 17                     /* Received when It's in Modify Requested state and Exchange/OE sends ACKNOWLEDGE(12) in order */,
        CancelReceivedByExchangeConfirmed = 18                     /* Received when It's in Cancel Requested state and Exchange/OE sends ACKNOWLEDGE(12) in order */,
        /// <summary>
        /// The comment on this member reaches the next line through a % continuation inside one
        /// block comment.
        /// </summary>
        LogoffFromExchange = 19,                   /* If Server receives LOGOFF_SUCCESS/LOGOFF_FAILURE then all orders in Internal_NEW or Internal_NEW_DOWNLOADED State 
                                                      % will be updated to this state. */

        /* For PreOpen Orders */
        PreopenNew = 25,
        PreopenConfirmed = 26,
        PreopenRejected = 28,
        PreopenModifyRequested = 31,
        PreopenModifyConfirmed = 32,
        PreopenModifyRejected = 33,
        PreopenCancelRequest = 34,
        PreopenCancelConfirmed = 35,
        PreopenCancelRejected = 36,

    }

    /// <summary>
    /// Success is 0, so a default-initialised value reads as success; any failure must be set
    /// explicitly.
    /// </summary>
    public enum LoginErrorCode
    {
        Success = 0,
        AuthenticationError = 1,
        ProtocolError = 2,
        UserNotFoundError = 3,
        UserPasswordMismatch = 4,
        UserPasswordExpired = 5,
        AlreadyUsedPassword = 6,
        SqlConnectionError = 7,
        SqlQueryError = 8,
        UnknownError = 9,
    };

    /// <summary>
    /// Values are sparse and fixed to the codes received, so new members need their own explicit
    /// value.
    /// </summary>
    public enum ReasonCode
    {
        Exercise = 2,
        PositionLiquidation = 3,
        ExplSecurity = 4,
        Security = 5,
        Broker = 6,
        Branch = 7,
        User = 8,
        Participant = 9,
        CounterParty = 10,
        OrderNumber = 11,
        AuctionNumber = 15,
        PriceFreeze = 17,
        QuantityFreeze = 18,
        Contract = 20,
        InvalidExpl = 29,
        ExerciseModeMismatch = 30,
        ExPlNumber = 31,
    };

    /// <summary>
    /// Pack = 1 removes padding so the struct matches a byte-exact layout when marshalled; the
    /// header is 2+2+2+4+4 = 14 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public struct StOrderHeader
    {
        public short _checksum;
        public short _length;
        public short _msgType;
        public int _errorCode;/*should be 0 in requests for MSB Exchange*/
        public int _time;/*should send 0 as time while sending requests*/
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public struct StOrderEntry
    {
        /// <summary>
        /// The header comes first so the message type and length can be read before the rest of the
        /// packet.
        /// </summary>
        public StOrderHeader Header;
        public int Exchange;
        public Int64 OrderId;
        /// <summary>
        /// Fixed-size arrays must hold exactly SizeConst elements when marshalled; a shorter or
        /// null array does not fill the layout, so callers pad to 11, 4, 4 and 64.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public char[] UserId;
        public char Validity;// Validity Type : Day,IOC,GTC,GTD
        public char FirmType;// Participant type of firm (refer to exchange for values)
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public char[] ProdType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public char[] OrderType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public char[] Symbol;
        public int Token;
        /// <summary>
        /// The side is carried as a character code rather than an enum, so the values in this
        /// comment are what is written.
        /// </summary>
        public char OrdSide;// 81 for bid, 90 for ask
        public int InitQty;
        public int Price;
        public int DiscQty;
    }

    /// <summary>
    /// Sequential with Pack = 1 fixes each field at its declared offset; reordering or changing a
    /// field type changes the layout and must be matched on the other side.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public struct StOrderRequest
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public char[] _UserID;
        public uint _Exchange;
        public uint _Strategy;
        public uint _Token;
        public Int64 _RefId;
        public Int64 _UniqueClientId;
        /// <summary>
        /// Declared as double while other identifiers are integers, so the exchange order number is
        /// limited to what a double holds exactly.
        /// </summary>
        public double _ExchangeOrderId;
        public ushort _Status;
        /// <summary>
        /// Prices are integers here, so they carry an implied scaling rather than decimals.
        /// </summary>
        public Int64 _OrderPrice;

        public uint _OrderQty;
        public uint _DisclosedQty;
        public char _OrderType;
        public uint _Time_sec;
        public uint _Timeusec;
        public uint _TTQ;
        public char _ExecutionType;

        /// <summary>
        /// The 2L and 3L groups carry the second and third legs of a strategy order, matching the
        /// leg cancel states in OrderStatus; single-leg orders leave them as zero.
        /// </summary>
        public uint _Token2L;
        public char _OrderType2L;
        public Int64 _OrderPrice2L;
        public uint _OrderQty2L;
        public uint _DisclosedQty2L;

        public uint _Token3L;
        public char _OrderType3L;
        public Int64 _OrderPrice3L;
        public uint _OrderQty3L;
        public uint _DisclosedQty3L;
    }

}
