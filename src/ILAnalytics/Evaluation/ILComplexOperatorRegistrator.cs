/*
 * Builds the complex-number part of an operation table. Register fills the given OperationSet in
 * two ways: operator classes are passed by type to RegisterOperator, and the static delegates
 * declared above are passed with an OperatorType and a result factory to RegisterUnary,
 * RegisterBinary, RegisterBinary1Scalar or RegisterBinary2Scalar. The delegates work on ILNumerics
 * arrays. Each mixed real/complex delegate first turns its double operand into complex with
 * ILMath.tocomplex, so the arithmetic itself is always complex by complex. The class holds no
 * instance state, so every call of Register hands over the same static delegates.
 */
using Analytics;
using ILNumerics;

namespace ILAnalytics.Evaluation
{
    /// <summary>
    /// Uses the Register helpers inherited from ILRegistrator and supplies the complex entries
    /// through its Register override.
    /// </summary>
    public class ILComplexOperatorRegistrator : ILRegistrator
    {
        #region Unary

        /// <summary>
        /// The unary delegates each take one complex array. All but the absolute value return
        /// complex arrays, and Register pairs those with ILCreateComplex.
        /// </summary>
        private static ILUnary<complex, complex> ILComplexNegate =
            delegate (ILInArray<complex> x) { return -x; };

        private static ILUnary<complex, complex> ILComplexConj =
            delegate (ILInArray<complex> x) { return ILMath.conj(x); };

        private static ILUnary<complex, complex> ILComplexSqrt =
            delegate (ILInArray<complex> x) { return ILMath.sqrt(x); };

        /// <summary>
        /// Sum and product reduce the array instead of acting elementwise: for the vector [1, 2i,
        /// 3], sum gives 4+2i and prod gives 1·2i·3 = 6i.
        /// </summary>
        private static ILUnary<complex, complex> ILComplexSum =
            delegate (ILInArray<complex> x) { return ILMath.sum(x); };

        private static ILUnary<complex, complex> ILComplexProd=
            delegate (ILInArray<complex> x) { return ILMath.prod(x); };

        /// <summary>
        /// Gives the magnitude of each element, so the output is a double array: abs(3+4i) = 5.
        /// This is why Register pairs it with ILCreateReal, the only delegate entry here not paired
        /// with ILCreateComplex.
        /// </summary>
        private static ILUnary<complex, double> ILRealOfComplexAbs =
            delegate (ILInArray<complex> x) { return ILMath.abs(x); };

        private static ILUnary<complex, complex> ILComplexTranspose =
            delegate (ILInArray<complex> x) { return x.T; };


        #endregion

        #region Binary

        /// <summary>
        /// Binary delegates come in three shapes. ILBinary takes two arrays, ILBinary1Scalar takes
        /// a plain scalar as its first operand, and ILBinary2Scalar takes it as its second.
        /// Register files each shape through its own method under the same OperatorType.
        /// </summary>
        private static ILBinary<complex, complex, complex> ILComplexAdd =
            delegate (ILInArray<complex> x, ILInArray<complex> y) { return x + y; };

        private static ILBinary1Scalar<complex, complex, complex> ILComplexScalarAdd =
            delegate (complex x, ILInArray<complex> y) { return x + y; };

        private static ILBinary2Scalar<complex, complex, complex> ILComplexAddScalar =
            delegate (ILInArray<complex> x, complex y) { return x + y; };


        /// <summary>
        /// Real-by-complex forms promote the double side with ILMath.tocomplex, which gives it a
        /// zero imaginary part: 2 + (1+3i) becomes (2+0i) + (1+3i) = 3+3i.
        /// </summary>
        private static ILBinary<double, complex, complex> ILRealComplexAdd =
            delegate (ILInArray<double> x, ILInArray<complex> y) 
            { return ILMath.tocomplex(x) + y; };

        private static ILBinary1Scalar<double, complex, complex> ILRealComplexScalarAdd =
            delegate (double x, ILInArray<complex> y) { return ILMath.tocomplex(x) + y; };

        private static ILBinary2Scalar<double, complex, complex> ILRealComplexAddScalar =
            delegate (ILInArray<double> x, complex y) { return ILMath.tocomplex(x) + y; };


