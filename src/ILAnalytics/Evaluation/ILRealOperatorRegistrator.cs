/*
 * Adds the real-valued operators to an operation set. Simple unary and binary cases wrap an ILMath
 * call or a C# operator in a lambda. Cases whose result depends on operand shape are registered as
 * the operator classes from ILRealArrayOperators. Each binary arithmetic operator is registered
 * for the array-array case and for the scalar-operand variants it supports.
 */
namespace ILAnalytics.Evaluation
{
    using System.Linq;
    using Analytics;
    using Analytics.Operators;
    using ILNumerics;

    public class ILRealOperatorRegistrator : ILRegistrator
    {
        public override void Register(OperationSet target)
        {
            RegisterUnary<double, double>(
                OperatorType.Negation,
                x => -x,
                ILOperations.ILCreateReal, target);

            RegisterUnary<double, double>(
                OperatorType.SquareRoot,
                x => ILMath.sqrt( x ),
                ILOperations.ILCreateReal, target);

            // Determinant, derivative and factorial need their own typed code, so they are
            // registered as classes instead of lambdas.
            RegisterOperator( typeof ( ILRealArrayDeterminant ), target );

            RegisterUnary<double, double>(
                OperatorType.Summation,
                x => ILMath.sum( x ),
                ILOperations.ILCreateReal, target);

            RegisterUnary<double, double>(
                OperatorType.Product,
                x => ILMath.prod( x ),
                ILOperations.ILCreateReal, target);

            RegisterOperator( typeof ( ILRealArrayDerivative ), target );

            RegisterUnary<double, double>(
                OperatorType.Absolute,
                x => ILMath.abs( x ),
                ILOperations.ILCreateReal, target);
                        
            // Transpose uses the array's T property, which turns a 1x3 row into a 3x1 column.
            RegisterUnary<double, double>(
                OperatorType.Transpose,
                x => x.T,
                ILOperations.ILCreateReal, target);

            RegisterOperator( typeof ( ILRealArrayFactorial ), target );

            // Binary arithmetic Operators
                        
            RegisterBinary<double, double, double>(
                OperatorType.Addition,
                (x, y) => (x + y),
                ILOperations.ILCreateReal, target);
            // The 1Scalar and 2Scalar variants register the same lambda again for the shapes those
            // methods cover, so addition also accepts a scalar operand.
            RegisterBinary1Scalar<double, double, double>(
                OperatorType.Addition,
                (x, y) => (x + y),
                ILOperations.ILCreateReal, target);
            RegisterBinary2Scalar<double, double, double>(
                OperatorType.Addition,
                (x, y) => (x + y),
                ILOperations.ILCreateReal, target);
                        
            RegisterBinary<double, double, double>(
                OperatorType.Subtraction,
                (x, y) => (x - y),
                ILOperations.ILCreateReal, target);
            RegisterBinary1Scalar<double, double, double>(
                OperatorType.Subtraction,
                (x, y) => (x - y),
                ILOperations.ILCreateReal, target);
            RegisterBinary2Scalar<double, double, double>(
                OperatorType.Subtraction,
                (x, y) => (x - y),
                ILOperations.ILCreateReal, target);
            
            // Array-array multiplication uses ILRealArrayMultiply, which switches between
            // element-wise and matrix products; only the scalar variants use a plain lambda.
            RegisterOperator( typeof ( ILRealArrayMultiply ), target );
            RegisterBinary1Scalar<double, double, double>(
                OperatorType.Multiplication,
                (x, y) => (x * y),
                ILOperations.ILCreateReal, target);
            RegisterBinary2Scalar<double, double, double>(
                OperatorType.Multiplication,
                (x, y) => (x * y),
                ILOperations.ILCreateReal, target);

            // Division has no 1Scalar lambda, because a scalar dividend is handled by
            // ILRealRealArrayDivide, which inverts a square matrix divisor instead of dividing
            // element by element.
            RegisterOperator( typeof ( ILRealArrayDivide ), target );
            RegisterOperator( typeof ( ILRealRealArrayDivide ), target );
            RegisterBinary2Scalar<double, double, double>(
                OperatorType.Division,
                (x, y) => (x / y),
                ILOperations.ILCreateReal, target);

            // Power is registered only for an array raised to a real exponent.
            RegisterOperator( typeof ( ILRealArrayRealPower ), target );

            RegisterOperator( typeof ( ILRealArrayDot ), target );
        }

    }
}
