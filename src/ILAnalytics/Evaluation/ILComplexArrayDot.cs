/*
 * Provides the dot operator for two complex arrays by passing both operands' underlying data to
 * ILBase.Dot.
 */
using Analytics.Operators;
using ILNumerics;

namespace ILAnalytics.Evaluation
{
    /// <summary>
    /// The third type argument makes the result a plain complex scalar rather than an array.
    /// </summary>
    public class ILComplexArrayDot : GenericDotOperator<ILTemplateArray<complex>, ILTemplateArray<complex>, complex>
    {
        protected override complex TypedOperation(ILTemplateArray<complex> operand1, ILTemplateArray<complex> operand2)
        {
            // Returns the complex scalar produced by ILBase.Dot.
            return ILBase.Dot(operand1.Data, operand2.Data);
        }
    }
}
