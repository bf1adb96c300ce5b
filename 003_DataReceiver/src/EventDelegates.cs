/*
 * Callback signatures for handlers receiving an OHLC record or a string.
 */
using System;

namespace DataReceiver
{
    public delegate void OhlcEvent(CortexUtility.StOhlc cyfvOhcl);
    public delegate void StringEventhandler(String cyfvString);
}
