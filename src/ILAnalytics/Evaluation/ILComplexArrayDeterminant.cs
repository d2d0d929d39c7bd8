/*
 * Computes the determinant of a complex array with ILMath.det and returns the first element of
 * that result as a complex scalar.
 */
using Analytics.Operators;
using ILNumerics;

namespace ILAnalytics.Evaluation
{
    public class ILComplexArrayDeterminant : GenericDeltaOperator<ILTemplateArray<complex>, complex>
    {
        protected override complex TypedOperation(ILTemplateArray<complex> operand)
        {
            ILArray<complex> result = ILMath.det(operand.Data);
            return result.GetValue(0);
        }
    }
}
