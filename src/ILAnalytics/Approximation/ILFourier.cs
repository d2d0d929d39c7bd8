/*
 * Builds fixed sets of basis-function strings for linear scalar models: a one-variable Fourier
 * series, two-variable products of Fourier factors, and powers of one variable. Each constructor
 * passes order 0 to the base constructor, which therefore gets no basis. It then stores its own
 * settings, registers any period parameters, and calls Construct, CreateBasis and BuildExpression
 * itself, in that order. For a positive order the first function is the unit term. Each later
 * function has one matching entry in the fitted coefficient vector.
 */
using System.Collections.Generic;
using Analytics;
using Analytics.Variables;
using Analytics.Syntactic;

namespace ILAnalytics.Approximation
{
    /// <summary>
    /// With order 3 and Even evenness the functions are equivalent to 1, cos(w*1*x) and cos(w*2*x),
    /// where w = 2*Pi/L.
    /// </summary>
    public class ILFourier : ILLinearConstructed1DBasis
    {
        #region Protected Members

        /// <summary>
        /// Only used to give the parameter L its value; the formulas refer to L by name, not to
        /// this number.
        /// </summary>
        protected double period;
        protected ILEvenness evenness;

        protected override string[] Construct(int order)
        {
            // The guard matters during base construction, where parameters is still null and
            // reading parameters[0] would throw.
            if (order == 0) return null;
            string[] basis = new string[order];
            // The period is taken from the parameter named L that the constructor registers, so
            // the formulas track the parameter rather than a fixed number.
            BaseExpression be = BaseExpression.Build("2*Pi/" + parameters[0]);
            Analytics.Expression x = variables[0];
            Analytics.Expression p = be.Reconstruct();
            for (int i = 0; i < order; i++)
            {
                if (i == 0) basis[i] = Symbols.UnitString;
                else
                {
                    string name = "sin";
                    int n = i;
                    // Any evenness other than Even or General keeps sine with n = i, giving sin(1w
                    // x), sin(2w x) and so on.
                    if (evenness == ILEvenness.Even) name = "cos";
                    else if (evenness == ILEvenness.General)
                    {
                        // General interleaves the terms: i = 1, 2, 3, 4 gives sin(1w x), cos(1w
                        // x), sin(2w x), cos(2w x), where w = 2*Pi/L.
                        n = (i + 1) / 2;
                        if (i % 2 == 0) name = "cos";
                    }
                    Analytics.Expression nExp = n.ToString();
                    basis[i] = Builder.BuildFunction(name, null, new List<string>(new string[] { p * (nExp * x) }));
                }
            }
            return (basis);
        }

        #endregion

        #region Constructors/Destructors

        public ILFourier(string v, string coefficient, int order, double l, ILEvenness even)
            : base(v, coefficient, 0)
        {
            period = l;
            evenness = even;
            Variable lVar = new RealVariable("L", period);
            // The parameter has to be registered before Construct runs, because Construct reads
            // parameters[0].
            AddParameters(new Variable[] { lVar });
            // CreateBasis replaces the empty basis left by the base constructor, and
            // BuildExpression has to follow it because it reads the new fbasis.
            string[] basis = Construct(order);
            CreateBasis(basis);
            BuildExpression();
        }
        #endregion
    }

    /// <summary>
    /// Builds a two-variable basis from products of one-dimensional Fourier factors in x and y,
    /// each with its own period parameter and evenness.
    /// </summary>
    public class ILFourier2D : ILLinearConstructed2DBasis
    {
        #region Protected Members

        protected double period1;
        protected double period2;
        protected ILEvenness evenness1;
        protected ILEvenness evenness2;

