/*
 * Builds one-variable exponential bases: a constant followed by a fixed base raised to integer
 * multiples of the variable, with the multiples set by the indexing mode. The three sealed
 * subclasses fix the base at Math.E and differ only in indexing. As in the other constructed
 * bases, the constructor passes order 0 to the base, then stores its settings and builds the basis
 * itself.
 */
using System;
using Analytics;
using Analytics.Variables;
using Analytics.Syntactic;

namespace ILAnalytics.Approximation
{
    public class ILGeneralizedExponential : ILLinearConstructed1DBasis
    {
        #region Protected Members

        /// <summary>
        /// Written into each formula as a literal number, not registered as a named parameter.
        /// </summary>
        protected double exponentBase;
        protected ILIndexing powerIndexing;

        protected override string[] Construct(int order)
        {
            // An order of 0 gives no basis, which lets the base constructor run before
            // exponentBase and powerIndexing are set.
            if (order == 0) return null;
            string[] basis = new string[order];
            // The invariant culture keeps a point as decimal separator, so 2.5 is written 2.5 even
            // where the current culture would write 2,5.
            BaseExpression be = new LiteralExpression(exponentBase.ToString(System.Globalization.CultureInfo.InvariantCulture));

            Analytics.Expression x = variables[0];
            Analytics.Expression e = be.Reconstruct();
            for (int i = 0; i < order; i++)
            {
                if (i == 0) basis[i] = Symbols.UnitString;
                else
                {
                    int pn = i;
                    if (powerIndexing == ILIndexing.Negative)
                    {
                        pn = -pn;
                    }
                    else if (powerIndexing == ILIndexing.Mixed)
                    {
                        // Mixed indexing alternates the sign of the power: i = 1, 2, 3, 4 gives
                        // powers 1, -1, 2, -2 after the leading constant term.
                        pn = (i + 1) / 2;
                        if (i % 2 == 0) pn = -pn;
                    }
                    Analytics.Expression p = pn.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    // Each term is the base raised to the power p, multiplied by x, which means
                    // exp(p*x) when the base is e.
                    basis[i] = e ^ p * x;
                }
            }
            return (basis);
        }

        #endregion

        #region Constructors/Destructors

        public ILGeneralizedExponential(string v, string coefficient, int order, double eBase, ILIndexing indexing)
            : base(v, coefficient, 0)
        {
            exponentBase = eBase;
            powerIndexing = indexing;
            string[] basis = Construct(order);
            CreateBasis(basis);
            BuildExpression();
        }
        #endregion
    }

    public sealed class ILExponentBasis : ILGeneralizedExponential
    {
        public ILExponentBasis(string v, string coefficient, int order)
            : base(v, coefficient, order, Math.E, ILIndexing.Positive) { }
    }

    /// <summary>
    /// Order 3 gives functions equivalent to 1, e^(-1*x) and e^(-2*x).
    /// </summary>
    public sealed class ILNegativeExponentBasis : ILGeneralizedExponential
    {
        public ILNegativeExponentBasis(string v, string coefficient, int order)
            : base(v, coefficient, order, Math.E, ILIndexing.Negative) { }
    }

    /// <summary>
    /// Order 4 gives functions equivalent to 1, e^(1*x), e^(-1*x) and e^(2*x).
    /// </summary>
    public sealed class ILMixedExponentBasis : ILGeneralizedExponential
    {
        public ILMixedExponentBasis(string v, string coefficient, int order)
            : base(v, coefficient, order, Math.E, ILIndexing.Mixed) { }
    }
}
