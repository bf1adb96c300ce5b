/*
 * Declares P/Invoke entry points so C# code can call numeric routines exported by the native
 * library corefunctions.dll. The first group takes five doubles by value (implied_volatility also
 * takes a char) and returns one double. Every other import shares one shape: an index range, input
 * series as double arrays, integer or double options, two ref Int32 slots the native code writes
 * back, and one or more caller-allocated output arrays, with an Int32 returned. No managed code
 * sits between caller and export, so checking arguments, sizing arrays and reading the written
 * counts all fall to the caller. Every import uses Cdecl, and the library is loaded on the first
 * call to any of them.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CortexUtility
{
    /// <summary>
    /// Static and stateless: every member is an extern whose body lives in the native library, so
    /// the class has no fields and shares nothing between threads on the managed side. If the DLL
    /// cannot be found, the first call throws DllNotFoundException; if a named export is absent,
    /// that method's first call throws EntryPointNotFoundException. The imports declare no CharSet,
    /// so the default Ansi setting applies and implied_volatility's char option crosses as a single
    /// byte rather than a two-byte UTF-16 unit. Cdecl makes the caller clean the stack, and it must
    /// match how the native exports were built, or 32-bit calls leave the stack unbalanced.
    /// </summary>
    public static class CoreFunctions
    {
        // DLL function signature(s)
        [DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern double implied_volatility(double bsVal, double stock, double strike, double time, double interest, char option);
        /// <summary>
        /// All five doubles go by value and one double comes back, so no managed memory is handed
        /// to native code and nothing is pinned. The arguments are positional and share one type:
        /// swapping stock and exercise, or time and interest, still compiles and still returns a
        /// number.
        /// </summary>
        [DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern double PDELTA(double stock, double exercise, double time, double interest, double sigma);
        /// <summary>
        /// The signature is the same as PDELTA's, and only the bound export name differs, so
        /// choosing the P or C form only decides which native routine runs.
        /// </summary>
        [DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern double CDELTA(double stock, double exercise, double time, double interest, double sigma);
        /// <summary>
        /// Same five-double signature, but with no P- or C-prefixed pair, so calling code has a
        /// single export to reach for this value.
        /// </summary>
        [DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern double GAMMA(double stock, double exercise, double time, double interest, double sigma);
        /// <summary>
        /// Also unpaired. The signature has no status code or error channel besides the returned
        /// double, so any check of the result (for NaN or infinity, say) must be done by the
        /// caller.
        /// </summary>
        [DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern double VEGA(double stock, double exercise, double time, double interest, double sigma);
        /// <summary>
        /// The P half of a pair with CTHETA below; both take identical arguments in identical
        /// order.
        /// </summary>
        [DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern double PTHETA(double stock, double exercise, double time, double interest, double sigma);
        /// <summary>
        /// The C half of the theta pair; the managed side differs from PTHETA only in the entry
        /// point name.
        /// </summary>
        [DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern double CTHETA(double stock, double exercise, double time, double interest, double sigma);
        /// <summary>
        /// The P half of a pair with CRHO, with the same positional five-double signature as the
        /// other single-value imports.
        /// </summary>
        [DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern double PRHO(double stock, double exercise, double time, double interest, double sigma);
        /// <summary>
        /// The C half of the rho pair. Like every import in this group, nothing is validated before
        /// the call, so a zero or negative time or sigma reaches native code as it is.
        /// </summary>
        [DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern double CRHO(double stock, double exercise, double time, double interest, double sigma);

        /// <summary>
        /// First of the array-based imports. A double[] has a blittable element type, so the
        /// marshaler pins it for the call and passes a pointer to element 0. Native writes into
        /// outReal therefore land directly in the caller's array, with no copy step. No length
        /// travels with any array, so the caller must size every input and output for the indices
        /// the native side will touch. outBegIdx and outNbElement are passed by ref, so they must
        /// be assigned Int32 variables, which the caller reads after the call. For example, with
        /// four 250-element inputs, the widest range is startIdx 0 to endIdx 249, and an outReal of
        /// 250 doubles gives one slot per index.
        /// </summary>
        [DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_ADOSC(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inHigh,                          /* IN         */
          double[] inLow,                           /* IN         */
          double[] inClose,                         /* IN         */
          double[] inVolume,                        /* IN         */
          Int32 optInFastPeriod,                    /* From 2 to 100000 */ /* IN         */
          Int32 optInSlowPeriod,                    /* From 2 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                          /*       OUT  */
        );


