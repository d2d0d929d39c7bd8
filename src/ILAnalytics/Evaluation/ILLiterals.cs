/*
 * Holds the display names used by the function classes' GetName overrides and parses
 * complex-number literals through ILNumerics. Composite names are joined from simpler fields at
 * class initialization. Both parsing helpers use the same call to ILUtilities.IsComplex with the
 * current culture.
 */
using System;
using ILNumerics;
using AN = Analytics;

namespace ILAnalytics.Evaluation
{
    public static class ILLiterals
    {
        /// <summary>
        /// Static readonly fields initialize in declaration order, so ZeroIndex, OneIndex and the
        /// single-letter Bessel names must stay above the composite Bessel names built from them,
        /// or those would read default values.
        /// </summary>
        public static readonly char ZeroIndex = AN.Symbols.SubscriptDigits[0];
        public static readonly char OneIndex = AN.Symbols.SubscriptDigits[1];
        public static readonly string LogarithmIndex = "log";
        /// <summary>
        /// The Greek names are taken by index from AN.Symbols.GreekLetterrs, so they depend on the
        /// order of that table.
        /// </summary>
        public static readonly string BetaName = AN.Symbols.GreekLetterrs[1].ToString();
        public static readonly string GammaName = AN.Symbols.GreekLetterrs[2].ToString();
        public static readonly string GammaLowerName = AN.Symbols.GreekLetterrs[26].ToString();
        public static readonly string DigammaName = AN.Symbols.GreekLetterrs[46].ToString();
        public static readonly string ErrorName = "erf";
        public static readonly string ErrorComplementaryName = "erfc";
        public static readonly string ErrorInverseName = "erf_1";
        public static readonly string BesselIName = "I";
        public static readonly string BesselJName = "J";
        public static readonly string BesselKName = "K";
        public static readonly string BesselYName = "Y";
        public static readonly string BesselI0Name = BesselIName + ZeroIndex;
        public static readonly string BesselJ0Name = BesselJName + ZeroIndex;
        public static readonly string BesselK0Name = BesselKName + ZeroIndex;
        public static readonly string BesselY0Name = BesselYName + ZeroIndex;
        public static readonly string BesselI1Name = BesselIName + OneIndex;
        public static readonly string BesselJ1Name = BesselJName + OneIndex;
        public static readonly string BesselK1Name = BesselKName + OneIndex;
        public static readonly string BesselY1Name = BesselYName + OneIndex;

        public static bool IsILComplex(string literal)
        {
            complex value;
            // The parsed value is discarded and only the success flag is returned. Because
            // CurrentCulture is passed, the accepted number format follows the running thread's
            // culture.
            return ILUtilities.IsComplex(literal,
                System.Globalization.CultureInfo.CurrentCulture, out value);
        }

        public static object EvaluateILComplex(string literal, out Type t)
        {
            // On failure both the returned object and t stay null; on success the complex value is
            // boxed into result and t is set to ILTypes.ComplexType.
            t = null;
            object result = null;
            complex value;
            if (ILUtilities.IsComplex(literal,
                System.Globalization.CultureInfo.CurrentCulture, out value))
            {
                result = value;
                t = ILTypes.ComplexType;
            }
            return result;
        }
    }
}
