/*
 * Divides a complex scalar by a complex array, giving a complex array.
 */
using Analytics.Operators;
using ILNumerics;

namespace ILAnalytics.Evaluation
{
    public class ILComplexComplexArrayDivide : GenericDivideOperator<complex, ILTemplateArray<complex>, ILTemplateArray<complex>>
    {
        protected override ILTemplateArray<complex> TypedOperation(complex operand1, ILTemplateArray<complex> operand2)
        {
            ILArray<complex> result;
            // Vectors and non-square matrices are divided element by element, so 2 / [1, 2i] gives
            // [2, -i]; a square matrix yields the scalar times its inverse.
            if (operand2.Data.IsRowVector ||
                operand2.Data.IsColumnVector ||
                (operand2.Data.IsMatrix && operand2.Data.S[0] != operand2.Data.S[1]))
            {
                // Use element-wise division
                result = operand1 / operand2.Data;
            }
            else
            {
                // Use matrix multiplication
                ILArray<complex> inverse = ILBase.InverseMatrix(operand2.Data);
                result = operand1 * inverse;
            }
            return (ILComplexArray)result;
        }
    }
}
