/*
 * Divides one complex array by another, choosing between element-wise division and multiplication
 * by the divisor's inverse according to the operands' shapes.
 */
using Analytics.Operators;
using ILNumerics;

namespace ILAnalytics.Evaluation
{
    public class ILComplexArrayDivide : GenericDivideOperator<ILTemplateArray<complex>, ILTemplateArray<complex>, ILTemplateArray<complex>>
    {
        protected override ILTemplateArray<complex> TypedOperation(ILTemplateArray<complex> operand1, ILTemplateArray<complex> operand2)
        {
            ILArray<complex> result;
            // Element-wise division applies when both operands are row vectors, both are column
            // vectors, or the divisor is a non-square matrix; a square divisor B gives A times
            // inv(B), the right division A/B.
            if (operand1.Data.IsRowVector && operand2.Data.IsRowVector ||
                operand1.Data.IsColumnVector && operand2.Data.IsColumnVector ||
                (operand2.Data.IsMatrix && operand2.Data.S[0] != operand2.Data.S[1]))
            {
                // Use element-wise division
                result = operand1.Data / operand2.Data;
            }
            else 
            {
                // Use matrix multiplication
                ILArray<complex> inverse = ILBase.InverseMatrix(operand2.Data);
                result = ILMath.multiply(operand1.Data, inverse);
            }
            return (ILComplexArray)result;
        }        
    }
}
