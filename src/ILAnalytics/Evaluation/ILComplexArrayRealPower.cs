/*
 * Raises a complex array to a real power, element by element for vectors and non-square matrices
 * and as a true matrix power for square matrices.
 */
using System;
using Analytics.Operators;
using ILNumerics;

namespace ILAnalytics.Evaluation
{
    public class ILComplexArrayRealPower : GenericPowerOperator<ILTemplateArray<complex>, double, ILTemplateArray<complex>>
    {
        protected override ILTemplateArray<complex> TypedOperation(ILTemplateArray<complex> operand1, double operand2)
        {
            ILArray<complex> result;
            if (operand1.Data.IsRowVector || operand1.Data.IsColumnVector ||
                (operand1.Data.IsMatrix && operand1.Data.S[0] != operand1.Data.S[1]))
            {
                // Use element-wise power
                result = ILMath.pow(operand1.Data, (complex)operand2);
            }
            else
            {
                // Use matrix multiplication
                Analytics.Utilities.CheckIntegerArgument(operand2, Analytics.Symbols.PowerOperator.ToString());
                // The cast truncates the fraction, so the integer check has to run before it.
                int power = (int)operand2;
                // Starting from the identity makes a power of 0 return I; for a power of -2 on a
                // 2x2 A, the loop forms A*A and the inverse step then gives inv(A^2).
                result = ILMath.tocomplex(ILMath.eye(operand1.Data.S[0], operand1.Data.S[1]));
                bool isInverse = power < 0;
                power = Math.Abs(power);
                for (int i = 1; i <= power; i++)
                {
                    result = ILMath.multiply(result, operand1.Data);
                }
                if (isInverse)
                {
                    result = ILBase.InverseMatrix(result);
                }
            }
            return (ILComplexArray)result;
        }
    }
}
