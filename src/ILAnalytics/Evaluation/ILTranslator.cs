/*
 * Extends the base translator with ILNumerics support. A static constructor registers the complex
 * literal evaluator with the parser. RecreateOperations rebuilds the base operations and then adds
 * the real and complex operators and functions to the same operations set.
 */
namespace ILAnalytics.Evaluation
{
    using Analytics;
    using Analytics.Syntactic;
    using ILNumerics;

    public class ILTranslator : ILBaseTranslator
    {

        static ILTranslator()
        {
            Parser.RegisterLiteralEvaluator( ILLiterals.IsILComplex, ILLiterals.EvaluateILComplex );
        }

        protected virtual void RegisterILOperators()
        {
            ILRegistrator reg = new ILRealOperatorRegistrator();
            reg.Register( operations );

            reg = new ILComplexOperatorRegistrator();
            reg.Register( operations );
        }

        protected virtual void RegisterILFunctions()
        {
            ILRegistrator reg = new ILRealFunctionRegistrator();
            reg.Register( operations );

            reg = new ILComplexFunctionRegistrator();
            reg.Register( operations );
        }

        protected override void RecreateOperations()
        {
            // Base operations are recreated first, so the IL registrations are added on top of
            // them.
            base.RecreateOperations();
            RegisterILOperators();
            RegisterILFunctions();
        }
    }
}
