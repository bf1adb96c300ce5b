/*
 * Gives numeric exchange error codes names, so code holding a raw code can compare it against,
 * switch on or print a member instead of a bare number. Every member has an explicit value, so
 * values do not depend on declaration order, and the members fall into separate numeric bands
 * (around 100, a few in the hundreds and 8000s, about 16000 to 17045, and 4500001 upward). Nothing
 * is computed here; the enum is a lookup table for other code to cast into.
 */
namespace quarovel
{
    /// <summary>
    /// The underlying type is the default int, and every value shown fits in it. Casting an int
    /// that has no member here still succeeds but yields an unnamed value: (ExchangeErrorCode)16001
    /// prints as "16001", not as a name. Enum.IsDefined can tell named codes from gaps before
    /// relying on ToString.
    /// </summary>
    public enum ExchangeErrorCode
    {
        /// <summary>
        /// Declared first but numerically larger than the 101 to 110 block below. Because each
        /// value is explicit, reordering lines changes nothing, while Enum.GetValues returns
        /// members sorted by value rather than in source order.
        /// </summary>
        OrderAdapterNotReady = 1001,
        /// <summary>
        /// Members 101 through 110 form a contiguous run of ten values. A range check such as code
        /// &gt;= 101 &amp;&amp; code &lt;= 110 matches exactly these members, whereas 111 is not
        /// named.
        /// </summary>
        InvalidExchange = 101,
        InvalidOrderType = 102,
        InvalidOrderPrice = 103,
        InvalidOrderQuantity = 104,
        InvalidMinDisclosedQuantity = 105,
        InvalidToken = 106,
        InvalidExecutionType = 107,
        InvalidExOrderNumber = 108,
        PriceQuantityUnchanged = 109,
        /// <summary>
        /// The name is used as it stands; ToString and Enum.Parse work on these exact spellings, so
        /// renaming any member changes the text that logging or parsing code sees.
        /// </summary>
        InvalidTtqForModification = 110,
        /// <summary>
        /// These four values (293, 509, 8049, 8485) lie outside both the low block and the 16000
        /// band, so range checks on the bands do not cover them.
        /// </summary>
        InvalidInstrumentType = 293,
        OrderNumberInvalid = 509,
        OrderCancelInitiatorAucNotAllowed = 8049,
        AuctionNumberInvalid = 8485,
        /// <summary>
        /// Start of the 16000 band. It is sparse: 16001 and 16002 have no member, so a cast of
        /// either gives an unnamed value and must be handled by any switch through its default
        /// case.
        /// </summary>
        MarketClosed = 16000,
        OeBadTransCode = 16003,
        UserAlreadySignedOn = 16004,
        InvalidSignoff = 16005,
        InvalidSignon = 16006,
        DuplicateReportRequest = 16011,
        ErrInvalidSymbol = 16012,
        NotYourOrder = 16014,
        NotYourFill = 16015,
        InvalidFillNumber = 16016,
        StockNotFound = 16019,
        SecurityNotAvailable = 16035,
        BrokerNotFound = 16041,
        UserNotFound = 16042,
        DuplicateRecord = 16043,
        OrderModified = 16044,
        StockSuspended = 16049,
        ChangeExpiredPassword = 16053,

        ErrInvalidBranch = 16054,
        OeProgramError = 16056,
        /// <summary>
        /// The member name is spelled exactly as written, and Enum.Parse is case- and
        /// spelling-sensitive, so parsing any other spelling of this name throws unless TryParse is
        /// used.
        /// </summary>
        DupTrdCxlReques = 16086,
        ErrInvalidBuyerUserId = 16098,
        ErrInvalidSellerUserId = 16099,
        OeSystemError = 16104,
        ErrInvalidUserId = 16148,
        ErrInvalidTraderId = 16154,
        OeAtoInOpen = 16169,
        DupRequest = 16198,
        OnlyCpAllowed = 16227,
        SlMitNtNotAllowedPclose = 16228,
        GtcGtdOrdNotAllowedPclose = 16229,
        OeContModNotAllowed = 16230,
        TrdContModNotAllowed = 16231,
        /// <summary>
        /// These two values, 16706 and 16708, are declared among members in the 16200s. Source
        /// position has no effect, but anyone scanning for the highest 16000-band code should not
        /// stop at the last line of the block.
        /// </summary>
        PartialOrderReject = 16706,
        PartialQuickOrderCancellReject = 16708,

