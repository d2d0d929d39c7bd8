/*
 * Forms a dot product of a complex and a real array by summing every element-wise product with no
 * conjugation, so [1+i, 2] with [3, 4] gives 11+3i.
 */
using Analytics.Operators;
using ILNumerics;

namespace ILAnalytics.Evaluation
{
    public class ILComplexRealArrayDot : GenericDotOperator<ILTemplateArray<complex>, ILTemplateArray<double>, complex>
    {
        protected override complex TypedOperation(ILTemplateArray<complex> operand1, ILTemplateArray<double> operand2)
        {
            ILArray<complex> result = ILMath.sumall(operand1.Data * ILMath.tocomplex(operand2.Data));
            return result.GetValue(0);
        }
    }
}
