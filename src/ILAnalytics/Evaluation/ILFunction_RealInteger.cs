/*
 * Two parametric functions build a vector filled with one value. The integer parameter gives the
 * length, and the argument is the value put in every element; one returns a column and the other a
 * row.
 */
using ILNumerics;
using AN = Analytics;

namespace ILAnalytics.Evaluation
{
    public class ILCreateRealColumn : AN.Functions.GenericParametricFunction<double, double, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> Func(double p, double x)
        {
            AN.Utilities.CheckIntegerArgument(p,Name);
            // The integer check comes before the cast, and the cast truncates toward zero, so p =
            // 3 and x = 2.5 yield the 3-by-1 column [2.5; 2.5; 2.5].
            int m = (int) p;
            ILArray<double> result = ILMath.array(x, m, 1);
            return (ILRealArray)result;
        }

        protected override string GetName()
        {
            return "Column";
        }
    }

    public class ILCreateRealRow : AN.Functions.GenericParametricFunction<double, double, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> Func(double p, double x)
        {
            AN.Utilities.CheckIntegerArgument(p,Name);
            // Same truncation as the column case, but the size goes to the column count, so p = 4
            // gives a 1-by-4 row of x.
            int n = (int)p;
            ILArray<double> result = ILMath.array(x, 1, n);
            return (ILRealArray)result;
        }

        protected override string GetName()
        {
            return "Row";
        }
    }
}
