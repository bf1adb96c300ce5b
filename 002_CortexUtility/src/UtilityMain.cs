using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace CortexUtility
{
    public static class UtilityMain
    {
        private static readonly Random ColorRandom = new Random();

        // Returns EQUITY OR FUTURES Token depending on parameters passed
        public static int ReturnContractToken(Dictionary<int, StContract> cfvContractsDic, string cyfvSymbol, string cyfvSeries, string cyfvExpiry)
        {
            var rtvContractToken = 0; // Holds return value
            if (cyfvSeries == "EQ") // EQUITY
            {
                // Lets match EQUITY files and return EQUITY token if the criteria meets
                foreach (var pair in from pair in cfvContractsDic where pair.Value.Symbol == cyfvSymbol && pair.Value.Series.Contains(cyfvSeries) select pair)
                {
                    rtvContractToken = pair.Value.Token;
                    return rtvContractToken;
                }
            }
            else // FUTURES
            {
                // Lets match file and return FUTURES token if the criteria meets
                foreach (var pair in cfvContractsDic.Where(pair => pair.Value.Symbol == cyfvSymbol && pair.Value.Series.Contains(cyfvSeries) && pair.Value.ExpiryDt.Contains(cyfvExpiry)))
                {
                    rtvContractToken = pair.Value.Token;
                    return rtvContractToken;
                }
            }

            return rtvContractToken;
        }
// This function will return contractkey on the basis of symbol
        public static int ReturnContractKey(Dictionary<int, StContract> cfvContractsDic, string cyfvSymbol, string cyfvSeries,
                                    string cyfvExpiry)
        {
            var rtvContractKey = 0; // Holds return value
            if (cyfvSeries == "EQ")  // EQUITY
            {
                // Lets match EQUITY files and return EQUITY token if the criteria meets
                foreach (var pair in from pair in cfvContractsDic where pair.Value.Symbol == cyfvSymbol && pair.Value.Series.Contains(cyfvSeries) select pair)
                {
                    rtvContractKey = pair.Key;
                    return rtvContractKey;
                }
            }
            else   // FUTURES
            {
                // Lets match file and return FUTURES token if the criteria meets
                foreach (var pair in cfvContractsDic.Where(pair => pair.Value.Symbol == cyfvSymbol && pair.Value.Series.Contains(cyfvSeries) && pair.Value.ExpiryDt.Contains(cyfvExpiry)))
                {
                    rtvContractKey = pair.Key;
                    return rtvContractKey;
                }
            }

            return rtvContractKey;
        }

        /// <summary>
        /// This function will give the key with two parameters
        /// </summary>
        /// <param name="cfvParam1">param1</param>
        /// <param name="cfvParam2">param2</param>
        /// <returns></returns>
        public static long GenerateHashcodeFrom2Params(int cfvParam1, int cfvParam2)
        {
            // 677*911 + p1, then *911 + p2; e.g. (1,2) gives (616747+1)*911+2 = 561857430.
            // Different pairs can still give the same key.
            long returnKey = 677;
            returnKey = returnKey*911 + cfvParam1;
            returnKey = returnKey*911 + cfvParam2;

            return returnKey;
        }

        /// <summary>
        /// This function will give the key with three parameters
        /// </summary>
        /// <param name="cfvParam1">First Parameter</param>
        /// <param name="cfvParam2">Second Parameter</param>
        /// <param name="cfvParam3">Third Parameter</param>
        /// <returns></returns>
        public static long GenerateHashcodeFrom3Params(int cfvParam1, int cfvParam2, int cfvParam3)
        {
            // Same scheme with three steps; it stays within a long, since 677*911^3 is about
            // 5.1e11.
            long returnKey = 677;
            returnKey = returnKey*911 + cfvParam1;
            returnKey = returnKey*911 + cfvParam2;
            returnKey = returnKey*911 + cfvParam3;

            return returnKey;
        }

    // Auto generate OHLC hashkeys
        public static int ReturnHashcodeGivenExngToken(int cyfvExchange, int cyfvToken)
        {
            return cyfvToken;
        }
        // This function will return spread hashkey
        public static long ReturnHashcodeGivenExng64BitToken(int cyfvExchange, long cyfvToken)
        {
            return cyfvToken;
        }
        // created spread key
        public static long ReturnSpreadHashCode(int fToken1, int fToken2)
        {
            // Computed in long, as GenerateHashcodeFrom2Params is, so large tokens do not wrap.
            long key = 677;
            key = key* 911 + fToken1;
            key = key*911 + fToken2;
            return key;
        }
        // Genrating hashkeys from string
        public static int cyf_generatehash_from_string(string cyfvString)
        {
            // String.GetHashCode can differ between runtimes and processes, so these values must
            // not be stored.
            return cyfvString.Trim().GetHashCode();
        }

        public static Color GenerateRandomColor()
        {
            // Random is not thread-safe; the lock keeps concurrent callers from corrupting it.
            lock (ColorRandom)
            {
                var r = ColorRandom;
                // The upper bound is exclusive, so each channel runs 0 to 254.
                return Color.FromArgb(r.Next(0, 255), r.Next(0, 255), r.Next(0, 255));
            }
        }

        // Gets key for parameters
        public static long GenerateHashCodeFrom4Parameters(int cfvParam1, int cfvParam2, int cfvParam3, int cfvInstrumentKey)
        {
            long key = 911;

            key = key * 677 + cfvParam1;
            key = key * 677 + cfvParam2;
            key = key * 677 + cfvParam3;
            // ^ is XOR and binds looser than * and +, so this is (key*10) XOR (7 +
            // cfvInstrumentKey).
            key = key * 10 ^ 7 + cfvInstrumentKey;

            return key;
        }

        public static long GenerateHashCodeFrom6Parameters(int cyfvParam0 ,int cfvParam1, int cfvParam2, int cfvParam3, int cfvParam4, int cfvInstrumentKey)
        {
            long key = 911;

            // Param0 is scaled by 100 before param1 is added, so both share one step of the key.
            key = key * 677 + cyfvParam0 * 100 + cfvParam1;
            key = key * 677 + cfvParam2;
            key = key * 677 + cfvParam3;
            key = key * 677 + cfvParam4;
            key = key * 10 ^ 7 + cfvInstrumentKey;

            return key;
        }
    }
}
