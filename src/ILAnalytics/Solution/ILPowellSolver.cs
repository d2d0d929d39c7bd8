/*
 * Least-squares solver that uses first derivatives and hands the system to
 * Optimization.leastsq_pdl with the configured iteration limit and precision.
 */
using ILNumerics;
using ILNumerics.BuildingBlocks;
using ILNumerics.Toolboxes;

namespace ILAnalytics.Solution {
  public class ILPowellSolver : ILFirstOrderSolver {

    #region Constructors

    public ILPowellSolver()
      : base() {

    }
    #endregion Constructors


    /// <summary>
    /// Must provide solver implementation.
    /// </summary>
    /// <returns></returns>
    protected override ILSolve GetILSolver() {
      ILSolve solve = delegate(Optimization.ObjectiveFunction<double> f, Optimization.DerivativeFunction<double> d1, Optimization.DerivativeFunction<double> d2, ILInArray<double> v0) {
        // GetIterations runs inside the delegate, so the history array is renewed on each solve.
        return Optimization.leastsq_pdl(f, v0, d1, maxIteration,
                null, GetIterations(), null, null, null, precision,
                  1e-8);
      };
      return solve;
    }

  } // class ILPowellSolver
}