/// <summary>
/// No period option, only the range and two parallel inputs, inReal and inVolume. Both are read
/// over the same range, so both arrays must cover it.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_PVT(
          Int32     startIdx,                           /* IN         */
          Int32     endIdx,                             /* IN         */
          double[]  inReal,                       /* IN         */
          double[]  inVolume,                        /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[]  outReal                      /*       OUT  */
      );

/// <summary>
/// One series plus one integer period whose stated lower bound is 1, not 2 as on several
/// neighbours. The extern adds no range check, so an out-of-range period reaches native code
/// unchanged, and the Int32 return and out parameters are all the caller gets back.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_MOM(
          Int32     startIdx,                           /* IN         */
          Int32     endIdx,                             /* IN         */
          double[]  inReal,                       /* IN         */
          Int32     optInTimePeriod,                    /* From 1 to 100000 */ /* IN         */
          ref Int32    outBegIdx,                      /*       OUT  */
          ref Int32     outNbElement,                   /*       OUT  */
          double[]  outReal                       /*       OUT  */
      );

/// <summary>
/// Three price arrays in the order high, low, close, then a period. All three are double[], so
/// passing them in the wrong order compiles and silently changes the result.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_MINUS_DI(
          Int32     startIdx,                           /* IN         */
          Int32     endIdx,                             /* IN         */
          double[]  inHigh,                       /* IN         */
          double[]  inLow,                        /* IN         */
          double[]  inClose,                      /* IN         */
          Int32     optInTimePeriod,                    /* From 1 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[]  outReal                       /*       OUT  */
      );

/// <summary>
/// Takes only high and low, no close array, unlike CYI_MINUS_DI above. Code that switches between
/// the two calls must add or drop the third array.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_MINUS_DM(
          Int32       startIdx,                           /* IN         */
          Int32       endIdx,                             /* IN         */
          double[]    inHigh,                       /* IN         */
          double[]    inLow,                        /* IN         */
          Int32       optInTimePeriod,                    /* From 1 to 100000 */ /* IN         */
          ref Int32    outBegIdx,                      /*       OUT  */
          ref Int32     outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );

/// <summary>
/// Mirror of CYI_MINUS_DM: identical parameter list, different export. Choosing one or the other is
/// only a matter of which name is called.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_PLUS_DM(
          Int32       startIdx,                           /* IN         */
          Int32       endIdx,                             /* IN         */
          double[]    inHigh,                       /* IN         */
          double[]    inLow,                        /* IN         */
          Int32       optInTimePeriod,                    /* From 1 to 100000 */ /* IN         */
          ref Int32   outBegIdx,                      /*       OUT  */
          ref Int32   outNbElement,                   /*       OUT  */
          double[]    outReal                       /*       OUT  */
      );

/// <summary>
/// Mirror of CYI_MINUS_DI, with high, low and close followed by a period whose stated minimum is 1.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_PLUS_DI(
          Int32       startIdx,                           /* IN         */
          Int32       endIdx,                             /* IN         */
          double[]    inHigh,                       /* IN         */
          double[]    inLow,                        /* IN         */
          double[]    inClose,                      /* IN         */
          Int32 optInTimePeriod,                    /* From 1 to 100000 */ /* IN         */
          ref Int32    outBegIdx,                      /*       OUT  */
          ref Int32     outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );

