using System;
using System.Drawing;
namespace CortexUtility
{
    /// <summary>
    /// Cortex Broadcast Index Structure
    /// </summary>
    public struct StBcastIndex
    {
        /// <summary>
        /// Arrays are reference types, so copying this struct shares one IndexCharName array
        /// between the copies.
        /// </summary>
        public char[] IndexCharName;  /*Base Contract - FUTSTK/OPTSTK/FUTIDX/OPTIDX - Char/ByteArray*/
        public string CyIndexName;    /*IDX Name - String/ 64 Bytes Char*/
        public int CyIndexValue;      /*IDX Value - 4 Bytes*/
        public int CyHighIndexValue;  /*IDX High Value - 4 Bytes*/
        public int CyLowIndexValue;   /*IDX Low Value - 4 Bytes*/
        public int CyOpeningIndex;    /*IDX Opening Value - 4 Bytes*/
        public int CyClosingIndex;    /*IDX Closing Value - 4 Bytes*/
        /// <summary>
        /// An int, so its fractional part is scaled into it by CyIndexDivisor: 0.28% with a
        /// divisor of 100 is 28.
        /// </summary>
        public int CyPercentageChange;/*Loss or Gain - IDX Percentage Change - 4 Bytes*/
        public int CyIndexChange;     /*IDX Change - 4 Bytes*/
        public int CyYearlyHigh;      /*Yearly High across - 4 Bytes*/
        public int CyYearlyLow;       /*Yearly Low across - 4 Bytes*/
        public int CyNoUpMoves;       /*No of Up Moves across- 4 Bytes*/
        public int CyNoDownMoves;     /*No Of Down Moves across - 4 Bytes*/
        public double CyMarketCapitalisation;/*IDX Market Capitalisation across - 8 Bytes*/
        public char CyNetChangeIndicator; /*Loss or Gain - IDX %Change Vs Prev Close - 1 Byte*/
        /// <summary>
        /// Color is a struct, so copying the index copies its color as well.
        /// </summary>
        public Color CyIndexColor;        /*Index Color - 4 Bytes*/
        /// <summary>
        /// Defaults to 0 when unset, so check it before dividing any of the int values by it.
        /// </summary>
        public int CyIndexDivisor;        /*IDX Divisor - 4 Bytes*/
        public int CyDisplayIndex;        /*IDX Display Index - Sorting - 4 Bytes*/
    } /*68 Bytes - 101*/
}