        StrProPartisipantInvalid = 16233,
        OeDiffTrdModVol = 16251,

        /// <summary>
        /// From 16278 to 16285 the values run without gaps, and 16315 through 16330 below are also
        /// contiguous; elsewhere in this band most neighbours differ by more than one.
        /// </summary>
        RecordNotFound = 16273,
        OeMarketsClosed = 16278,
        OeSecurityNotAdmitted = 16279,
        OeSecurityMatured = 16280,
        OeSecurityExpelled = 16281,
        OeIssuedCapExceeds = 16282,
        OePriceNotMult = 16283,
        OePriceExceedsDayMinMax = 16284,
        OeIsNotActive = 16285,
        SystemWrongState = 16300,
        OeAuctionPending = 16303,

        OeQtyFreezeCanceled = 16307,
        OePriceFreezeCan = 16308,
        OeSolPeriodOver = 16311,
        OeCompPeriodOver = 16312,
        OeAucPeriodGreater = 16313,
        /// <summary>
        /// 16314 is skipped before this member, so the run that follows starts at 16315 and ends at
        /// 16330.
        /// </summary>
        OeLimitTrigger = 16315,
        OeTriggerPriceNotMult = 16316,
        OeNoAonAttrib = 16317,
        OeNoMfAttrib = 16318,
        OeNoAonInAttrib1 = 16319,
        OeNoMfAttrib1 = 16320,
        OeMfGreaterDisc = 16321,
        OeMfNotMult = 16322,
        OeMfGreaterOriginal = 16323,
        OeDiscGreaterOriginal = 16324,
        OeDiscNotMult = 16325,
        OeGtdGreater = 16326,
        OeQuantityGeraterRl = 16327,
        OeQuantityNotMultRl = 16328,
        OeBrokerNotPermitted = 16329,
        OeSecuritySuspended = 16330,

        OeBranchLimitExceeded = 16333,
        OeOrdToBeCancelledChanged = 16334,
        OeOrdCannotCancelled = 16344,
        OeInitOrdCancel = 16345,
        OeOrdCannotModify = 16346,

        ErrTradingNotAllowed = 16348,
        OeNegotiatedTradeRejected = 16357,
        ChgStExists = 16363,
        OeSecurityInPreopen = 16369,
        OeInqNotAllowed = 16372,
        OeSecurityIneligible = 16387,

        TurnoverLimitNotProvided = 16392,
        FirmLevelLimitBreached = 16419,
        StopLossOrderNotAllowedPreOpen = 16442,
        OrderValueExceedOrderLimitValue = 16443,
        /// <summary>
        /// The largest 16000-band value that is declared among its neighbours; the separate 17045
        /// member below sits above the band and is reached only by its own explicit value.
        /// </summary>
        QuantityLessThanMinimumLot = 16556,


        //Error codes from IML, for negative responses on orders
        SingleOrderQuantityLimited = 17045,

