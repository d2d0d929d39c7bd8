/*
 * Wraps ILNumerics routines on real double arrays as named functions. Each class overrides Func to
 * take the ILNumerics array out of its ILTemplateArray<double> inputs through Data and call one
 * ILMath routine. It returns either the ILRealArray conversion of the result or, for reductions,
 * the first element as a double. GetName supplies the symbol the function is known by; several
 * classes share a symbol (max, min, the beta symbol) and differ only in base class, arity and
 * argument types. Integer orders are checked with AN.Utilities.CheckIntegerArgument and then
 * truncated to int.
 */
using ILNumerics;
using AN = Analytics;

namespace ILAnalytics.Evaluation
{
    /// <summary>
    /// Element-wise maximum of two arrays, returning an array; ILRealMaximum uses the same name for
    /// the reduction of one array to a double. Whether the sizes of x1 and x2 fit together is left
    /// to ILMath.max.
    /// </summary>
    public class ILRealMax : AN.Functions.GenericBinaryFunction<ILTemplateArray<double>,
        ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> Func(ILTemplateArray<double> x1, ILTemplateArray<double> x2)
        {
            ILArray<double> result = ILMath.max(x1.Data, x2.Data);
            return (ILRealArray)result;
        }

        protected override string GetName()
        {
            return "max";
        }
    }

    public class ILRealMaximum : AN.Functions.GenericSimpleFunction<ILTemplateArray<double>, double>
    {
        protected override string GetName()
        {
            return "max";
        }

        protected override double Func(ILTemplateArray<double> x)
        {
            // maxall reduces over every element whatever the shape and yields a one-element array,
            // so GetValue(0) is the whole result; for [3 9; 4 1] this returns 9.
            ILArray<double> result = ILMath.maxall(x.Data);
            return result.GetValue(0);
        }
    }

    /// <summary>
    /// Element-wise minimum, pairing with ILRealMinimum the same way ILRealMax pairs with
    /// ILRealMaximum.
    /// </summary>
    public class ILRealMin : AN.Functions.GenericBinaryFunction<ILTemplateArray<double>,
        ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> Func(ILTemplateArray<double> x1, ILTemplateArray<double> x2)
        {
            ILArray<double> result = ILMath.min(x1.Data, x2.Data);
            return (ILRealArray)result;
        }

        protected override string GetName()
        {
            return "min";
        }
    }

    public class ILRealMinimum : AN.Functions.GenericSimpleFunction<ILTemplateArray<double>, double>
    {
        protected override string GetName()
        {
            return "min";
        }

        protected override double Func(ILTemplateArray<double> x)
        {
            // As with maxall, the single element of the reduction is returned, so [3 9; 4 1] gives
            // 1.
            ILArray<double> result = ILMath.minall(x.Data);
            return result.GetValue(0);
        }
    }

    public class ILRealMean : AN.Functions.GenericSimpleFunction<ILTemplateArray<double>, double>
    {
        protected override string GetName()
        {
            return "mean";
        }

        protected override double Func(ILTemplateArray<double> x)
        {
            // Only element 0 of the array that ILMath.mean returns becomes the double result. The
            // -1 passed as its dimension argument decides which dimension is averaged.
            ILArray<double> result = ILMath.mean(x.Data, -1);
            return result.GetValue(0);
        }
    }

    public class ILRealMod : AN.Functions.GenericBinaryFunction<ILTemplateArray<double>,
        ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> Func(ILTemplateArray<double> x1, ILTemplateArray<double> x2)
        {
            // Element-wise remainder of x1 by x2 computed by ILMath.mod; how the shapes of the two
            // arrays are matched is left to that routine.
            ILArray<double> result = ILMath.mod(x1.Data, x2.Data);
            return (ILRealArray)result;
        }

        protected override string GetName()
        {
            return "mod";
        }
    }

    public class ILRealSort : AN.Functions.GenericParametricFunction<bool, ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> Func(bool p, ILTemplateArray<double> x)
        {
            // The Boolean parameter of this parametric function goes unchanged to ILMath.sort as
            // its flag argument, while the array argument is what gets sorted.
            ILArray<double> result = ILMath.sort(x.Data, p);
            return (ILRealArray)result;
        }

        protected override string GetName()
        {
            return "sort";
        }
    }

    /// <summary>
    /// Beta function of two arrays via ILMath.beta. It reports the same name as
    /// ILRealBetaIncomplete, which instead takes two scalar parameters plus one array.
    /// </summary>
    public class ILRealBeta : AN.Functions.GenericBinaryFunction<ILTemplateArray<double>,
        ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> Func(ILTemplateArray<double> x1, ILTemplateArray<double> x2)
        {
            ILArray<double> result = ILMath.beta(x1.Data, x2.Data);
            return (ILRealArray)result;
        }

        protected override string GetName()
        {
            return ILLiterals.BetaName;
        }
    }

    public class ILRealBetaIncomplete : AN.Functions.GenericBiparametricFunction<double, double,
        ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> Func(double p1, double p2, ILTemplateArray<double> x)
        {
            // p1 and p2 go to ILMath.betaIncomplete as its first two arguments with no integer
            // check, so fractional values pass through as given; x supplies the points evaluated.
            ILArray<double> result = ILMath.betaIncomplete(p1, p2, x.Data);
            return (ILRealArray)result;
        }

        protected override string GetName()
        {
            return ILLiterals.BetaName;
        }
    }

    public class ILRealGamma : AN.Functions.GenericSimpleFunction<ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> Func(ILTemplateArray<double> x)
        {
            // Gamma of x through ILMath.gamma; ILRealGammaLog below calls the log variant and
            // names itself with the same symbol.
            ILArray<double> result = ILMath.gamma(x.Data);
            return (ILRealArray)result;
        }

        protected override string GetName()
        {
            return ILLiterals.GammaName;
        }
    }

    public class ILRealGammaLog : AN.Functions.GenericSimpleFunction<ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> Func(ILTemplateArray<double> x)
        {
            ILArray<double> result = ILMath.gammaLog(x.Data);
            return (ILRealArray)result;
        }

        protected override string GetName()
        {
            // The name is the gamma symbol followed by the text in LogarithmIndex, so it changes
            // if either literal changes.
            return ILLiterals.GammaName + ILLiterals.LogarithmIndex;
        }
    }

    /// <summary>
    /// Unlike the Bessel order parameters, p here is a whole array rather than a checked integer.
    /// Both arrays go to ILMath.gammaIncomplete in the order p, x.
    /// </summary>
    public class ILRealGammaLowerIncomplete : AN.Functions.GenericParametricFunction<ILTemplateArray<double>,
        ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override string GetName()
        {
            return ILLiterals.GammaLowerName;
        }

        protected override ILTemplateArray<double> Func(ILTemplateArray<double> p, ILTemplateArray<double> x)
        {
            ILArray<double> result = ILMath.gammaIncomplete(p.Data, x.Data);
            return (ILRealArray)result;
        }
    }

    public class ILRealDigamma : AN.Functions.GenericSimpleFunction<ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> Func(ILTemplateArray<double> x)
        {
            // Digamma of x via ILMath.diGamma, named by the Greek-letter entry that
            // ILLiterals.DigammaName selects.
            ILArray<double> result = ILMath.diGamma(x.Data);
            return (ILRealArray)result;
        }

        protected override string GetName()
        {
            return ILLiterals.DigammaName;
        }
    }

    /// <summary>
    /// The three error-function classes differ only in the ILMath routine they call and the literal
    /// they return as name (erf, erfc, erf_1).
    /// </summary>
    public class ILRealError : AN.Functions.GenericSimpleFunction<ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> Func(ILTemplateArray<double> x)
        {
            ILArray<double> result = ILMath.errorFunction(x.Data);
            return (ILRealArray)result;
        }

        protected override string GetName()
        {
            return ILLiterals.ErrorName;
        }
    }

    public class ILRealErrorComplementary : AN.Functions.GenericSimpleFunction<ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> Func(ILTemplateArray<double> x)
        {
            ILArray<double> result = ILMath.errorFunctionComplement(x.Data);
            return (ILRealArray)result;
        }

        protected override string GetName()
        {
            return ILLiterals.ErrorComplementaryName;
        }
    }

    public class ILRealErrorInverse : AN.Functions.GenericSimpleFunction<ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> Func(ILTemplateArray<double> x)
        {
            // The inverse error function is defined mathematically on the open interval (-1, 1);
            // what comes back for values outside it is up to ILMath.
            ILArray<double> result = ILMath.errorFunctionInverse(x.Data);
            return (ILRealArray)result;
        }

        protected override string GetName()
        {
            return ILLiterals.ErrorInverseName;
        }
    }

    public class ILRealBesselI0 : AN.Functions.GenericSimpleFunction<ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> Func(ILTemplateArray<double> x)
        {
            ILArray<double> result = ILMath.besselModifiedI0(x.Data);
            return (ILRealArray)result;
        }

        protected override string GetName()
        {
            return ILLiterals.BesselI0Name;
        }
    }

    public class ILRealBesselI1 : AN.Functions.GenericSimpleFunction<ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> Func(ILTemplateArray<double> x)
        {
            ILArray<double> result = ILMath.besselModifiedI1(x.Data);
            return (ILRealArray)result;
        }

        protected override string GetName()
        {
            return ILLiterals.BesselI1Name;
        }
    }

    /// <summary>
    /// K0 and K1 call the modified Bessel routines of the second kind, matching I0 and I1 of the
    /// first kind above.
    /// </summary>
    public class ILRealBesselK0 : AN.Functions.GenericSimpleFunction<ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> Func(ILTemplateArray<double> x)
        {
            ILArray<double> result = ILMath.besselModifiedK0(x.Data);
            return (ILRealArray)result;
        }

        protected override string GetName()
        {
            return ILLiterals.BesselK0Name;
        }
    }

    public class ILRealBesselK1 : AN.Functions.GenericSimpleFunction<ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> Func(ILTemplateArray<double> x)
        {
            ILArray<double> result = ILMath.besselModifiedK1(x.Data);
            return (ILRealArray)result;
        }

        protected override string GetName()
        {
            return ILLiterals.BesselK1Name;
        }
    }

    /// <summary>
    /// J and Y are the ordinary Bessel functions of the first and second kind, in orders 0 and 1.
    /// </summary>
    public class ILRealBesselJ0 : AN.Functions.GenericSimpleFunction<ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> Func(ILTemplateArray<double> x)
        {
            ILArray<double> result = ILMath.besselJ0(x.Data);
            return (ILRealArray)result;
        }

        protected override string GetName()
        {
            return ILLiterals.BesselJ0Name;
        }
    }

    public class ILRealBesselJ1 : AN.Functions.GenericSimpleFunction<ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> Func(ILTemplateArray<double> x)
        {
            ILArray<double> result = ILMath.besselJ1(x.Data);
            return (ILRealArray)result;
        }

        protected override string GetName()
        {
            return ILLiterals.BesselJ1Name;
        }
    }

    public class ILRealBesselY0 : AN.Functions.GenericSimpleFunction<ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> Func(ILTemplateArray<double> x)
        {
            ILArray<double> result = ILMath.besselY0(x.Data);
            return (ILRealArray)result;
        }

        protected override string GetName()
        {
            return ILLiterals.BesselY0Name;
        }
    }

    public class ILRealBesselY1 : AN.Functions.GenericSimpleFunction<ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> Func(ILTemplateArray<double> x)
        {
            ILArray<double> result = ILMath.besselY1(x.Data);
            return (ILRealArray)result;
        }

        protected override string GetName()
        {
            return ILLiterals.BesselY1Name;
        }
    }

    /// <summary>
    /// The four order-parametric Bessel classes take the order as a double parameter and require it
    /// to be an integer via CheckIntegerArgument. The truncated value is passed after x.Data.
    /// </summary>
    public class ILRealBesselI : AN.Functions.GenericParametricFunction<double, ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override string GetName()
        {
            return ILLiterals.BesselIName;
        }

        protected override ILTemplateArray<double> Func(double p, ILTemplateArray<double> x)
        {
            AN.Utilities.CheckIntegerArgument(p, Name);
            int v = (int)p;
            ILArray<double> result = ILMath.besselModifiedIn(x.Data, v);
            return (ILRealArray)result;
        }
    }

    public class ILRealBesselK : AN.Functions.GenericParametricFunction<double, ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override string GetName()
        {
            return ILLiterals.BesselKName;
        }

        protected override ILTemplateArray<double> Func(double p, ILTemplateArray<double> x)
        {
            AN.Utilities.CheckIntegerArgument(p, Name);
            int v = (int)p;
            // Same pattern with the second-kind modified routine, with the order as the second
            // argument after the data.
            ILArray<double> result = ILMath.besselModifiedKn(x.Data, v);
            return (ILRealArray)result;
        }
    }

    public class ILRealBesselJ : AN.Functions.GenericParametricFunction<double, ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override string GetName()
        {
            return ILLiterals.BesselJName;
        }

        protected override ILTemplateArray<double> Func(double p, ILTemplateArray<double> x)
        {
            AN.Utilities.CheckIntegerArgument(p, Name);
            int v = (int)p;
            // Integer order of the ordinary first-kind Bessel function, so p = 3.0 evaluates J of
            // order 3.
            ILArray<double> result = ILMath.besselJn(x.Data, v);
            return (ILRealArray)result;
        }
    }

    public class ILRealBesselY : AN.Functions.GenericParametricFunction<double, ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override string GetName()
        {
            return ILLiterals.BesselYName;
        }

        protected override ILTemplateArray<double> Func(double p, ILTemplateArray<double> x)
        {
            AN.Utilities.CheckIntegerArgument(p, Name);
            int v = (int)p;
            // Second-kind ordinary Bessel function of order v; a value CheckIntegerArgument
            // accepts, such as 1.0, truncates exactly to 1.
            ILArray<double> result = ILMath.besselYn(x.Data, v);
            return (ILRealArray)result;
        }
    }
}
