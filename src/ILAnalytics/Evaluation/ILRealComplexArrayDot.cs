/*
 * Forms a dot product of a real and a complex array, conjugating the complex operand before
 * summing all element-wise products, so [1, 2] with [i, 3] gives 6 - i.
 */
using Analytics.Operators;
using ILNumerics;

namespace ILAnalytics.Evaluation
{
    public class ILRealComplexArrayDot : GenericDotOperator<ILTemplateArray<double>, ILTemplateArray<complex>, complex>
    {
        protected override complex TypedOperation(ILTemplateArray<double> operand1, ILTemplateArray<complex> operand2)
        {
            ILArray<complex> result = ILMath.sumall(ILMath.tocomplex(operand1.Data) * ILMath.conj(operand2.Data));
            return result.GetValue(0);
        }
    }
}