        protected override string[] Construct(int order)
        {
            if (order == 0) return null;
            string[] basis = new string[order];
            Analytics.Expression x = variables[0];
            Analytics.Expression y = variables[1];
            // p uses the first registered parameter (L1) and q the second (L2), matching the order
            // in which the constructor adds them.
            Analytics.Expression p = BaseExpression.Build("2*Pi/" + parameters[0]).Reconstruct();
            Analytics.Expression q = BaseExpression.Build("2*Pi/" + parameters[1]).Reconstruct();
            // Each one-dimensional factor list is about half the order long, but for order below 6
            // it takes the full order, so small bases still have enough factors.
            int mp = order / 2;
            if (mp < 3) mp = order;
            // For order 6, mp is 3 and each list holds the unit and two harmonics; for order 4,
            // order/2 is 2, so mp becomes 4.
            Analytics.Expression[] fx = new Analytics.Expression[mp];
            Analytics.Expression[] fy = new Analytics.Expression[mp];
            // The unit factors at index 0 make products with index 0 into pure x or pure y terms.
            fx[0] = Symbols.UnitString;
            fy[0] = Symbols.UnitString;
            for (int i = 1; i < mp; i++)
            {
                string namex = "sin";
                string namey = "sin";
                int nx = i;
                int ny = i;
                if (evenness1 == ILEvenness.Even) namex = "cos";
                else if (evenness1 == ILEvenness.General)
                {
                    nx = (i + 1) / 2;
                    if (i % 2 == 0) namex = "cos";
                }
                if (evenness2 == ILEvenness.Even) namey = "cos";
                else if (evenness2 == ILEvenness.General)
                {
                    ny = (i + 1) / 2;
                    if (i % 2 == 0) namey = "cos";
                }
                Analytics.Expression nxExp = nx.ToString();
                Analytics.Expression nyExp = ny.ToString();
                fx[i] = Builder.BuildFunction(namex, null, new List<string>(new string[] { p * (nxExp * x) }));
                fy[i] = Builder.BuildFunction(namey, null, new List<string>(new string[] { q * (nyExp * y) }));
            }
            basis[0] = Symbols.UnitString;
            int ind = 1;
            // Products fill the basis by increasing highest index: fx1*fy0, fx0*fy1, fx1*fy1,
            // fx2*fy0, and so on, and stop once order terms exist. Any i that reaches mp before
            // that happens would go past the end of fx.
            for (int i = 1; i < order; i++)
            {
                for (int j = 0; j <= i; j++)
                {
                    // Traced for order 6: the entries after the unit are fx1*fy0, fx0*fy1,
                    // fx1*fy1, fx2*fy0 and fx0*fy2, at which point ind reaches 6.
                    basis[ind] = fx[i] * fy[j];
                    ind++;
                    if (ind >= order) break;
                    if (j != i)
                    {
                        basis[ind] = fx[j] * fy[i];
                        ind++;
                        if (ind >= order) break;
                    }
                }
                // The inner break only leaves the j loop, so this second check is needed to stop
                // the i loop as well.
                if (ind >= order) break;
            }

            return (basis);
        }

        #endregion

        #region Constructors/Destructors

        public ILFourier2D(string v1, string v2, string coefficient, int order,
            double l1, double l2, ILEvenness even1, ILEvenness even2)
            : base(v1, v2, coefficient, 0)
        {
            period1 = l1;
            evenness1 = even1;
            period2 = l2;
            evenness2 = even2;
            Variable l1Var = new RealVariable("L1", period1);
            Variable l2Var = new RealVariable("L2", period2);
            // L1 is added before L2, which fixes parameters[0] and parameters[1] for Construct.
            AddParameters(new Variable[] { l1Var, l2Var });

            string[] basis = Construct(order);

            CreateBasis(basis);
            BuildExpression();
        }

        #endregion
    }

    /// <summary>
    /// Builds a constant followed by integer powers of one variable; when indexing is neither
    /// Negative nor Mixed, order 4 gives 1, x^1, x^2, x^3.
    /// </summary>
    public class ILPolynomial : ILLinearConstructed1DBasis
    {
        protected ILIndexing powerIndexing;

        protected override string[] Construct(int order)
        {
            if (order == 0) return null;
            string[] basis = new string[order];
            Analytics.Expression x = variables[0];

            for (int i = 0; i < order; i++)
            {
                if (i == 0) basis[i] = Symbols.UnitString;
                else
                {
                    int pn = i;
                    if (powerIndexing == ILIndexing.Negative)
                    {
                        // With Negative indexing, order 4 gives 1, x^-1, x^-2, x^-3.
                        pn = -pn;
                    }
                    else if (powerIndexing == ILIndexing.Mixed)
                    {
                        // Mixed indexing gives the powers 1, -1, 2, -2 for i = 1 to 4, following
                        // the constant term.
                        pn = (i + 1) / 2;
                        if (i % 2 == 0) pn = -pn;
                    }
                    // The invariant culture keeps the minus sign of a negative power as a plain
                    // hyphen, whatever the current culture.
                    Analytics.Expression p = pn.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    basis[i] = x ^ p;
                }
            }
            return (basis);
        }

        #region Constructors/Destructors

        public ILPolynomial(string v, string coefficient, int order, ILIndexing indexing)
            : base(v, coefficient, 0)
        {
            // Set before Construct because Construct reads it.
            powerIndexing = indexing;
            string[] basis = Construct(order);
            CreateBasis(basis);
            BuildExpression();
        }
        #endregion
    }
}
