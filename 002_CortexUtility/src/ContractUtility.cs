/*
 * Finds a contract's dictionary key by matching its fields, with the match rules chosen by the
 * series text. Series exactly "EQ" needs only the same symbol and series. A series starting with
 * "OPT" also needs the stored expiry to contain the given expiry, an equal strike and an equal
 * option type. One starting with "FUT" needs symbol, series and expiry. The first match in
 * dictionary enumeration order is returned; 0 comes back when nothing matches or the series fits
 * none of the three.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CortexUtility
{
    public static class ContractUtility
    {
        public static int ReturnContractKey(Dictionary<int, StContract> cfvContractsDic, string cyfvSymbol, string cyfvSeries,
                                   string cyfvExpiry, int cyfvStrikePrice, string cyfvOptionType)
        {
            var rtvContractKey = 0; // Holds return value

            // A null series fails this test and then throws NullReferenceException at the
            // StartsWith call below.
            if (cyfvSeries == "EQ") // EQUITY
            {
                // Lets match EQUITY files and return EQUITY token if the criteria meets
                foreach (var pair in from pair in cfvContractsDic
                                     where pair.Value.Symbol == cyfvSymbol && pair.Value.Series == cyfvSeries
                                     select pair)
                {
                    rtvContractKey = pair.Key;
                    return rtvContractKey;
                }

            }
            else if (cyfvSeries.StartsWith("OPT", StringComparison.Ordinal)) // OPTIONS
            {
                // Expiry is a substring test, so a short expiry text matches every stored expiry
                // that contains it.
                foreach (var pair in from pair in cfvContractsDic
                                     where pair.Value.Symbol == cyfvSymbol && pair.Value.Series == cyfvSeries &&
                                           pair.Value.ExpiryDt.Contains(cyfvExpiry) && pair.Value.Strike == cyfvStrikePrice &&
                                           pair.Value.OptionTp == cyfvOptionType
                                     select pair)
                {
                    rtvContractKey = pair.Key;
                    return rtvContractKey;
                }
            }
            else if (cyfvSeries.StartsWith("FUT", StringComparison.Ordinal)) // FUTURES
            {
                // Lets match file and return FUTURES token if the criteria meets
                foreach (var pair in from pair in cfvContractsDic
                                     where pair.Value.Symbol == cyfvSymbol && pair.Value.Series == cyfvSeries && pair.Value.ExpiryDt.Contains(cyfvExpiry)
                                     select pair)
                {
                    rtvContractKey = pair.Key;
                    return rtvContractKey;
                }
            }

            return rtvContractKey;
        }

    }
}
