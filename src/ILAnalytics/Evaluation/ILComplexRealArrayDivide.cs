/*
 * Divides a complex array by a real array, converting the real operand to complex before either
 * form of division is applied.
 */
using Analytics.Operators;
using ILNumerics;

namespace ILAnalytics.Evaluation
{
    public class ILComplexRealArrayDivide : GenericDivideOperator<ILTemplateArray<complex>, ILTemplateArray<double>, ILTemplateArray<complex>>
    {
        protected override ILTemplateArray<complex> TypedOperation(ILTemplateArray<complex> operand1, ILTemplateArray<double> operand2)
        {
            ILArray<complex> result;
            // Matching row vectors, matching column vectors or a non-square real divisor divide
            // element by element; otherwise the real divisor is inverted while still real,
            // converted to complex, and multiplied onto operand1 from the right.
            if (operand1.Data.IsRowVector && operand2.Data.IsRowVector ||
                operand1.Data.IsColumnVector && operand2.Data.IsColumnVector ||
                (operand2.Data.IsMatrix && operand2.Data.S[0] != operand2.Data.S[1]))
            {
                // Use element-wise division
                result = operand1.Data / ILMath.tocomplex(operand2.Data);
            }
            else
            {
                // Use matrix multiplication
                ILArray<double> inverse = ILBase.InverseMatrix(operand2.Data);
                result = ILMath.multiply(operand1.Data, ILMath.tocomplex(inverse));
            }
            return (ILComplexArray)result;
        }
    }
}
