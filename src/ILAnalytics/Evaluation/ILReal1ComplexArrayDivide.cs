/*
 * Divides a real scalar by a complex array, lifting the scalar to complex so the result is a
 * complex array.
 */
using Analytics.Operators;
using ILNumerics;

namespace ILAnalytics.Evaluation
{
    public class ILReal1ComplexArrayDivide : GenericDivideOperator<double, ILTemplateArray<complex>, ILTemplateArray<complex>>
    {
        protected override ILTemplateArray<complex> TypedOperation(double operand1, ILTemplateArray<complex> operand2)
        {
            ILArray<complex> result;
            // Vectors and non-square matrices take element-wise division, so 1 / [i, 2] gives [-i,
            // 0.5]; a square matrix gives the scalar times its inverse.
            if (operand2.Data.IsRowVector ||
                operand2.Data.IsColumnVector ||
                (operand2.Data.IsMatrix && operand2.Data.S[0] != operand2.Data.S[1]))
            {
                // Use element-wise division
                result = ILMath.tocomplex(operand1) / operand2.Data;
            }
            else 
            {
                // Use matrix multiplication
                ILArray<complex> inverse = ILBase.InverseMatrix(operand2.Data);
                result = ILMath.tocomplex(operand1) * inverse;
            }
            return (ILComplexArray)result;
        }
    }
}