/// <summary>
/// Single input series and a period whose stated minimum is 2. One output array is filled in place.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_MAX(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                       /* IN         */
          Int32 optInTimePeriod,                    /* From 2 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );

/// <summary>
/// Same high, low, close and period shape as the DI imports, but with a stated minimum period of 2
/// rather than 1.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_DX(
          Int32     startIdx,                           /* IN         */
          Int32     endIdx,                             /* IN         */
          double[]  inHigh,                       /* IN         */
          double[]  inLow,                        /* IN         */
          double[]  inClose,                      /* IN         */
          Int32 optInTimePeriod,                    /* From 2 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );

/// <summary>
/// Four input arrays (high, low, close, volume) and no option at all. Only the range decides what
/// is computed, so the call cannot be tuned beyond picking startIdx and endIdx.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_AD(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inHigh,                          /* IN         */
          double[] inLow,                           /* IN         */
          double[] inClose,                         /* IN         */
          double[] inVolume,                        /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                          /*       OUT  */
      );

/// <summary>
/// Same four inputs as CYI_AD, plus one period. The volume array must line up element for element
/// with the price arrays over the requested range.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_MFI(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inHigh,                          /* IN         */
          double[] inLow,                           /* IN         */
          double[] inClose,                         /* IN         */
          double[] inVolume,                        /* IN         */
          Int32 optInTimePeriod,                    /* From 2 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );

/// <summary>
/// Price and volume as two parallel arrays, with no period. The output is written into outReal
/// starting where the native code decides, and the caller finds that position through outBegIdx.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_OBV(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                       /* IN         */
          double[] inVolume,                        /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );

/// <summary>
/// One series and a period with a stated minimum of 1. This is the same shape as CYI_MOM, CYI_ROCP,
/// CYI_ROCR and CYI_ROCR100, so the compiler cannot catch a call to the wrong one of them.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_ROC(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                       /* IN         */
          Int32 optInTimePeriod,                    /* From 1 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );

/// <summary>
/// Four inputs in open, high, low, close order. This order differs from the many high-first
/// imports, so code reused from those must insert inOpen first.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_BOP(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inOpen,                          /* IN         */
          double[] inHigh,                          /* IN         */
          double[] inLow,                           /* IN         */
          double[] inClose,                         /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );

/// <summary>
/// The smallest array shape: a range, one input and one output, with no options. Elementwise use of
/// inReal means outReal needs at least as many slots as the range has indices.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_ACOS(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                       /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );

/// <summary>
/// High, low and close plus a period with a stated minimum of 1. The same shape as CYI_NATR below,
/// which differs only in export name.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_ATR(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inHigh,                          /* IN         */
          double[] inLow,                           /* IN         */
          double[] inClose,                         /* IN         */
          Int32 optInTimePeriod,                    /* From 1 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );

/// <summary>
/// Two output arrays, outAroonDown before outAroonUp. Both are pinned and filled in the same call
/// and share one outBegIdx and outNbElement, so a single count describes both. Swapping the two
/// arrays in a call compiles and silently swaps the lines.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_AROON(
              Int32    startIdx,                           /* IN         */
              Int32    endIdx,                             /* IN         */
              double[] inHigh,                      /* IN         */
              double[] inLow,                       /* IN         */
              Int32    optInTimePeriod,                    /* From 2 to 100000 */ /* IN         */
              ref Int32      outBegIdx,                      /*       OUT  */
              ref Int32 outNbElement,                   /*       OUT  */
              double[] outAroonDown,                /*       OUT  */
              double[] outAroonUp                   /*       OUT  */
      );

