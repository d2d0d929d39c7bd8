/*
 * Raises each element of a complex array to a complex power with ILMath.pow; both branches make
 * the same call, so the array's shape does not change the result.
 */
using Analytics.Operators;
using ILNumerics;

namespace ILAnalytics.Evaluation
{
    public class ILComplexArrayComplexPower : GenericPowerOperator<ILTemplateArray<complex>, complex, ILTemplateArray<complex>>
    {
        protected override ILTemplateArray<complex> TypedOperation(ILTemplateArray<complex> operand1, complex operand2)
        {
            ILArray<complex> result;
            if (operand1.Data.IsRowVector || operand1.Data.IsColumnVector)
            {
                // Use element-wise power
                result = ILMath.pow(operand1.Data, operand2);
            }
            else
            {
                result = ILMath.pow(operand1.Data, operand2);
            }
            return (ILComplexArray)result;
        }
    }
}
