/*
 * Declares enums that name indicator kinds, chart drawing styles and individual indicators; none
 * carries logic, so their numeric values are what other code stores or compares.
 */
namespace CortexUtility
{
    /*** Constants used for the computation of SMA, EMA, RSI and many other indicators */
    /***************************************************************************/
    /*
     *  Indicator Types - AbsolutePriceIndicator - 0
     *  Indicator Types - RelativePriceIndicator - 1
     */

    public enum IndicatorType
    {
        AbsolutePriceIndicator = 0,
        RelativePriceIndicator = 1
    };

    public enum GraphType
    {
        /// <summary>
        /// No explicit values, so Line through Histogram are 0 to 4 in declared order; inserting a
        /// member shifts every later one.
        /// </summary>
        Line, Bar, CandleStick, Area, Histogram
    };

    public enum IndicatorEnum
    {
        /// <summary>
        /// Values are explicit and far from contiguous, so an int cast from a value not listed here
        /// yields an unnamed member rather than an error.
        /// </summary>
        Sma = 2,
        Ema = 7,
        Dema = 11,
        Trima = 13,
        Mama = 17,
        Tema = 19,
        Kama = 23,
        Wma = 29,
        WclPrice = 31,
        MedPrice = 37,
        TypPrice = 41,
        Adx = 43,
        Mom = 47,
        MinusDi = 53,
        MinusDm = 59,
        PlusDi = 61,
        PlusDm = 67,
        Max = 71,
        Dx = 73,
        Sar = 79,
        Ad = 83,
        Cci = 89,
        Mfi = 97,
        Obv = 101,
        Roc = 103,
        Bop = 107,
        Acos = 113,
        Atr = 127,
        Willr = 131,
        Aroon = 137,
        Ultosc = 151,
        Macd = 157,
        MacdFix = 159,
        Rsi = 163,
        Pvt = 169,
        Adosc = 171,
        Adxr = 173,
        Aroonosc = 177,
        HtDcperiod = 179,
        HtDcphase = 181,
        HtPhasor = 183,
        HtSine = 185,
        HtTrendline = 189,
        HtTrendmode = 191,
        Natr = 193,
        Trange = 195,
        Rocr = 197,
        Rocp = 199,
        Rocr100 = 201,

        Cmo = 203,
        Trix = 205,

        Avgprice = 207,

        Linearreg = 211,
        LinearregSlope = 213,
        LinearregIntercept = 215,
        LinearregAngle = 217,
        Var = 219,
        /// <summary>
        /// The numbering jumps from 219 to 301 here.
        /// </summary>
        Stddev = 301,

        Tsf = 303,
        Volume = 305,

        PivotPoint = 307,
        R3 = 309,
        R2 = 311,
        R1 = 313,
        S3 = 315,
        S2 = 317,
        S1 = 319,

        /// <summary>
        /// Bband, at 321, is the highest value.
        /// </summary>
        Bband = 321
    };
}