/// <summary>
/// Three separate periods are passed by position. All are Int32, so a mistake in their order goes
/// unnoticed by the compiler.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_ULTOSC(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inHigh,                          /* IN         */
          double[] inLow,                           /* IN         */
          double[] inClose,                         /* IN         */
          Int32 optInTimePeriod1,                   /* From 1 to 100000 */ /* IN         */
          Int32 optInTimePeriod2,                   /* From 1 to 100000 */ /* IN         */
          Int32 optInTimePeriod3,                   /* From 1 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );


          /// <summary>
          /// Binds to "CoreFunctions.dll" with this capitalization. Windows file lookup ignores
          /// case, so on that platform it resolves to the same loaded module as the lowercase
          /// imports.
          /// </summary>
          [DllImport("CoreFunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_ADX(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inHigh,                          /* IN         */
          double[] inLow,                           /* IN         */
          double[] inClose,                         /* IN         */
          Int32 optInTimePeriod,                    /* From 2 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );

/// <summary>
/// One series and one period with a stated minimum of 1. Also bound through the capitalized DLL
/// name, which Windows treats as the same file.
/// </summary>
[DllImport("CoreFunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_EMA(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInTimePeriod,                    /* From 1 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                          /*       OUT  */
      );

/// <summary>
/// Three output arrays (macd, signal, histogram) are filled in one call. All three must be
/// allocated and sized, because native code writes each through its own pointer, and the one count
/// in outNbElement applies to all three. The third period option is named optInSignalPeriod2 and
/// carries the lower minimum of 1.
/// </summary>
[DllImport("CoreFunctions.dll", CallingConvention = CallingConvention.Cdecl)]
          public static extern Int32 CYI_MACD(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInFastPeriod,                    /* From 2 to 100000 */ /* IN         */
          Int32 optInSlowPeriod,                    /* From 2 to 100000 */ /* IN         */
          Int32 optInSignalPeriod2,                 /* From 1 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outMacd,                     /*       OUT  */
          double[] outMacdSignal,               /*       OUT  */
          double[] outMacdHist                  /*       OUT  */
      );

/// <summary>
/// High, low and close with one period. Same parameter list as CYI_CCI, CYI_DX and CYI_ADX, so only
/// the entry point name separates them.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_WILLR(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inHigh,                          /* IN         */
          double[] inLow,                           /* IN         */
          double[] inClose,                         /* IN         */
          Int32 optInTimePeriod,                    /* From 2 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );

/// <summary>
/// Identical in shape to CYI_WILLR, and likewise returns its status as Int32 with the values in
/// outReal.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_CCI(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inHigh,                          /* IN         */
          double[] inLow,                           /* IN         */
          double[] inClose,                         /* IN         */
          Int32 optInTimePeriod,                    /* From 2 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );

/// <summary>
/// Single series with a period whose stated minimum is 2. Bound through the capitalized DLL name,
/// like CYI_ADX, CYI_EMA, CYI_MACD and CYI_RSI.
/// </summary>
[DllImport("CoreFunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_SMA(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInTimePeriod,                    /* From 2 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );


/// <summary>
/// Same shape as CYI_SMA and also bound via "CoreFunctions.dll". The output array receives one
/// value per produced index, counted by outNbElement.
/// </summary>
[DllImport("CoreFunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_RSI(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInTimePeriod,                    /* From 2 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                          /*       OUT  */
      );

/// <summary>
/// Takes high and low, and its two options are doubles rather than Int32, so they pass as 8-byte
/// values. An integer literal given here is converted to double implicitly by C#.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_SAR(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inHigh,                          /* IN         */
          double[] inLow,                           /* IN         */
          double optInAcceleration,                 /* From 0 to 100000 */ /* IN         */
          double optInMaximum,                      /* From 0 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );

/// <summary>
/// One series and one period, the same signature as CYI_TRIMA, CYI_KAMA and CYI_TSF, and likewise
/// filled into outReal in place.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_DEMA(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInTimePeriod,                    /* From 2 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                          /*       OUT  */
      );