        /// <summary>
        /// Complex-by-real forms mirror the real-by-complex ones with the operand order swapped.
        /// The first generic argument is always the left operand's element type.
        /// </summary>
        private static ILBinary<complex, double, complex> ILComplexRealAdd =
            delegate (ILInArray<complex> x, ILInArray<double> y) 
            { return x + ILMath.tocomplex(y); };

        private static ILBinary1Scalar<complex, double, complex> ILComplexScalarRealAdd =
            delegate (complex x, ILInArray<double> y) { return x + ILMath.tocomplex(y); };

        private static ILBinary2Scalar<complex, double, complex> ILComplexRealAddScalar =
            delegate (ILInArray<complex> x, double y) { return x + ILMath.tocomplex(y); };



        private static ILBinary<complex, complex, complex> ILComplexSub =
            delegate (ILInArray<complex> x, ILInArray<complex> y) { return x - y; };

        private static ILBinary1Scalar<complex, complex, complex> ILComplexScalarSub =
            delegate (complex x, ILInArray<complex> y) { return x - y; };

        private static ILBinary2Scalar<complex, complex, complex> ILComplexSubScalar =
            delegate (ILInArray<complex> x, complex y) { return x - y; };


        /// <summary>
        /// Operand order is kept for subtraction, so real-minus-complex and complex-minus-real are
        /// separate entries: 5 - (1+2i) = 4-2i, while (1+2i) - 5 = -4+2i.
        /// </summary>
        private static ILBinary<double, complex, complex> ILRealComplexSub =
            delegate (ILInArray<double> x, ILInArray<complex> y) 
            { return ILMath.tocomplex(x) - y; };

        private static ILBinary1Scalar<double, complex, complex> ILRealComplexScalarSub =
            delegate (double x, ILInArray<complex> y) { return ILMath.tocomplex(x) - y; };

        private static ILBinary2Scalar<double, complex, complex> ILRealComplexSubScalar =
            delegate (ILInArray<double> x, complex y) { return ILMath.tocomplex(x) - y; };


        private static ILBinary<complex, double, complex> ILComplexRealSub =
            delegate (ILInArray<complex> x, ILInArray<double> y) 
            { return x - ILMath.tocomplex(y); };

        private static ILBinary1Scalar<complex, double, complex> ILComplexScalarRealSub =
            delegate (complex x, ILInArray<double> y) { return x - ILMath.tocomplex(y); };

        private static ILBinary2Scalar<complex, double, complex> ILComplexRealSubScalar =
            delegate (ILInArray<complex> x, double y) { return x - ILMath.tocomplex(y); };

        /// <summary>
        /// Multiplication has delegates only for the scalar shapes. The array-by-array cases for
        /// the same type pairs are registered as operator classes in Register.
        /// </summary>
        private static ILBinary1Scalar<complex, complex, complex> ILComplexScalarMul =
            delegate (complex x, ILInArray<complex> y) { return x * y; };

        private static ILBinary2Scalar<complex, complex, complex> ILComplexMulScalar =
            delegate (ILInArray<complex> x, complex y) { return x * y; };


        private static ILBinary1Scalar<double, complex, complex> ILRealComplexScalarMul =
            delegate (double x, ILInArray<complex> y) { return ILMath.tocomplex(x) * y; };

        private static ILBinary2Scalar<double, complex, complex> ILRealComplexMulScalar =
            delegate (ILInArray<double> x, complex y) { return ILMath.tocomplex(x) * y; };


        private static ILBinary1Scalar<complex, double, complex> ILComplexScalarRealMul =
            delegate (complex x, ILInArray<double> y) { return x * ILMath.tocomplex(y); };

        private static ILBinary2Scalar<complex, double, complex> ILComplexRealMulScalar =
            delegate (ILInArray<complex> x, double y) { return x * ILMath.tocomplex(y); };

        /// <summary>
        /// Division delegates exist only in the array-divided-by-scalar shape, and the other
        /// division forms come from operator classes in Register. For example, (4+2i) / (2+0i) =
        /// 2+1i.
        /// </summary>
        private static ILBinary2Scalar<complex, complex, complex> ILComplexDivScalar =
            delegate (ILInArray<complex> x, complex y) { return x / y; };


        /// <summary>
        /// Divides a real array by a complex scalar after promotion: 2 / (1+i) = 2(1-i)/2 = 1-i.
        /// </summary>
        private static ILBinary2Scalar<double, complex, complex> ILRealComplexDivScalar =
            delegate (ILInArray<double> x, complex y) { return ILMath.tocomplex(x) / y; };


