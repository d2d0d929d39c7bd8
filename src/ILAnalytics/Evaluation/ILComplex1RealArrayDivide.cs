/*
 * Divides a complex scalar by a real array, converting the real values to complex so the result is
 * always a complex array.
 */
using Analytics.Operators;
using ILNumerics;

namespace ILAnalytics.Evaluation
{
    public class ILComplex1RealArrayDivide : GenericDivideOperator<complex, ILTemplateArray<double>, ILTemplateArray<complex>>
    {
        protected override ILTemplateArray<complex> TypedOperation(complex operand1, ILTemplateArray<double> operand2)
        {
            ILArray<complex> result;
            // Vectors and non-square matrices are divided element by element, so 2 / [1, 4] gives
            // [2, 0.5]; a square matrix instead yields operand1 times its inverse.
            if (operand2.Data.IsRowVector ||
                operand2.Data.IsColumnVector ||
                (operand2.Data.IsMatrix && operand2.Data.S[0] != operand2.Data.S[1]))
            {
                // Use element-wise division
                result = operand1 / ILMath.tocomplex(operand2.Data);
            }
            else
            {
                // Use matrix multiplication
                ILArray<double> inverse = ILBase.InverseMatrix(operand2.Data);
                result = operand1 * ILMath.tocomplex(inverse);
            }
            return (ILComplexArray)result;
        }
    }
}