/// <summary>
/// Same signature as CYI_DEMA. The period's stated minimum is 2.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_TRIMA(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInTimePeriod,                    /* From 2 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                          /*       OUT  */
      );

/// <summary>
/// Same one-series, one-period shape, but with a stated minimum period of 1, unlike CYI_DEMA and
/// CYI_TRIMA.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_TEMA(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInTimePeriod,                    /* From 1 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );
/// <summary>
/// One series and a period with a stated minimum of 2; results are written into the pinned outReal
/// during the call.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_KAMA(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInTimePeriod,                    /* From 2 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );

/// <summary>
/// Single series and period with a stated minimum of 1. Same shape as CYI_EMA, but bound through
/// the lowercase DLL name.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_WMA(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInTimePeriod,                    /* From 1 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );
/// <summary>
/// High, low and close with no period, so every index in the range can produce output from the
/// matching elements of the three arrays alone.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_WCLPRICE(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inHigh,                          /* IN         */
          double[] inLow,                           /* IN         */
          double[] inClose,                         /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                        /*       OUT  */
      );

/// <summary>
/// Takes only high and low, with no close array and no options. The smallest of the price-combining
/// imports.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_MEDPRICE(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inHigh,                          /* IN         */
          double[] inLow,                           /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                        /*       OUT  */
      );

/// <summary>
/// Same three inputs as CYI_WCLPRICE and no options. The two differ only in which export runs.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_TYPPRICE(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inHigh,                          /* IN         */
          double[] inLow,                           /* IN         */
          double[] inClose,                         /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                        /*       OUT  */
      );


/// <summary>
/// Two double limits instead of an integer period, and two outputs, outMama then outFama. Both
/// outputs are filled in one call and share the returned outBegIdx and outNbElement.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_MAMA(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          double optInFastLimit,                    /* From 0 to 100000 */ /* IN         */
          double optInSlowLimit,                    /* From 0 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outMama,                      /*       OUT  */
          double[] outFama                       /*       OUT  */
      );

/// <summary>
/// High, low, close and a period with a stated minimum of 2. This matches CYI_ADX's parameter list
/// exactly.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_ADXR(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inHigh,                          /* IN         */
          double[] inLow,                           /* IN         */
          double[] inClose,                         /* IN         */
          Int32 optInTimePeriod,                    /* From 2 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                        /*       OUT  */
      );

/// <summary>
/// Unlike every other import, the input series, output and buffer are declared as ref double, not
/// double[]. A ref double marshals as the address of a single double. To pass a whole series, the
/// caller passes ref to an array's first element (ref prices[0]); the runtime pins that array for
/// the call, and native code can read the elements that follow. tempBuffer is also an address into
/// caller memory that the native side uses for storage, so it needs the same care.
/// doPercentageOutput is an Int32, not a bool, so it crosses as a plain 4-byte integer.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_PO(
          Int32 startIdx,                           /* IN  from calling course      */
          Int32 endIdx,                             /* IN  from calling course      */
          ref double inReal,                         /* IN  pointer to input sample  */
          Int32 optInFastPeriod,                    /* From 2 to 100000 */ /* IN         */
          Int32 optInSlowPeriod,                    /* From 2 to 100000 */ /* IN         */
          Int32 optInMethod2,                       /* From 0 to 2      */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                    /*       OUT  */
          ref double outReal ,               /* pointer to output sample     */
          ref double tempBuffer ,                     /* non valid pointer(storage)   */
          Int32 doPercentageOutput              /* writing percent in output0   */
      );