        private static ILBinary2Scalar<complex, double, complex> ILComplexRealDivScalar =
            delegate (ILInArray<complex> x, double y) { return x / ILMath.tocomplex(y); };

        #endregion

        /// <summary>
        /// Adds the complex operations to target. These are operator classes by type, plus delegate
        /// entries keyed by OperatorType and operand shape, each with the factory that wraps its
        /// result array.
        /// </summary>
        public override void Register(OperationSet target)
        {
            #region Complex

           // These entries are registered by type, so their behaviour lives in those operator
           // classes and not in the delegates above.
           RegisterOperator(typeof(ILComplexPower), target);
          RegisterOperator(typeof(ILComplexConjugate), target);
          RegisterOperator(typeof(ILComplexSquareRoot), target);
          RegisterOperator(typeof(ILComplexAbsolute), target);
          RegisterOperator(typeof(ILComplexRealPower), target);
          RegisterOperator(typeof(ILRealComplexPower), target);

            
          RegisterOperator(typeof(ILComplexApproximatelyOperator), target);
          

            #endregion

            #region Unary

          RegisterUnary<complex, complex>(OperatorType.Negation, ILComplexNegate, 
              ILOperations.ILCreateComplex, target);
          RegisterUnary<complex, complex>(OperatorType.Conjugate, ILComplexConj, 
              ILOperations.ILCreateComplex, target);
          RegisterUnary<complex, complex>(OperatorType.SquareRoot, ILComplexSqrt, ILOperations.ILCreateComplex, target);

          // ILComplexArrayDeterminant, and ILComplexArrayDerivative below, are registered as types
          // among the unary delegate entries.
          RegisterOperator(typeof(ILComplexArrayDeterminant), target);
          RegisterUnary<complex, complex>(OperatorType.Summation, ILComplexSum, 
              ILOperations.ILCreateComplex, target);
          RegisterUnary<complex, complex>(OperatorType.Product, ILComplexProd, 
              ILOperations.ILCreateComplex, target);

            RegisterOperator(typeof(ILComplexArrayDerivative), target);
            RegisterUnary<complex, double>(OperatorType.Absolute, ILRealOfComplexAbs, 
                ILOperations.ILCreateReal, target);

            
            RegisterUnary<complex, complex>(OperatorType.Transpose, ILComplexTranspose, 
                ILOperations.ILCreateComplex, target);

            RegisterUnary<complex, complex>(OperatorType.Conjugate, ILComplexConj, 
                ILOperations.ILCreateComplex, target);

            #endregion

            #region Binary

            // Addition gets nine entries. They cover array+array, scalar+array and array+scalar
            // for each of the complex/complex, real/complex and complex/real operand pairs.
            RegisterBinary<complex, complex, complex>(OperatorType.Addition, ILComplexAdd, 
                ILOperations.ILCreateComplex, target);
            RegisterBinary1Scalar<complex, complex, complex>(OperatorType.Addition, 
                ILComplexScalarAdd, ILOperations.ILCreateComplex, target);
            RegisterBinary2Scalar<complex, complex, complex>(OperatorType.Addition, ILComplexAddScalar, 
                ILOperations.ILCreateComplex, target);

            RegisterBinary<double, complex, complex>(OperatorType.Addition, ILRealComplexAdd, 
                ILOperations.ILCreateComplex, target);
            RegisterBinary1Scalar<double, complex, complex>(OperatorType.Addition, ILRealComplexScalarAdd, 
                ILOperations.ILCreateComplex, target);
            RegisterBinary2Scalar<double, complex, complex>(OperatorType.Addition, ILRealComplexAddScalar, 
                ILOperations.ILCreateComplex, target);

            RegisterBinary<complex, double, complex>(OperatorType.Addition, ILComplexRealAdd,
                ILOperations.ILCreateComplex, target);
            RegisterBinary1Scalar<complex, double, complex>(OperatorType.Addition, ILComplexScalarRealAdd, 
                ILOperations.ILCreateComplex, target);
            RegisterBinary2Scalar<complex, double, complex>(OperatorType.Addition, ILComplexRealAddScalar, 
                ILOperations.ILCreateComplex, target);


            // Subtraction repeats the same nine shapes and pairs with the Sub delegates.
            RegisterBinary<complex, complex, complex>(OperatorType.Subtraction, ILComplexSub,
                ILOperations.ILCreateComplex, target);
            RegisterBinary1Scalar<complex, complex, complex>(OperatorType.Subtraction, 
                ILComplexScalarSub,
                ILOperations.ILCreateComplex, target);
            RegisterBinary2Scalar<complex, complex, complex>(OperatorType.Subtraction, 
                ILComplexSubScalar,
                ILOperations.ILCreateComplex, target);

            RegisterBinary<double, complex, complex>(OperatorType.Subtraction, ILRealComplexSub,
                ILOperations.ILCreateComplex, target);
            RegisterBinary1Scalar<double, complex, complex>(OperatorType.Subtraction, 
                ILRealComplexScalarSub,
                ILOperations.ILCreateComplex, target);
            RegisterBinary2Scalar<double, complex, complex>(OperatorType.Subtraction, 
                ILRealComplexSubScalar,
                ILOperations.ILCreateComplex, target);

            RegisterBinary<complex, double, complex>(OperatorType.Subtraction, ILComplexRealSub, 
                ILOperations.ILCreateComplex, target);
            RegisterBinary1Scalar<complex, double, complex>(OperatorType.Subtraction, 
                ILComplexScalarRealSub, 
                ILOperations.ILCreateComplex, target);
            RegisterBinary2Scalar<complex, double, complex>(OperatorType.Subtraction, 
                ILComplexRealSubScalar, 
                ILOperations.ILCreateComplex, target);


            // For each type pair, the array-by-array multiplication is an operator class, followed
            // by the scalar-first and scalar-second delegates for that pair.
            RegisterOperator(typeof(ILComplexArrayMultiply), target);
            RegisterBinary1Scalar<complex, complex, complex>(
                OperatorType.Multiplication, ILComplexScalarMul, ILOperations.ILCreateComplex, target);
            RegisterBinary2Scalar<complex, complex, complex>(
                OperatorType.Multiplication, ILComplexMulScalar, ILOperations.ILCreateComplex, target);

            RegisterOperator(typeof(ILRealComplexArrayMultiply), target);
            RegisterBinary1Scalar<double, complex, complex>(
                OperatorType.Multiplication, ILRealComplexScalarMul, ILOperations.ILCreateComplex, target);
            RegisterBinary2Scalar<double, complex, complex>(
                OperatorType.Multiplication, ILRealComplexMulScalar, ILOperations.ILCreateComplex, target);

           RegisterOperator(typeof(ILComplexRealArrayMultiply), target);
            RegisterBinary1Scalar<complex, double, complex>(
                OperatorType.Multiplication, ILComplexScalarRealMul, ILOperations.ILCreateComplex, target);
            RegisterBinary2Scalar<complex, double, complex>(
                OperatorType.Multiplication, ILComplexRealMulScalar, ILOperations.ILCreateComplex, target);


            // Array-by-array division variants are operator classes. For each type pair, only the
            // array-divided-by-scalar case uses a delegate.
            RegisterOperator(typeof(ILComplexArrayDivide), target);

            RegisterOperator(typeof(ILComplexComplexArrayDivide), target);
            RegisterBinary2Scalar<complex, complex, complex>(
                OperatorType.Division, ILComplexDivScalar, ILOperations.ILCreateComplex, target);

            RegisterOperator(typeof(ILRealComplexArrayDivide), target);
            RegisterOperator(typeof(ILReal1ComplexArrayDivide), target);
            RegisterBinary2Scalar<double, complex, complex>(
                OperatorType.Division, ILRealComplexDivScalar, ILOperations.ILCreateComplex, target);

            RegisterOperator(typeof(ILComplexRealArrayDivide), target);
            RegisterBinary2Scalar<complex, double, complex>(
                OperatorType.Division, ILComplexRealDivScalar, ILOperations.ILCreateComplex, target);
            RegisterOperator(typeof(ILComplex1RealArrayDivide), target);

            #endregion

          // Element powers and dot products for complex and mixed real/complex arrays are
          // registered as operator classes after the arithmetic entries.
          RegisterOperator(typeof(ILComplexArrayComplexPower), target);
          RegisterOperator(typeof(ILComplexArrayRealPower), target);


          RegisterOperator(typeof(ILComplexArrayDot), target);
          RegisterOperator(typeof(ILComplexRealArrayDot), target);
          RegisterOperator(typeof(ILRealComplexArrayDot), target);
        }
    }
}
