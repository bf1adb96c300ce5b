/*
 * Holds signal state for one indicator on one instrument: three value arrays of equal length,
 * names, the signal text, a time value and the buy, sell and total probabilities.
 */
namespace CortexUtility
{
    public struct CydsIndicatorSignals
    {
        public int CySindex;
        public int CyDisplaycount;
        public int CyInstrumentKey;
        public double[] CyIndicatorValue1;
        public double[] CyIndicatorValue2;
        public double[] CyIndicatorValue3;
        public string CyIndicatorName;
        public string CyInstrumentName;
        public string CyIndincatorSignal;
        public int CyDataTime;
        public double CyTotalBuyProb;
        public double CyTotalSellProb;
        public double CyTotalProb;

        /// <summary>
        /// cyfvValueCount is the length of each value array.
        /// </summary>
        public CydsIndicatorSignals(int cyfvValueCount)
        {
            CySindex = 0;
            CyDisplaycount = 0;
            CyInstrumentKey = 0;
            // Three separate arrays of the same length; a negative count throws OverflowException.
            CyIndicatorValue1 = new double[cyfvValueCount];
            CyIndicatorValue2 = new double[cyfvValueCount];
            CyIndicatorValue3 = new double[cyfvValueCount];
            // Strings start empty rather than null, so they can be compared or concatenated before
            // first use.
            CyIndicatorName = "";
            CyInstrumentName = "";
            CyIndincatorSignal = "";
            CyDataTime = 0;
            CyTotalBuyProb = 0;
            CyTotalSellProb = 0;
            CyTotalProb = 0;
        }
    }
}
