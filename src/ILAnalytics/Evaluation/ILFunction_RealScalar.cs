/*
 * Reduces a real array to one double: a norm whose kind is a parameter, the trace and the rank.
 * Each calls its ILMath routine on Data and returns element 0 of the one-element result.
 */
using ILNumerics;
using AN = Analytics;

namespace ILAnalytics.Evaluation
{
    public class ILRealNorm : AN.Functions.GenericParametricFunction<double, ILTemplateArray<double>, double>
    {
        protected override string GetName()
        {
            return "norm";
        }

        protected override double Func(double p, ILTemplateArray<double> x)
        {
            // p goes straight to ILMath.norm as its second argument with no integer check, so
            // fractional values are forwarded as given.
            ILArray<double> result = ILMath.norm(x.Data, p);
            return result.GetValue(0);
        }
    }

    public class ILRealTrace : AN.Functions.GenericSimpleFunction<ILTemplateArray<double>, double>
    {
        protected override string GetName()
        {
            return "trace";
        }

        protected override double Func(ILTemplateArray<double> x)
        {
            ILArray<double> result = ILMath.trace(x.Data);
            return result.GetValue(0);
        }
    }

    public class ILRealRank : AN.Functions.GenericSimpleFunction<ILTemplateArray<double>, double>
    {
        protected override string GetName()
        {
            return "rank";
        }

        protected override double Func(ILTemplateArray<double> x)
        {
            ILArray<double> result = ILMath.rank(x.Data, -1d);
            return result.GetValue(0);
        }
    }
}
