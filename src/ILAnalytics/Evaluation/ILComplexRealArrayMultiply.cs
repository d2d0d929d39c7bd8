/*
 * Multiplies a complex array by a real array after converting the real one to complex.
 */
using Analytics.Operators;
using ILNumerics;

namespace ILAnalytics.Evaluation
{
    public class ILComplexRealArrayMultiply : GenericMultiplyOperator<ILTemplateArray<complex>, ILTemplateArray<double>, ILTemplateArray<complex>>
    {
        protected override ILTemplateArray<complex> TypedOperation(ILTemplateArray<complex> operand1, ILTemplateArray<double> operand2)
        {
            ILArray<complex> result;
            // Two row vectors or two column vectors multiply element by element, so [1, 2] and [3,
            // 4] give [3, 8]; any other pairing is a matrix product.
            if (operand1.Data.IsRowVector && operand2.Data.IsRowVector ||
                operand1.Data.IsColumnVector && operand2.Data.IsColumnVector)
            {
                result = operand1.Data * ILMath.tocomplex(operand2.Data);
            }
            else
            {
                result = ILMath.multiply(operand1.Data, ILMath.tocomplex(operand2.Data));
            }
            return (ILComplexArray)result;
        }        
    }
}
