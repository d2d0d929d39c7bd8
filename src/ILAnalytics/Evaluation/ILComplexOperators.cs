/*
 * Complex-number operators for the expression evaluator. Each class subclasses a shared operator
 * base and supplies the operand types, the return type and the computation, either on boxed
 * objects or, for the generic bases, on typed values. Power is covered for complex^complex,
 * complex^real and real^complex. The other classes provide conjugate, absolute value, square root,
 * approximate equality and complex array multiplication.
 */
namespace ILAnalytics.Evaluation
{
    using System;
    using Analytics;
    using Analytics.Operators;
    using ILNumerics;


    // Normed Space Operators

    /// <summary>
    /// Complex Exponentiation Operator 
    /// </summary>
    public class ILComplexPower : PowerOperator
    {
        protected override Type GetOperand1Type()
        {
            return ILTypes.ComplexType;
        }

        protected override Type GetOperand2Type()
        {
            return ILTypes.ComplexType;
        }

        /// <summary>
        /// The casts assume the boxed operands match the types declared by GetOperand1Type and
        /// GetOperand2Type.
        /// </summary>
        protected override object Operation( object operand1, object operand2 )
        {
            return complex.Pow( (complex) operand1, (complex) operand2 );
        }

        protected override Type GetReturnType()
        {
            return ILTypes.ComplexType;
        }
    }

    public class ILComplexConjugate : TildeOperator
    {
        protected override Type GetOperandType()
        {
            return ILTypes.ComplexType;
        }

        protected override object Operation( object operand )
        {
            return ( (complex) operand ).conj;
        }

        protected override Type GetReturnType()
        {
            return ILTypes.ComplexType;
        }
    }

    /// <summary>
    /// Complex Absolute Value Operator 
    /// </summary>
    public class ILComplexAbsolute : AbsoluteOperator
    {
        protected override Type GetOperandType()
        {
            return ILTypes.ComplexType;
        }

        protected override object Operation( object operand )
        {
            return ( (complex) operand ).Abs();
        }

        /// <summary>
        /// The modulus is a real number, so the declared return type differs from the operand type,
        /// e.g. |3+4i| = 5.
        /// </summary>
        protected override Type GetReturnType()
        {
            return ILTypes.RealType;
        }
    }

    public class ILComplexRealPower : PowerOperator
    {
        protected override Type GetOperand1Type()
        {
            return ILTypes.ComplexType;
        }

        protected override Type GetOperand2Type()
        {
            return ILTypes.RealType;
        }

        protected override object Operation( object operand1, object operand2 )
        {
            return complex.Pow( (complex) operand1, (double) operand2 );
        }

        protected override Type GetReturnType()
        {
            return ILTypes.ComplexType;
        }
    }

    public class ILRealComplexPower : PowerOperator
    {
        protected override Type GetOperand1Type()
        {
            return ILTypes.RealType;
        }

        protected override Type GetOperand2Type()
        {
            return ILTypes.ComplexType;
        }

        protected override object Operation( object operand1, object operand2 )
        {
            // The boxed real has to be unboxed as double first and only then converted to complex,
            // because casting the object straight to complex would throw InvalidCastException.
            return complex.Pow( (complex) (double) operand1, (complex) operand2 );
        }

        protected override Type GetReturnType()
        {
            return ILTypes.ComplexType;
        }
    }

    public class ILComplexSquareRoot : GenericSquareRootOperator<complex, complex>
    {
        protected override complex TypedOperation( complex operand )
        {
            return complex.Sqrt( operand );
        }
    }

    // Comparison operators

    public class ILComplexApproximatelyOperator :
        GenericApproximatelyOperator<complex, complex>
    {
        protected override bool TypedOperation( complex operand1, complex operand2 )
        {
            // Two values count as approximately equal when the modulus of their difference is at
            // most the shared tolerance, so the real and imaginary parts are judged together
            // rather than one by one.
            return ( operand1 - operand2 ).Abs() <= Constants.RealEqualityPrecision;
        }
    }

    public class ILComplexArrayMultiply
        : GenericMultiplyOperator<ILTemplateArray<complex>, ILTemplateArray<complex>, ILTemplateArray<complex>>
    {
        protected override ILTemplateArray<complex> TypedOperation( ILTemplateArray<complex> operand1,
                                                                   ILTemplateArray<complex> operand2 )
        {
            ILArray<complex> result;
            // Two row vectors or two column vectors are multiplied element by element, e.g. [1 2
            // 3] and [4 5 6] give [4 10 18]. Any other pair goes to a matrix product, so a 2x3 by
            // a 3x4 gives a 2x4, and a row times a column gives a 1x1 inner product.
            if ( ( operand1.Data.IsRowVector && operand2.Data.IsRowVector ) ||
                 ( operand1.Data.IsColumnVector && operand2.Data.IsColumnVector ) )
            {
                result = operand1.Data*operand2.Data;
            }
            else
            {
                result = ILMath.multiply( operand1.Data, operand2.Data );
            }
            // Converts the ILNumerics result into the ILComplexArray type, which is returned as
            // ILTemplateArray<complex>.
            return (ILComplexArray) result;
        }
    }
}
