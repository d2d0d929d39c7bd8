/*
 * Divides a real array by a complex array, converting the real operand to complex so both forms of
 * division produce complex values.
 */
using Analytics.Operators;
using ILNumerics;

namespace ILAnalytics.Evaluation
{
    public class ILRealComplexArrayDivide : GenericDivideOperator<ILTemplateArray<double>, ILTemplateArray<complex>, ILTemplateArray<complex>>
    {
        protected override ILTemplateArray<complex> TypedOperation(ILTemplateArray<double> operand1, ILTemplateArray<complex> operand2)
        {
            ILArray<complex> result;
            // Matching row vectors, matching column vectors or a non-square divisor divide element
            // by element; a square complex divisor is inverted and multiplied onto the converted
            // real array from the right.
            if (operand1.Data.IsRowVector && operand2.Data.IsRowVector ||
                operand1.Data.IsColumnVector && operand2.Data.IsColumnVector ||
                (operand2.Data.IsMatrix && operand2.Data.S[0] != operand2.Data.S[1]))
            {
                // Use element-wise division
                result = ILMath.tocomplex(operand1.Data) / operand2.Data;
            }
            else
            {
                // Use matrix multiplication
                ILArray<complex> inverse = ILBase.InverseMatrix(operand2.Data);
                result = ILMath.multiply(ILMath.tocomplex(operand1.Data), inverse);
            }
            return (ILComplexArray)result;
        }
    }
}
