/*
 * Holds an instrument's bar history in parallel arrays: time, open, high, low, close and volume,
 * plus per-bar strategy name and probability and stop-loss name, target and type. Key, index and
 * counter start at 0, and LastUpdateTime at construction time.
 */
using System;

namespace CortexUtility
{
    public struct StOhlc
    {
        public int CyKey;
        public int CyIndex;
        public int CyCounter;
        public int[] CyTime;
        public double[] CyOpen;
        public double[] CyHigh;
        public double[] CyLow;
        public double[] CyClose;
        public double[] CyVolume;
        public DateTime LastUpdateTime;
        public string[] CyStrategyName;
        public double[] CyStrategyProbability;
        public string[] CyStopLossName;
        public double[] CyStopLossTargetValue;
        public string[] CyStopLossType;

        /// <summary>
        /// Capacity is fixed at 500 for every array; index 500 or beyond throws
        /// IndexOutOfRangeException.
        /// </summary>
        public StOhlc(int cyfvIndex)
        {
            CyKey = 0;
            CyIndex = 0;
            CyCounter = 0;
            CyTime = new int[500];
            CyOpen = new double[500];
            CyHigh = new double[500];
            CyLow = new double[500];
            CyClose = new double[500];
            CyVolume = new double[500];
            CyStrategyProbability = new double[500];
            CyStrategyName = new string[500];
            CyStopLossName = new string[500];
            CyStopLossTargetValue = new double[500];
            CyStopLossType = new string[500];
            LastUpdateTime = DateTime.Now;
        }

    };
}
