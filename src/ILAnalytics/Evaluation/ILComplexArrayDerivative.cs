/*
 * Takes the first-order difference of a complex array with ILMath.diff, so [1, 4, 9] becomes [3,
 * 5], one element shorter.
 */
using Analytics.Operators;
using ILNumerics;

namespace ILAnalytics.Evaluation
{
    public class ILComplexArrayDerivative : GenericDerivativeOperator<ILTemplateArray<complex>, ILTemplateArray<complex>>
    {
        protected override ILTemplateArray<complex> TypedOperation(ILTemplateArray<complex> operand)
        {
            ILArray<complex> result = ILMath.diff(operand.Data, 1, -1);
            return (ILComplexArray)result;
        }
    }
}
