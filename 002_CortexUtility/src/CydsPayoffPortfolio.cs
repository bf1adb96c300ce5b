/*
 * Describes one named payoff portfolio: its key, display index, buy and sell payoff values, its
 * contracts, and an update callback.
 */
using System.Collections.Generic;

namespace CortexUtility
{
    public struct CydsPayoffPortfolio
    {
        public int CyPortfolioKey;
        public int CyPortfolioDisplayIndex;
        public string CyPortfolioName;
        public double CyPayoffBuyCalculation;
        public double CyPayoffSellCalculation;
        public List<StContract> CyContractList;
        public PayoffFuntionPointer UpdateMe;

        public CydsPayoffPortfolio(string cyfvPortfolioName)
        {
            CyPortfolioKey = 0;
            CyPortfolioDisplayIndex = 0;
            CyPayoffBuyCalculation = 0;
            CyPayoffSellCalculation = 0;
            CyPortfolioName = cyfvPortfolioName;
            CyContractList = new List<StContract>();
            // UpdateMe starts null, so invoking it before a callback is assigned throws
            // NullReferenceException; check it first.
            UpdateMe = null;
        }
    }
}
