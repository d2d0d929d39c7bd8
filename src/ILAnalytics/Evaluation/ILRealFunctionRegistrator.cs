/*
 * Fills an operation set with the real-valued functions the evaluator can call by name. Most
 * entries wrap one ILMath or ILBase call in a lambda and pass ILOperations.ILCreateReal together
 * with the target set. The rest register dedicated function classes by type, for special
 * functions, statistics and array construction. Every registration goes into the same target, so
 * this method only adds entries and keeps no state of its own.
 */
namespace ILAnalytics.Evaluation
{
    using Analytics;
    using ILNumerics;

    /// <summary>
    /// ILTranslator runs this registrator after the real operator registrator and before the
    /// complex function registrator.
    /// </summary>
    public class ILRealFunctionRegistrator : ILRegistrator
    {
        public override void Register(OperationSet target)
        {
            // Trigonometric and hyperbolic functions are registered under their plain names and
            // map onto the ILMath routines with the same meaning.
            RegisterSimple<double, double>(
                "sin",
                x => ILMath.sin(x),
                ILOperations.ILCreateReal, target);

            RegisterSimple<double, double>(
                "cos",
                x => ILMath.cos(x),
                ILOperations.ILCreateReal, target);

            RegisterSimple<double, double>(
                "tan",
                x => ILMath.tan(x),
                ILOperations.ILCreateReal, target);

            RegisterSimple<double, double>(
                "sinh",
                x => ILMath.sinh(x),
                ILOperations.ILCreateReal, target);

            RegisterSimple<double, double>(
                "cosh",
                x => ILMath.cosh(x),
                ILOperations.ILCreateReal, target);

            RegisterSimple<double, double>(
                "tanh",
                x => ILMath.tanh(x),
                ILOperations.ILCreateReal, target);

            // The inverse functions are registered under arc-prefixed names, so an expression
            // writes arcsin where ILMath uses asin.
            RegisterSimple<double, double>(
                "arcsin",
                x => ILMath.asin(x),
                ILOperations.ILCreateReal, target);

            RegisterSimple<double, double>(
                "arccos",
                x => ILMath.acos(x),
                ILOperations.ILCreateReal, target);

            RegisterSimple<double, double>(
                "arctan",
                x => ILMath.atan(x),
                ILOperations.ILCreateReal, target);

            // The exponential function takes its name from Symbols.Exponent instead of a string
            // literal.
            RegisterSimple<double, double>(
                Symbols.Exponent,
                x => ILMath.exp( x ),
                ILOperations.ILCreateReal, target);

            // log is registered twice with the same lambda. RegisterParametric and
            // RegisterScalarParametric add separate entries under one name, so each of their
            // argument shapes reaches ILBase.Log.
            RegisterParametric<double, double, double>(
                "log",
                (x, y) => ILBase.Log( x, y ),
                ILOperations.ILCreateReal, target);

            RegisterScalarParametric<double, double, double>(
                "log",
                (x, y) => ILBase.Log( x, y ),
                ILOperations.ILCreateReal, target);

            // lg, lb and ln give the base-10, base-2 and natural logarithms respectively.
            RegisterSimple<double, double>(
                "lg",
                x => ILMath.log10( x ),
                ILOperations.ILCreateReal, target);

            // Base 2 is passed as the first argument of ILBase.Log, the same position that x takes
            // in the two-argument log registrations.
            RegisterSimple<double, double>(
                "lb",
                x => ILBase.Log( 2, x ),
                ILOperations.ILCreateReal, target);

            RegisterSimple<double, double>(
                "ln",
                x => ILMath.log( x ),
                ILOperations.ILCreateReal, target);
            
            RegisterSimple<double, double>(
                "sign",
                x => ILMath.sign( x ),
                ILOperations.ILCreateReal, target);

            RegisterSimple<double, double>(
                "abs",
                x => ILMath.abs( x ),
                ILOperations.ILCreateReal, target);
            
            RegisterSimple<double, double>(
                "ceil",
                x => ILMath.ceil( x ),
                ILOperations.ILCreateReal, target );
            
            RegisterSimple<double, double>(
                "floor",
                x => ILMath.floor( x ),
                ILOperations.ILCreateReal, target);
            
            RegisterSimple<double, double>(
                "round",
                x => ILMath.round( x ),
                ILOperations.ILCreateReal, target);
            
            // Offset 0 selects the main diagonal.
            RegisterSimple<double, double>(
                "diag",
                x => ILMath.diag(x, 0),
                ILOperations.ILCreateReal, target);
            

            #region Special functions

            // Special functions are registered by type, so their arity and argument handling come
            // from each class rather than from a lambda here.
            RegisterFunction( typeof(ILRealBeta), target );
            RegisterFunction( typeof(ILRealBetaIncomplete), target );
            RegisterFunction( typeof(ILRealGamma), target );
            RegisterFunction( typeof(ILRealGammaLowerIncomplete), target );
            RegisterFunction( typeof(ILRealGammaLog), target );
            RegisterFunction( typeof(ILRealDigamma), target );
            RegisterFunction( typeof(ILRealError), target );
            RegisterFunction( typeof(ILRealErrorComplementary), target );
            RegisterFunction( typeof(ILRealErrorInverse), target );
            RegisterFunction( typeof(ILRealBesselI0), target );
            RegisterFunction( typeof(ILRealBesselI1), target );
            RegisterFunction( typeof(ILRealBesselK0), target );
            RegisterFunction( typeof(ILRealBesselK1), target );
            RegisterFunction( typeof(ILRealBesselJ0), target );
            RegisterFunction( typeof(ILRealBesselJ1), target );
            RegisterFunction( typeof(ILRealBesselY0), target );
            RegisterFunction( typeof(ILRealBesselY1), target );
            RegisterFunction( typeof(ILRealBesselI), target );
            RegisterFunction( typeof(ILRealBesselK), target );
            RegisterFunction( typeof(ILRealBesselJ), target );
            RegisterFunction( typeof(ILRealBesselY), target );

            #endregion

            #region RConsole Functions

            // Statistics and reduction functions are registered as classes, while the
            // decompositions further down are one-argument lambdas over real arrays.
            RegisterFunction( typeof(ILRealSort), target );
            RegisterFunction( typeof(ILRealNorm), target );
            RegisterFunction( typeof(ILRealTrace), target );
            RegisterFunction( typeof(ILRealRank), target );
            RegisterFunction( typeof(ILRealMax), target );
            RegisterFunction( typeof(ILRealMaximum), target );
            RegisterFunction( typeof(ILRealMin), target );
            RegisterFunction( typeof(ILRealMinimum), target );
            RegisterFunction( typeof(ILRealMean), target );
            RegisterFunction( typeof(ILRealMod), target );
            RegisterSimple<double, double>(
                "LU",
                x => ILMath.lu( x ),
                ILOperations.ILCreateReal, target);
            RegisterSimple<double, double>(
                "EigenSymm",
                x => ILMath.eigSymm(x),
                ILOperations.ILCreateReal, target);
            
            RegisterSimple<double, double>(
                "SVD",
                x => ILMath.svd(x),
                ILOperations.ILCreateReal, target);

            RegisterSimple<double, double>(
                "Cholesky",
                x => ILMath.chol(x, true),
                ILOperations.ILCreateReal, target);

            // LinSolve is the only binary entry in this method; its two arguments are passed in
            // order to ILMath.linsolve as the system matrix and the right-hand side.
            RegisterBinary<double, double, double>(
                "LinSolve",
                (x,y) => ILMath.linsolve(x, y),
                ILOperations.ILCreateReal, target);
            
            #endregion
            #region Create functions

            // Constructor functions for columns, rows, matrices, unity and random arrays are
            // registered by type as well.
            RegisterFunction( typeof(ILCreateRealColumn), target );
            RegisterFunction( typeof(ILCreateRealRow), target );
            RegisterFunction( typeof(ILCreateRealMatrix), target );
            RegisterFunction( typeof(ILCreateRealUnity), target );
            RegisterFunction( typeof(ILRandom), target );
            RegisterFunction( typeof(ILRandomNormal), target );
            #endregion
        }
    }
}
