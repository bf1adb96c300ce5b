/*
 * Holds one indicator instance for an instrument: its computed value series, per-series graph
 * style and colour, and the settings used to compute it. Both constructors allocate
 * noOfIndicatorValue series of 100 doubles each, drawn as lines with random colours. They name the
 * indicator after its enum token and set PriceType to 3. The second constructor also takes the
 * fast and slow limits, which the first sets to 0. Because this is a struct holding arrays, a copy
 * shares the same value, graph-type and colour arrays with the original.
 */
using System.Drawing;

namespace CortexUtility
{
    public struct CydsIndicator
    {
        public long Key;
        public int StartIndex;
        public int Displaycount;
        public int InstrumentKey;
        public int Initialized;
        public int NumberOfIndicatorValues;
        public double[][] IndicatorValue;
        public GraphType[] IndiGraphType;
        public string IndicatorName;
        public IndicatorEnum IndicatorToken;
        public Color[] IndicatorColor;
        public int PeriodOfIndicator;
        public double OptInFastLimit;
        public double OptInSlowLimit;
        public int TimeFrame;
        public IndicatorType TypeOfIndicator;
        public int PriceType;
        public bool UsedForTrendChange;

        public CydsIndicator(int cfvIndex, int noOfIndicatorValue, int instrumentKey,IndicatorEnum indicatorToken, int periodOfIndicator , IndicatorType typeOfIndicator , int timeFrame , bool usedForTrendChange)
        {
            Key = 0;
            StartIndex = 0;
            Displaycount = 0;
            InstrumentKey = instrumentKey;
            Initialized = 0;
            NumberOfIndicatorValues = noOfIndicatorValue;
            // A negative count throws OverflowException here; zero gives empty arrays and skips
            // both loops.
            IndicatorValue = new double[noOfIndicatorValue][];
            IndiGraphType = new GraphType[noOfIndicatorValue];
            for (int i = 0; i < noOfIndicatorValue; i++)
            {
                // Each series gets a fixed 100 slots, whatever periodOfIndicator is.
                IndicatorValue[i] = new double[100];
                IndiGraphType[i] = GraphType.Line;
            }
            IndicatorName = indicatorToken.ToString();
            IndicatorToken = indicatorToken;
            IndicatorColor = new Color[noOfIndicatorValue];
            for (int i = 0; i < noOfIndicatorValue; i++)
            {
                // GenerateRandomColor locks its shared Random, so indicators built on several
                // threads take turns here; each colour component is drawn from 0 to 254.
                IndicatorColor[i] = UtilityMain.GenerateRandomColor();
            }
            PeriodOfIndicator = periodOfIndicator;
            TypeOfIndicator = typeOfIndicator;
            TimeFrame = timeFrame;
            PriceType = 3;
            OptInFastLimit = 0;
            OptInSlowLimit = 0;
            UsedForTrendChange = usedForTrendChange;
        }

        /// <summary>
        /// Note the argument order: optInSlowLimit comes before optInFastLimit, the reverse of the
        /// field order, so swapped arguments silently swap the limits.
        /// </summary>
        public CydsIndicator(int cfvIndex, int noOfIndicatorValue, int instrumentKey, IndicatorEnum indicatorToken, int periodOfIndicator, double optInSlowLimit , double  optInFastLimit , IndicatorType typeOfIndicator, int timeFrame, bool usedForTrendChange)
        {
            Key = 0;
            StartIndex = 0;
            Displaycount = 0;
            InstrumentKey = instrumentKey;
            Initialized = 0;
            NumberOfIndicatorValues = noOfIndicatorValue;
            IndicatorValue = new double[noOfIndicatorValue][];
            IndiGraphType = new GraphType[noOfIndicatorValue];
            for (int i = 0; i < noOfIndicatorValue; i++)
            {
                IndicatorValue[i] = new double[100];
                IndiGraphType[i] = GraphType.Line;
            }
            IndicatorName = indicatorToken.ToString();
            IndicatorToken = indicatorToken;
            IndicatorColor = new Color[noOfIndicatorValue];
            for (int i = 0; i < noOfIndicatorValue; i++)
            {
                IndicatorColor[i] = UtilityMain.GenerateRandomColor();
            }
            OptInFastLimit = optInFastLimit;
            OptInSlowLimit = optInSlowLimit;
            TypeOfIndicator = typeOfIndicator;
            TimeFrame = timeFrame;
            PriceType = 3;
            PeriodOfIndicator = periodOfIndicator;
            UsedForTrendChange = usedForTrendChange;
        }
    }


}