        //Exchange Error codes
        User_not_found = 4500001 ,
        /// <summary>
        /// From here values start at 4500001, far above the 16000 band, and still fit in int, whose
        /// maximum is 2147483647. The space before each comma is ignored by the compiler.
        /// </summary>
        Brokerage_Firm_code_not_found = 4500002 ,
        Session_inactive = 4500003 ,
        Session_halted = 4500004 ,
        Error_performing_operation = 4500005 ,
        Insufficient_rights_to_perform_operation = 4500006 ,
        Wrong_account_Cannot_perform_operation = 4500007 ,
        Insufficient_rights_to_perform_order_deletion = 4500008 ,
        Operations_with_orders_are_blocked_for_the_firm_by_the_Clearing_Centre = 4500009 ,
        Insufficient_funds_to_reserve = 4500010 ,
        Options_premium_exceeds_the_limit_allowed = 4500012 ,
        Total_amount_of_positions_exceeds_the_market_limit = 4500013 ,
        Order_not_found = 4500014 ,
        Unable_to_add_order_prohibited_by_the_Trading_Administrator = 4500025 ,
        Unable_to_open_position_prohibited_by_Trading_Administrator = 4500026 ,
        Unable_to_open_short_position_prohibited_by_Trading_Administrator = 4500027 ,
        Unable_to_perform_operation_insufficient_rights = 4500028 ,
        Matching_order_for_the_same_account_ITN_is_not_allowed = 4500031 ,
        Trade_price_exceeds_the_limit_allowed = 4500032 ,
        Operations_with_orders_are_blocked_for_this_firm_by_the_Clearing_Administrator = 4500033 ,
        Cannot_perform_operation_wrong_client_code = 4500034 ,
        Invalid_input_parameters = 4500035 ,
        Cannot_perform_operation_wrong_underlying = 4500036 ,
        Multi_leg_orders_cannot_be_moved = 4500037 ,
        Negotiated_orders_cannot_be_moved = 4500038 ,
        Price_is_not_a_multiple_of_the_tick_size = 4500039 ,
        Unable_to_add_Negotiated_order_counterparty_not_found = 4500040 ,
        Users_trading_rights_have_expired_or_are_not_valid_yet = 4500041 ,
        Operations_are_prohibited_by_Chief_Trader_of_Clearing_Firm = 4500042 ,
        Clearing_Firms_Chief_Trader_flag_not_found_for_this_firm = 4500044 ,
        Unable_to_add_Negotiated_orders_no_RTS_code_found_for_this_firm = 4500045 ,
        Only_Negotiated_orders_are_allowed_for_this_security = 4500046 ,
        There_was_no_trading_in_this_security_during_the_session_specified = 4500047 ,
        This_security_is_being_delivered_Only_Negotiated_orders_from_all_Brokerage_Firms_within_the_same_Clearing_Firm_are_allowed = 4500048 ,
        Unable_to_add_Negotiated_order_a_firm_code_must_be_specified = 4500049 ,
        /// <summary>
        /// C# requires member names to be unique even when meanings overlap, so a repeated
        /// description carries its value as a suffix. Enum.Parse("Order_not_found") returns
        /// 4500014, and only "Order_not_found_4500050" yields 4500050.
        /// </summary>
        Order_not_found_4500050 = 4500050 ,
        Error_setting_input_parameter_amount_too_large = 4500053 ,
        Unable_to_perform_operation_exceeded_operations_quota_for_this_client = 4500054 ,
        Unable_to_perform_operations_using_this_logincode_pair_insufficient_rights_Please_contact_the_Trading_Administrator = 4500056 ,
        Unable_to_connect_to_the_Exchange_server_insufficient_rightsPlease_contact_the_Trading_Administrator = 4500057 ,
        Unable_to_add_orders_without_verifying_client_funds_sufficiency_insufficient_rights = 4500058 ,
        Auction_halted_for_all_risknetting_instruments = 4500060 ,
        Trading_halted_in_all_risknetting_instruments = 4500061 ,
        Trading_halted_on_the_MOEX_Derivatives_Market = 4500062 ,
        Auction_halted_in_all_risk_netting_instruments_with_this_underlying = 4500063 ,
        Trading_halted_in_all_risk_netting_instruments_with_this_underlying = 4500064 ,
        Trading_halted_on_all_boards_in_all_securities_with_this_underlying = 4500065 ,
        Trading_halted_in_this_risk_netting_instrument = 4500066 ,
        Unable_to_open_positions_in_this_risk_netting_instrument_prohibited_by_the_Trading_Administrator = 4500067 ,
        Unable_to_add_orders_for_all_risk_netting_instruments_prohibited_by_the_Brokerage_Firm = 4500068 ,
        Unable_to_add_orders_for_all_risk_netting_instruments_prohibited_by_the_Chief_Trader = 4500069 ,
        Trading_operation_is_not_supported = 4500070 ,
        Position_size_exceeds_the_allowable_limit = 4500071 ,
        Order_is_being_moved = 4500072 ,
        Aggregated_buy_order_quantity_exceeds_the_allowable_limit = 4500073 ,
        Aggregated_sell_order_quantity_exceeds_the_allowable_limit = 4500074 ,
        Collateral_calculation_parameters_are_being_changed_by_the_Trading_Administrator = 4500200 ,
        /// <summary>
        /// Nine members, 4500200 through 4500208, share one description; the first has no suffix
        /// and the other eight end in their own value. A check for this condition by name has to
        /// accept all nine, or test the numeric range 4500200 to 4500208 instead.
        /// </summary>
        Collateral_calculation_parameters_are_being_changed_by_the_Trading_Administrator_4500201 = 4500201 ,
        Collateral_calculation_parameters_are_being_changed_by_the_Trading_Administrator_4500202 = 4500202 ,
        Collateral_calculation_parameters_are_being_changed_by_the_Trading_Administrator_4500203 = 4500203 ,
        Collateral_calculation_parameters_are_being_changed_by_the_Trading_Administrator_4500204 = 4500204 ,
        Collateral_calculation_parameters_are_being_changed_by_the_Trading_Administrator_4500205 = 4500205 ,
        Collateral_calculation_parameters_are_being_changed_by_the_Trading_Administrator_4500206 = 4500206 ,
        Collateral_calculation_parameters_are_being_changed_by_the_Trading_Administrator_4500207 = 4500207 ,
        Collateral_calculation_parameters_are_being_changed_by_the_Trading_Administrator_4500208 = 4500208 ,
        Unable_to_add_order_prohibited_by_Clearing_Administrator = 4500310 ,
        Unable_to_open_position_prohibited_by_Clearing_Administrator = 4500311 ,
        Unable_to_open_short_position_prohibited_by_Clearing_Administrator = 4500312 ,
        Unable_to_add_orders_in_the_client_account_prohibited_by_the_Trader = 4500314 ,
        Unable_to_open_position_in_the_client_account_prohibited_by_the_Trader = 4500315 ,
        Unable_to_open_short_position_in_the_client_account_prohibited_by_the_Trader = 4500316 ,
        Amount_of_buysell_orders_exceeds_the_limit_allowed = 4500317 ,
        Unable_to_add_order_for_the_client_account_client_does_not_have_a_deposit_account_for_settlement_of_Money_Market_securities_Prohibited_by_Clearing_Administrator = 4500318 ,
        Amount_of_active_orders_exceeds_the_limit_allowed_for_the_client_account_for_this_security = 4500320 ,
        Insufficient_client_funds = 4500332 ,
        Insufficient_Brokerage_Firm_funds = 4500333 ,
        Insufficient_Clearing_Firm_funds = 4500334 ,
        Unable_to_buy_amount_of_securities_exceeds_the_limit_set_for_the_client = 4500335 ,
        Unable_to_buy_amount_of_securities_exceeds_the_limit_set_for_the_Brokerage_Firm = 4500336 ,
        Unable_to_sell_amount_of_securities_exceeds_the_limit_set_for_the_client = 4500337 ,
        Unable_to_sell_amount_of_securities_exceeds_the_limit_set_for_the_Brokerage_Firm = 4500338 ,
        Trading_restricted_while_intraday_clearing_is_in_progress = 4500380 ,
        Trading_restricted_while_intraday_clearing_is_in_progress_cannot_delete_orders = 4500381 ,
        Trading_restricted_while_intraday_clearing_is_in_progress_cannot_move_orders = 4500382 ,
        /// <summary>
        /// Same description as 4500332 and 4500334 above but a different value; comparing against
        /// Insufficient_client_funds alone would miss 4500680.
        /// </summary>
        Insufficient_client_funds_4500680 = 4500680 ,
        Insufficient_Clearing_Firm_funds_4500681 = 4500681 ,
        /// <summary>
        /// The second high band begins at 4504000. Its first two members reuse earlier descriptions
        /// with a suffix, so the unsuffixed Invalid_input_parameters stays 4500035.
        /// </summary>
        Invalid_input_parameters_4504000 = 4504000 ,
        Unable_to_perform_operation_insufficient_rights_4504001 = 4504001 ,
        Unable_to_change_trading_limit_for_the_client_no_active_trading_sessions = 4504002 ,
        Unable_to_change_trading_limit_for_the_client_client_code_not_found = 4504004 ,
        Unable_to_change_the_trading_limit_for_the_client_insufficient_funds = 4504005 ,
        Unable_to_set_trading_limit_for_the_client_error_performing_operation = 4504006 ,
        /// <summary>
        /// Eight members from 4504006 to 4504013 share one description, the first without a suffix.
        /// A single numeric range covers all of them where matching by name would need eight cases.
        /// </summary>
        Unable_to_set_trading_limit_for_the_client_error_performing_operation_4504007 = 4504007 ,
        Unable_to_set_trading_limit_for_the_client_error_performing_operation_4504008 = 4504008 ,
        Unable_to_set_trading_limit_for_the_client_error_performing_operation_4504009 = 4504009 ,
        Unable_to_set_trading_limit_for_the_client_error_performing_operation_4504010 = 4504010 ,
        Unable_to_set_trading_limit_for_the_client_error_performing_operation_4504011 = 4504011 ,
        Unable_to_set_trading_limit_for_the_client_error_performing_operation_4504012 = 4504012 ,
        Unable_to_set_trading_limit_for_the_client_error_performing_operation_4504013 = 4504013 ,
        Unable_to_change_parameters_no_active_trading_sessions = 4504014 ,
        Unable_to_change_parameters_client_code_not_found = 4504015 ,
        Unable_to_change_parameters_underlyings_code_not_found = 4504016 ,
        Unable_to_set_trading_limit_for_the_client_amount_too_large = 4504017 ,
        /// <summary>
        /// This suffixed member belongs to the same description as the 4500200 to 4500208 run but
        /// lies in the 4504000 band, so the numeric range check for that run does not include it.
        /// </summary>
        Collateral_calculation_parameters_are_being_changed_by_the_Trading_Administrator_4504018 = 4504018 ,
        Unable_to_set_requested_amount_of_pledged_funds_for_Clearing_Firm_insufficient_amount_of_free_funds = 4504021 ,
        Unable_to_set_requested_amount_of_funds_for_Clearing_Firm_insufficient_amount_of_free_funds = 4504022 ,
        Unable_to_change_trading_limit_for_the_Brokerage_Firm_no_active_trading_sessions = 4504023 ,
        Unable_to_change_trading_limit_for_the_Brokerage_Firm_the_Brokerage_Firm_is_not_registered_for_trading = 4504024 ,
        Unable_to_set_requested_amount_of_pledged_funds_for_the_Brokerage_Firm_insufficient_amount_of_free_funds_in_the_Clearing_Firm = 4504025 ,
        Unable_to_set_requested_amount_of_funds_for_the_Brokerage_Firm_insufficient_amount_of_free_funds_in_the_balance_of_the_Separate_Account = 4504026 ,
        Unable_to_set_requested_amount_of_pledged_funds_for_the_Clearing_Firm_insufficient_amount_of_pledged_funds_in_the_balance_of_the_Separate_Account = 4504027 ,
        Unable_to_set_requested_amount_of_funds_for_the_Brokerage_Firm_insufficient_amount_of_free_funds_in_the_Clearing_Firm = 4504028 ,
        Unable_to_change_parameters_for_the_Brokerage_Firm_no_active_sessions = 4504030 ,
        Unable_to_change_parameters_for_the_Brokerage_Firm_Brokerage_Firm_code_not_found = 4504031 ,
        Unable_to_change_parameters_for_the_Brokerage_Firm_underlyings_code_not_found = 4504032 ,
        Unable_to_change_parameters_for_the_Brokerage_Firm_insufficient_rights_to_trade_this_underlying = 4504033 ,
        Transfer_of_pledged_funds_from_the_Separate_account_is_prohibited = 4504034 ,
        Transfer_of_collateral_is_prohibited = 4504035 ,
        Unable_to_change_Brokerage_Firm_limit_on_risk_netting_no_active_sessions = 4504040 ,
        Unable_to_change_Brokerage_Firm_limit_on_risk_netting_Brokerage_Firm_is_not_registered_for_trading = 4504041 ,
        Unable_to_change_Brokerage_Firm_limit_on_risk_netting_Brokerage_Firm_code_not_found = 4504042 ,
        Unable_to_change_Brokerage_Firm_limit_on_risk_netting_error_performing_operation = 4504043 ,
        Unable_to_change_Brokerage_Firm_limit_on_risk_netting_error_performing_operation_4504044 = 4504044 ,
        Unable_to_delete_Brokerage_Firm_limit_on_risk_netting_error_performing_operation_4504045 = 4504045 ,
        Unable_to_remove_Chief_Traders_restriction_on_trading_in_risk_netting_instruments_insufficient_rights = 4504046 ,
        Unable_to_process_the_exercise_request_restricted_by_the_Chief_Trader = 4504050 ,
        Unable_to_process_the_exercise_request_restricted_by_the_Brokerage_Firm = 4504051 ,
        Unable_to_process_the_exercise_request_wrong_client_code_andor_security = 4504052 ,
        Unable_to_process_the_exercise_request_cannot_delete_orders_during_the_intraday_clearing_session = 4504053 ,
        Unable_to_process_the_exercise_request_cannot_change_orders_during_the_intraday_clearing_session = 4504054 ,
        Unable_to_process_the_exercise_request_order_number_not_found = 4504055 ,
        Unable_to_process_the_exercise_request_insufficient_rights = 4504060 ,
        Unable_to_process_the_exercise_request_deadline_for_submitting_requests_has_passed = 4504061 ,
        Unable_to_process_the_exercise_request_client_code_not_found = 4504062 ,
        Unable_to_process_the_exercise_request_request_not_found = 4504063 ,
        /// <summary>
        /// Suffixed because its description repeats 4504060; the two values stay distinct members.
        /// </summary>
        Unable_to_process_the_exercise_request_insufficient_rights_4504064 = 4504064 ,
        Unable_to_process_the_exercise_request_option_contract_not_found = 4504065 ,
        Unable_to_process_the_exercise_request_request_to_disable_automatic_exercise_may_only_be_submitted_on_the_options_expiration_date = 4504066 ,
        Unable_to_process_the_exercise_request_error_performing_operation = 4504067 ,
        Unable_to_process_the_exercise_request_error_performing_operation_4504068 = 4504068 ,
        Unable_to_process_the_exercise_request_error_performing_operation_4504069 = 4504069 ,
        Unable_to_process_the_exercise_request_insufficient_amount_of_positions_in_the_client_account = 4504070 ,
        /// <summary>
        /// The members from 4504090 to 4504099 have short names without a leading operation
        /// description, unlike the long names around them.
        /// </summary>
        No_active_sessions = 4504090 ,
        Client_code_not_found = 4504091 ,
        Underlyings_code_not_found = 4504092 ,
        Futures_contract_not_found = 4504093 ,
        Futures_contract_does_not_match_the_selected_underlying = 4504094 ,
        Partial_selection_of_futures_contracts_not_accepted_underlying_flag_set_For_all = 4504095 ,
        Unable_to_remove_limit_no_limit_set = 4504096 ,
        Unable_to_remove_the_Chief_Traders_restriction_cannot_be_removed_by_Brokerage_Firm_trader = 4504097 ,
        Security_not_found_in_the_current_trading_session = 4504098 ,
        Both_securities_must_have_the_same_underlying = 4504099 ,
        Exercise_date_of_the_near_leg_of_a_multi_leg_order_must_not_be_later_than_that_of_the_far_leg = 4504100 ,
        Unable_to_make_a_multi_leg_order_lots_are_different = 4504101 ,
        No_position_to_move = 4504102 ,
        The_FOK_order_has_not_been_fully_matched = 4504103 ,
        Anonymous_repo_order_must_contain_a_repo_type = 4504104 ,
        Order_containing_a_repo_type_is_restricted_in_this_multi_leg_order = 4504105 ,
        Multi_leg_orders_can_be_added_only_on_the_Money_Market = 4504106 ,
        This_procedure_is_not_eligible_for_adding_orders_for_multi_leg_securities = 4504107 ,
        Unable_to_trade_risk_netting_instruments_in_T0_insufficient_rights = 4504108 ,
        Rate_swap_price_is_not_a_multiple_of_the_tick_size = 4504109 ,
        The_near_leg_price_differs_from_the_settlement_price = 4504110 ,
        The_rate_swap_price_exceeds_the_limit_allowed = 4504111 ,
        Unable_to_set_restrictions_for_multi_leg_futures = 4504112 ,
        Unable_to_transfer_funds_between_Brokerage_Firm_accounts_no_active_sessions = 4504115 ,
        Unable_to_transfer_funds_between_Brokerage_Firm_accounts_the_donor_Brokerage_Firm_is_not_registered_for_trading = 4504116 ,
        Unable_to_transfer_funds_between_Brokerage_Firms_the_receiving_Brokerage_Firm_is_not_registered_for_trading = 4504117 ,
        Broker_Firm_does_not_have_sufficient_amount_of_free_funds = 4504118 ,
        Brokerage_Firm_does_not_have_sufficient_amount_of_collateral = 4504119 ,
        Insufficient_amount_of_free_funds_in_the_balance_of_the_Separate_account = 4504120 ,
        Insufficient_amount_of_collateral_in_the_balance_of_the_Separate_Account = 4504121 ,
        Clearing_Firm_does_not_have_sufficient_amount_of_free_funds = 4504122 ,
        /// <summary>
        /// The suffix separates this member from 4504119, whose name is otherwise identical;
        /// 4504124 and 4504131 below follow the same rule against the unsuffixed
        /// Brokerage_Firm_code_not_found at 4500002.
        /// </summary>
        Brokerage_Firm_does_not_have_sufficient_amount_of_collateral_4504123 = 4504123 ,
        Brokerage_Firm_code_not_found_4504124 = 4504124 ,
        Unable_to_transfer_funds_between_accounts_of_different_Clearing_Firms = 4504125 ,
        Unable_to_transfer_error_while_transferring = 4504126 ,
        /// <summary>
        /// Differs from Broker_Firm_does_not_have_sufficient_amount_of_free_funds (4504118) in the
        /// first word and from other members in letter case, so no suffix was needed; Enum.Parse
        /// with ignoreCase set to true still matches a single member here.
        /// </summary>
        Brokerage_firm_does_not_have_sufficient_amount_of_free_funds = 4504128 ,
        Insufficient_amount_of_free_funds_in_the_balance_of_the_Separate_Account = 4504129 ,
        Clearing_Firm_does_not_have_sufficient_amount_of_free_funds_4504130 = 4504130 ,
        Brokerage_Firm_code_not_found_4504131 = 4504131 ,
        Unable_to_withdraw_error_in_withdrawal_logic = 4504132 ,
        No_requests_to_cancel = 4504133 ,
        Brokerage_Firm_does_not_have_sufficient_amount_of_funds = 4504134 ,
        Clearing_firm_does_not_have_sufficient_amount_of_funds = 4504135 ,
        Prohibited_to_transfer_pledged_funds = 4504136 ,
        Brokerage_Firm_does_not_have_sufficient_amount_of_pledged_funds = 4504137 ,
        Unable_to_transfer_position_not_found = 4504140 ,
        Unable_to_transfer_insufficient_number_of_open_positions = 4504141 ,
        Cannot_transfer_positions_from_the_client_account_to_an_account_with_a_different_ITN = 4504142 ,
        Unable_to_transfer_position_the_Brokerage_Firms_specified_belong_to_different_Clearing_Firms = 4504143 ,
        /// <summary>
        /// The name is used exactly as it stands and carries no meaning in the code itself.
        /// </summary>
        Cannot_transfer_positions_to_XXYY000_Brokerage_Firm_account = 4504144 ,
        Unable_to_transfer_positions_for_the_selected_Brokerage_Firm_restricted_by_the_Trading_Administrator = 4504145 ,
        Transferring_positions_in_the_selected_securities_is_prohibited = 4504146 ,
        /// <summary>
        /// The highest value declared, 4504147. The trailing comma is legal in a C# enum, so a
        /// member can be added after it without changing this line.
        /// </summary>
        Option_contract_not_found = 4504147 ,

    }
}