/// <summary>
/// High and low with one period, and a single outReal, where CYI_AROON fills two arrays.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_AROONOSC(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inHigh,                          /* IN         */
          double[] inLow,                           /* IN         */
          Int32 optInTimePeriod,                    /* From 2 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );

/// <summary>
/// Takes a second array, inPeriods, which runs parallel to inReal and holds one period per element
/// as doubles. Min and max periods are passed alongside it. optInMaType is a raw Int32 with no
/// managed enum, so its values must match what the native code expects.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_MAVP(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          double[] inPeriods,                       /* IN         */
          Int32 optInMinPeriod,                    /* From 2 to 100000 */ /* IN         */
          Int32 optInMaxPeriod,                    /* From 2 to 100000 */ /* IN         */
          Int32 optInMaType,                       /* IN         */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                     /*       OUT  */
          double[] outReal                        /*       OUT  */
      );

/// <summary>
/// Same options as CYI_PO minus the temporary buffer and percentage flag. Here the input and output
/// are ordinary double[] arrays, pinned and passed as pointers.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_APO(
          Int32 startIdx,                           /* IN  from calling course      */
          Int32 endIdx,                             /* IN  from calling course      */
          double[] inReal,                          /* IN  pointer to input sample  */
          Int32 optInFastPeriod,                    /* From 2 to 100000 */ /* IN         */
          Int32 optInSlowPeriod,                    /* From 2 to 100000 */ /* IN         */
          Int32 optInMaType,                       /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                    /*       OUT  */
          double[] outReal               /* pointer to output sample     */
      );

/// <summary>
/// Four inputs in open, high, low, close order, the same as CYI_BOP, with no options.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_AVGPRICE(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inOpen,                          /* IN         */
          double[] inHigh,                          /* IN         */
          double[] inLow,                           /* IN         */
          double[] inClose,                         /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                        /*       OUT  */
      );
/// <summary>
/// Single series with a period whose stated minimum is 1. The result is returned through outReal
/// and the two ref counters.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_TRIX(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInTimePeriod,                    /* From 1 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                          /*       OUT  */
      );

/// <summary>
/// Single series with a period whose stated minimum is 2. Same signature as CYI_LINEARREG and its
/// variants below.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_TSF(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInTimePeriod,                    /* From 2 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                          /*       OUT  */
      );
/// <summary>
/// Five Int32 options in a fixed order: fastK period, slowK period, slowK type, slowD period, slowD
/// type. Periods and type selectors share one type, so putting a period where a type belongs
/// compiles. There are two outputs, outSlowK and outSlowD, filled together.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_STOCH(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inHigh,                          /* IN         */
          double[] inLow,
          double[] inClose,                          /* IN         */
          Int32 optInFastKPeriod,                   /* From 1 to 100000 */ /* IN         */
          Int32 optInSlowKPeriod,                   /* From 1 to 100000 */ /* IN         */
          Int32 optInSlowKMaType,
          Int32 optInSlowDPeriod,                   /* From 1 to 100000 */ /* IN         */
          Int32 optInSlowDMaType,
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outSlowK,                         /*       OUT  */
          double[] outSlowD                       /*       OUT  */
      );
/// <summary>
/// One series and a period with a stated minimum of 1. Same signature as CYI_ROCR100 and CYI_ROCP.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_ROCR(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInTimePeriod,                    /* From 1 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                          /*       OUT  */
      );

/// <summary>
/// Two input series, inReal0 and inReal1. Their order is positional, and both must cover the
/// requested range.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_BETA(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal0,                         /* IN         */
          double[] inReal1,                         /* IN         */
          Int32 optInTimePeriod,                    /* From 1 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                          /*       OUT  */
      );




/// <summary>
/// Takes no period or other option, only a range and a single series; whatever settings apply are
/// fixed inside the native routine.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_HT_DCPERIOD(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                        /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                          /*       OUT  */
      );
/// <summary>
/// Same option-free shape as CYI_HT_DCPERIOD, with one output array.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_HT_DCPHASE(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                      /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );

/// <summary>
/// Option-free, with two outputs, outInPhase and outQuadrature. Both must be allocated, because
/// native code writes each one.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_HT_PHASOR(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outInPhase,                        /*       OUT  */
          double[] outQuadrature                       /*       OUT  */
      );

