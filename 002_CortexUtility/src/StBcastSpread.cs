/*
 * Carries one market-data snapshot for a spread on an exchange, keyed by two tokens. It holds
 * five-level depth with colours, traded volume and value, and total buy and sell order volumes. It
 * also keeps open, day high, day low and last-traded price differences as ints. The constructor
 * zeroes every number and creates the depth arrays with five entries.
 */
using System.Drawing;

namespace CortexUtility
{
    public struct StBcastSpread
    {
        public EXCHANGE Exchange;
        public int Token1;
        public int Token2;
        public int PakcetTime;
        public int TradedVolume;
        public double TotalTradedValue;

        public int[] BestbuyPrice;
        public Color[] BestBuyColor;
        public int[] BestsellPrice;
        public Color[] BestSellColor;

        public int[] BestbuyQty;
        public int[] BestsellQty;
        public int[] BuyOrders;
        public int[] SellOrders;

        public double TotalBuyOrderVolume;
        public double TotalSellOrderVolume;

        public int OpenPriceDifference;
        public int DayHighPriceDifference;
        public int DayLowPriceDifference;
        public int LastTradedPriceDifference;

        public int LastUpdateTime; // LastUpdatedTime in milliseconds

        public StContract ContractDetails;

        /// <summary>
        /// Unlike StBcastData, nothing here reads the clock: LastUpdateTime starts at 0, and the
        /// depth colours stay Color.Empty.
        /// </summary>
        public StBcastSpread(EXCHANGE cyfvExenum)
        {
            Exchange = cyfvExenum;
            Token1 = 0;
            Token2 = 0;
            PakcetTime = 0;
            TradedVolume = 0;
            TotalTradedValue = 0;
            BestbuyPrice = new int[5];
            BestBuyColor = new Color[5];
            BestsellPrice = new int[5];
            BestSellColor = new Color[5];
            BestbuyQty = new int[5];
            BestsellQty = new int[5];
            BuyOrders = new int[5];
            SellOrders = new int[5];
            TotalBuyOrderVolume = 0;
            TotalSellOrderVolume = 0;
            OpenPriceDifference = 0;
            DayHighPriceDifference = 0;
            DayLowPriceDifference = 0;
            LastTradedPriceDifference = 0;
            LastUpdateTime = 0; // LastUpdatedTime in milliseconds

            ContractDetails = new StContract();
        }
    }
}
