/*
 * Builds real matrices whose sizes come from two integer-valued doubles: a constant-filled matrix,
 * an identity-style matrix, and matrices of uniform or normally distributed random numbers. Each
 * Func checks both values with AN.Utilities.CheckIntegerArgument before casting them to int. It
 * then builds the ILNumerics array and converts it to the ILRealArray wrapper, which is returned
 * as ILTemplateArray<double>.
 */
using ILNumerics;
using AN = Analytics;

namespace ILAnalytics.Evaluation
{
    public class ILCreateRealMatrix : AN.Functions.GenericBiparametricFunction<double, double, double, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> Func(double p1, double p2, double x)
        {
            AN.Utilities.CheckIntegerArgument(p1, Name);
            AN.Utilities.CheckIntegerArgument(p2, Name);
            int m1 = (int)p1;
            int n1 = (int)p2;
            // p1 is the row count and p2 the column count, so p1 = 2, p2 = 3 and x = 7 give a
            // 2-by-3 matrix of sevens.
            ILArray<double> result = ILMath.array(x, m1, n1);
            return (ILRealArray)result;
        }

        protected override string GetName()
        {
            return "Matrix";
        }
    }

    public class ILCreateRealUnity : AN.Functions.GenericBinaryFunction<double, double, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> Func(double p1, double p2)
        {
            AN.Utilities.CheckIntegerArgument(p1, Name);
            AN.Utilities.CheckIntegerArgument(p2, Name);
            int m1 = (int)p1;
            int n1 = (int)p2;
            // eye puts ones on the main diagonal and zeros elsewhere, also for non-square sizes: 2
            // and 3 give [1 0 0; 0 1 0].
            ILArray<double> result = ILMath.eye(m1, n1);
            return (ILRealArray)result;
        }

        protected override string GetName()
        {
            return "eye";
        }
    }

    public class ILRandom : AN.Functions.GenericBinaryFunction<double, double, ILTemplateArray<double>>
    {
        protected override string GetName()
        {
            return "rand";
        }

        protected override ILTemplateArray<double> Func(double x1, double x2)
        {
            AN.Utilities.CheckIntegerArgument(x1,Name);
            AN.Utilities.CheckIntegerArgument(x2,Name);
            int m = (int)x1;
            int n = (int)x2;
            // Unlike the other creators, the two sizes here are plain arguments rather than
            // parameters. Each call draws new values, so repeated evaluations with the same sizes
            // give different matrices.
            ILArray<double> result = ILMath.rand(m,n);
            return (ILRealArray)result;
        }
    }

    public class ILRandomNormal : AN.Functions.GenericBinaryFunction<double, double, ILTemplateArray<double>>
    {
        protected override string GetName()
        {
            return "randn";
        }

        protected override ILTemplateArray<double> Func(double x1, double x2)
        {
            AN.Utilities.CheckIntegerArgument(x1, Name);
            AN.Utilities.CheckIntegerArgument(x2, Name);
            int m = (int)x1;
            int n = (int)x2;
            ILArray<double> result = ILMath.randn(m, n);
            return (ILRealArray)result;
        }
    }
}