/// <summary>
/// Option-free, with two outputs, outSine and outLeadSine, filled in the same call under one shared
/// count.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_HT_SINE(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outSine,                           /*       OUT  */
          double[] outLeadSine                          /*       OUT  */
      );

/// <summary>
/// Option-free, with a single series in and a single series out.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_HT_TRENDLINE(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                          /*       OUT  */
      );
/// <summary>
/// The output array is named outInteger but declared double[], so callers receive the values as
/// doubles and convert them if they need integers.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_HT_TRENDMODE(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outInteger                         /*       OUT  */
      );

/// <summary>
/// First of four linear-regression imports with identical signatures; only the export name chooses
/// which one runs.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_LINEARREG_ANGLE(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInTimePeriod,                    /* From 2 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );

/// <summary>
/// Same parameters as CYI_LINEARREG_ANGLE; the period's stated minimum is 2.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_LINEARREG_INTERCEPT(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInTimePeriod,                    /* From 2 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal               /*       OUT  */
      );

/// <summary>
/// Same parameters again; results go to outReal with the start position reported in outBegIdx.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_LINEARREG_SLOPE(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInTimePeriod,                    /* From 2 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                        /*       OUT  */
      );

/// <summary>
/// Fourth of the identical linear-regression signatures, taking one series and one period.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_LINEARREG(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInTimePeriod,                    /* From 2 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );

/// <summary>
/// Two input series, inReal0 and inReal1, with a period whose stated minimum is 1. Same shape as
/// CYI_BETA.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_CORREL(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal0,                         /* IN         */
          double[] inReal1,                         /* IN         */
          Int32 optInTimePeriod,                    /* From 1 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );

/// <summary>
/// An Int32 period followed by a double, optInNbDev. Passing an integer for the second compiles
/// through implicit conversion.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_VAR(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInTimePeriod,                    /* From 1 to 100000 */ /* IN         */
          double optInNbDev,                        /* From 1 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );

/// <summary>
/// Same signature as CYI_VAR, so swapping the two calls would not be flagged by the compiler.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_STDDEV(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInTimePeriod,                    /* From 1 to 100000 */ /* IN         */
          double optInNbDev,                        /* From 1 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                       /*       OUT  */
      );

/// <summary>
/// Three Int32 options in order: fastK period, fastD period, fastD type. Two outputs, outFastK then
/// outFastD, filled together.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_STOCHF(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inHigh,                          /* IN         */
          double[] inLow,
          double[] inClose,                          /* IN         */
          Int32 optInFastKPeriod,                   /* From 1 to 100000 */ /* IN         */
          Int32 optInFastDPeriod,                   /* From 1 to 100000 */ /* IN         */
          Int32 optInFastDMaType,
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outFastK,                         /*       OUT  */
          double[] outFastD                       /*       OUT  */
      );

/// <summary>
/// Takes one series with an extra leading optInTimePeriod, then the same fastK, fastD and type
/// options and the same two outputs as CYI_STOCHF.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_STOCHRSI(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInTimePeriod,
          Int32 optInFastKPeriod,                   /* From 1 to 100000 */ /* IN         */
          Int32 optInFastDPeriod,                   /* From 1 to 100000 */ /* IN         */
          Int32 optInFastDMaType,
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outFastK,                         /*       OUT  */
          double[] outFastD                       /*       OUT  */
      );

/// <summary>
/// Same signature as CYI_ROCR and CYI_ROCP; only the export name differs.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_ROCR100(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInTimePeriod,                    /* From 1 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                          /*       OUT  */
      );

/// <summary>
/// Fast and slow periods plus an Int32 type selector, with one output. Same shape as CYI_APO.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_PPO(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInFastPeriod,                    /* From 2 to 100000 */ /* IN         */
          Int32 optInSlowPeriod,                    /* From 2 to 100000 */ /* IN         */
          Int32 optInMaType,
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                        /*       OUT  */
      );

