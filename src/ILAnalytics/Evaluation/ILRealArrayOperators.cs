/*
 * Real-valued array operators for the evaluator: multiply, divide, scalar-by-array divide, power,
 * dot product, factorial, determinant and derivative. Each class overrides TypedOperation, reads
 * the ILNumerics array from Data, computes with ILMath or ILBase, and converts the result back to
 * ILRealArray. Multiply, divide and power choose between element-wise work and matrix algebra from
 * the shapes of their operands. The square-matrix cases of divide and power rely on matrix
 * inversion through ILBase.InverseMatrix.
 */
namespace ILAnalytics.Evaluation
{
    using System;
    using Analytics;
    using Analytics.Operators;
    using ILNumerics;

    public class ILRealArrayMultiply
        : GenericMultiplyOperator<ILTemplateArray<double>, ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> TypedOperation( ILTemplateArray<double> operand1,
                                                                   ILTemplateArray<double> operand2 )
        {
            ILArray<double> result;
            // Matching vector orientations multiply element by element, e.g. [1 2] and [3 4] give
            // [3 8]. Every other pair becomes a matrix product, so the inner dimensions must
            // agree, e.g. a 2x3 by a 3x2 gives a 2x2.
            if ( ( operand1.Data.IsRowVector && operand2.Data.IsRowVector ) ||
                 ( operand1.Data.IsColumnVector && operand2.Data.IsColumnVector ) )
            {
                result = operand1.Data*operand2.Data;
            }
            else
            {
                result = ILMath.multiply( operand1.Data, operand2.Data );
            }
            return (ILRealArray) result;
        }
    }

    public class ILRealArrayDivide
        : GenericDivideOperator<ILTemplateArray<double>, ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> TypedOperation( ILTemplateArray<double> operand1,
                                                                   ILTemplateArray<double> operand2 )
        {
            ILArray<double> result;
            // Element-wise division is used for matching vector orientations, or when the divisor
            // is a non-square matrix such as a 2x3 divided by a 2x3. A square divisor instead
            // gives operand1 times its inverse, so A / B with B 3x3 becomes A·B^-1, and operand1
            // must then have 3 columns.
            if ( ( operand1.Data.IsRowVector && operand2.Data.IsRowVector ) ||
                 ( operand1.Data.IsColumnVector && operand2.Data.IsColumnVector ) ||
                 ( operand2.Data.IsMatrix && operand2.Data.S[ 0 ] != operand2.Data.S[ 1 ] ) )
            {
                result = operand1.Data/operand2.Data;
            }
            else
            {
                var opInvert = ILBase.InverseMatrix( operand2.Data );
                result = ILMath.multiply( operand1.Data, opInvert );
            }

            return (ILRealArray) result;
        }
    }

    public class ILRealRealArrayDivide
        : GenericDivideOperator<double, ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> TypedOperation( double operand1,
                                                                   ILTemplateArray<double> operand2 )
        {
            ILArray<double> result;
            // A vector or non-square matrix divisor is divided into the scalar element by element,
            // e.g. 1 / [2 4] gives [0.5 0.25]. A square matrix gives the scalar times its inverse,
            // e.g. 2 / A for a 2x2 A is 2·A^-1.
            if ( operand2.Data.IsRowVector ||
                 operand2.Data.IsColumnVector || ( operand2.Data.IsMatrix && operand2.Data.S[ 0 ] != operand2.Data.S[ 1 ] ) )
            {
                result = operand1/operand2.Data;
            }
            else
            {
                var opInvert = ILBase.InverseMatrix( operand2.Data );
                result = operand1*opInvert;
            }

            return (ILRealArray) result;
        }
    }

    public class ILRealArrayRealPower
        : GenericPowerOperator<ILTemplateArray<double>, double, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> TypedOperation( ILTemplateArray<double> operand1,
                                                                   double operand2 )
        {
            ILArray<double> result;

            // Vectors and non-square matrices are raised element by element; only a square matrix
            // takes the matrix-power path below.
            if ( operand1.Data.IsRowVector || operand1.Data.IsColumnVector ||
                 ( operand1.Data.IsMatrix && operand1.Data.S[ 0 ] != operand1.Data.S[ 1 ] ) )
            {
                result = ILMath.pow( operand1.Data, operand2 );
            }
            else
            {
                // The matrix path needs a whole number of repeated products, so the exponent goes
                // through CheckIntegerArgument before the cast to int.
                Utilities.CheckIntegerArgument( operand2, Symbols.PowerOperator.ToString() );
                int power = (int) operand2;
                // Starting from the identity makes a zero exponent return the identity, and each
                // pass of the loop multiplies in one more copy of the matrix.
                result = ILMath.eye( operand1.Data.S[ 0 ], operand1.Data.S[ 1 ] );
                bool powerIsNegative = power < 0;
                power = Math.Abs( power );
                for ( int cnt = 1; cnt <= power; cnt++ )
                {
                    result = ILMath.multiply( result, operand1.Data );
                }

                // A negative exponent is handled by building the positive power first and then
                // inverting it, e.g. A^-2 gives I·A·A and then (A·A)^-1.
                if ( powerIsNegative )
                {
                    result = ILBase.InverseMatrix( result );
                }
            }

            return (ILRealArray) result;
        }
    }

    public class ILRealArrayDot
        : GenericDotOperator<ILTemplateArray<double>, ILTemplateArray<double>, double>
    {
        protected override double TypedOperation( ILTemplateArray<double> operand1,
                                                  ILTemplateArray<double> operand2 )
        {
            // Reduces two arrays to one real through ILBase.Dot, so this operator's result type is
            // double rather than an array.
            return ILBase.Dot( operand1.Data, operand2.Data );
        }
    }

    public class ILRealArrayFactorial
        : GenericFactorialOperator<ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> TypedOperation( ILTemplateArray<double> operand )
        {
            // Elements are converted to 32-bit integers before ILMath.factorial, so the factorial
            // is taken per element on those integer values.
            ILArray<int> integers = ILMath.toint32( operand.Data );
            ILArray<double> result = ILMath.factorial( integers );
            return (ILRealArray) result;
        }
    }

    public class ILRealArrayDeterminant
        : GenericDeltaOperator<ILTemplateArray<double>, double>
    {
        protected override double TypedOperation( ILTemplateArray<double> operand )
        {
            // ILMath.det returns an array, and its first element holds the determinant that is
            // returned as a plain double.
            ILArray<double> determinant = ILMath.det( operand.Data );
            return determinant.GetValue( 0 );
        }
    }

    public class ILRealArrayDerivative
        : GenericDerivativeOperator<ILTemplateArray<double>, ILTemplateArray<double>>
    {
        protected override ILTemplateArray<double> TypedOperation( ILTemplateArray<double> operand )
        {
            // Order 1 asks ILMath.diff for first-order differences of neighbouring elements; -1 is
            // passed as its dimension argument.
            ILArray<double> result = ILMath.diff( operand.Data, 1, -1 );
            return (ILRealArray) result;
        }
    }
}
