/*
 * Multiplies a real array by a complex array, converting the real one to complex first.
 */
using Analytics.Operators;
using ILNumerics;

namespace ILAnalytics.Evaluation
{
    public class ILRealComplexArrayMultiply : GenericMultiplyOperator<ILTemplateArray<double>, ILTemplateArray<complex>, ILTemplateArray<complex>>
    {
        protected override ILTemplateArray<complex> TypedOperation(ILTemplateArray<double> operand1, ILTemplateArray<complex> operand2)
        {
            ILArray<complex> result;
            // Two row vectors or two column vectors multiply element by element; any other
            // pairing, such as a row times a column, is a matrix product, so [1, 2] times [3; 4]
            // gives [11].
            if (operand1.Data.IsRowVector && operand2.Data.IsRowVector ||
                operand1.Data.IsColumnVector && operand2.Data.IsColumnVector)
            {
                result = ILMath.tocomplex(operand1.Data) * operand2.Data;
            }
            else
            {
                result = ILMath.multiply(ILMath.tocomplex(operand1.Data), operand2.Data);
            }
            return (ILComplexArray)result;
        }        
    }
}
