/*
 * Carries one market-data snapshot for a token on an exchange. It holds five levels of bid and ask
 * prices, quantities, order counts and display colours. It also holds last-trade data, day open,
 * high, low and close with colours, totals, option greeks, fair value and the contract details.
 * The constructor zeroes every number, stamps both times from the local clock and sets the day
 * price colours to black.
 */
using System;
using System.Drawing;

namespace CortexUtility
{
    /// <summary>
    /// Marks the struct for runtime serialization; every field type, including EXCHANGE and
    /// StContract, has to be serializable for that to succeed.
    /// </summary>
    [Serializable]
    public struct StBcastData
    {
        public EXCHANGE Exchange;
        public int Token;
        public int PakcetTime;
        public DateTime LogTime;

        /// <summary>
        /// All eight depth arrays have five entries; prices are ints here while averages and totals
        /// are doubles.
        /// </summary>
        public int[] BestbuyPrice;
        public Color[] BestBuyColor;
        public int[] BestsellPrice;
        public Color[] BestSellColor;
        public int[] BestbuyQty;
        public int[] BestsellQty;
        public int[] BuyOrders;
        public int[] SellOrders;

        public int VolumeTradedToday;
        public int LastTradeQty;
        public DateTime LastTradeTime;
        public int LastTradePrice;
        public double AverageTradePrice;
        public double TotalBuyQty;
        public double TotalSellQty;
        public int OpenPrice;
        public Color OpenColor;
        public int HighPrice;
        public Color HighColor;
        public int LowPrice;
        public Color LowColor;
        public int ClosePrice;
        public Color CloseColor;
        public double TotalTradedValue;

        public double ImpliedVol;
        public double Delta;
        public double Gamma;
        public double Vega;
        public double Theta;
        public double Rho;
        public double FairValue;

        public int LastTradedVolume;
        public double FiftyTwoWeeksHigh;
        public double FiftyTwoWeeksLow;
        public int NetPriceChangeFromClosingPrice;
        public double PercentageChange;
        public double OpenInterest;

        public StContract ContractDetails;

        /// <summary>
        /// Struct copies share these arrays, so changing a copy's depth entries also changes the
        /// original's.
        /// </summary>
        public StBcastData(EXCHANGE cyfvExenum)
        {
            Exchange = cyfvExenum;
            Token = 0;
            PakcetTime = 0;
            // Both times use DateTime.Now, local time, so a fresh snapshot shows when it was
            // built, not a packet time.
            LogTime = DateTime.Now;
            BestbuyPrice = new int[5];
            // Depth colours stay at default(Color), which is Color.Empty, unlike the black OHLC
            // colours set below.
            BestBuyColor = new Color[5];
            BestsellPrice = new int[5];
            BestSellColor = new Color[5];
            BestbuyQty = new int[5];
            BestsellQty = new int[5];
            BuyOrders = new int[5];
            SellOrders = new int[5];
            VolumeTradedToday = 0;
            LastTradeQty = 0;
            LastTradeTime = DateTime.Now;
            LastTradePrice = 0;
            AverageTradePrice = 0;
            TotalBuyQty = 0;
            TotalSellQty = 0;
            OpenPrice = 0;
            OpenColor = Color.Black;
            HighPrice = 0;
            HighColor = Color.Black;
            LowPrice = 0;
            LowColor = Color.Black;
            ClosePrice = 0;
            CloseColor = Color.Black;
            TotalTradedValue = 0;
            ImpliedVol = 0;
            Delta = 0;
            Gamma = 0;
            Vega = 0;
            Theta = 0;
            Rho = 0;
            FairValue = 0;
            LastTradedVolume = 0;
            FiftyTwoWeeksHigh = 0;
            FiftyTwoWeeksLow = 0;
            NetPriceChangeFromClosingPrice = 0;
            PercentageChange = 0;
            OpenInterest = 0;
            ContractDetails = new StContract();
        }
    }
}