/// <summary>
/// Six Int32 options alternate period and type (fast, slow, signal). All share one type, so their
/// order is checked by nothing but the caller. There are three outputs, as in CYI_MACD.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_MACDEXT(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInFastPeriod,                    /* From 2 to 100000 */ /* IN         */
          Int32 optInFastMaType,                    /* IN         */
          Int32 optInSlowPeriod,                    /* From 2 to 100000 */ /* IN         */
          Int32 optInSlowMaType,                    /* IN         */
          Int32 optInSignalPeriod,                  /* From 2 to 100000 */ /* IN         */
          Int32 optInSignalMaType,
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outMacd,                  /*       OUT  */
          double[] outMacdSignal,            /*       OUT  */
          double[] outMacdHist               /*       OUT  */
      );

/// <summary>
/// One series with a period whose stated minimum is 2. Results are written in place into outReal.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_MIDPOINT(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInTimePeriod,                    /* From 2 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                          /*       OUT  */
      );

/// <summary>
/// Only a signal period is passed, yet three output arrays are filled. All three must be allocated
/// to cover the same count.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_MACDFIX(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInSignalPeriod,                  /* From 2 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outMacd,                  /*       OUT  */
          double[] outMacdSignal,            /*       OUT  */
          double[] outMacdHist               /*       OUT  */
      );

/// <summary>
/// Two doubles give the up and down deviation multipliers, and an Int32 selects the type. Three
/// outputs come back in upper, middle, lower order, so swapping arrays in the call swaps the bands
/// silently.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_BBANDS(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInTimePeriod,                    /* From 2 to 100000 */ /* IN         */
          double optInNbDevUp,                      /* From 1 to 100000 */ /* IN         */
          double optInNbDevDn,                      /* From 1 to 100000 */ /* IN         */
          Int32 optInMaType,
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outRealUpperBand,                /*       OUT  */
          double[] outRealMiddleBand,               /*       OUT  */
          double[] outRealLowerBand                   /*       OUT  */
      );

/// <summary>
/// One series and a period with a stated minimum of 1, filled into a single outReal.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_CMO(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInTimePeriod,                    /* From 1 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                   /*       OUT  */
          double[] outReal                          /*       OUT  */
      );

/// <summary>
/// Same high, low, close and period shape as CYI_ATR.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_NATR(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inHigh,                          /* IN         */
          double[] inLow,                           /* IN         */
          double[] inClose,                         /* IN         */
          Int32 optInTimePeriod,                    /* From 1 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                                     /*       OUT  */
          double[] outReal                       /*       OUT  */
      );

/// <summary>
/// Same single-series, single-period shape as CYI_ROC and CYI_ROCR.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_ROCP(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInTimePeriod,                    /* From 1 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                                     /*       OUT  */
          double[] outReal                       /*       OUT  */
      );

/// <summary>
/// An Int32 period followed by a double factor. The factor's stated range starts at 0, so it is the
/// one double option here that may be zero.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_T3(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inReal,                          /* IN         */
          Int32 optInTimePeriod,                    /* From 2 to 100000 */ /* IN         */
          double optInVFactor,                    /* From 0 to 100000 */ /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                                     /*       OUT  */
          double[] outReal                       /*       OUT  */
      );

/// <summary>
/// High, low and close with no options, the last of the option-free price imports, with one output
/// filled in place.
/// </summary>
[DllImport("corefunctions.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CYI_TRANGE(
          Int32 startIdx,                           /* IN         */
          Int32 endIdx,                             /* IN         */
          double[] inHigh,                          /* IN         */
          double[] inLow,                           /* IN         */
          double[] inClose,                         /* IN         */
          ref Int32 outBegIdx,                      /*       OUT  */
          ref Int32 outNbElement,                                     /*       OUT  */
          double[] outReal                       /*       OUT  */
      );
    }
}
