/*
 * Least-squares solver that uses first derivatives and hands the system to
 * Optimization.leastsq_levm with the configured iteration limit and precision.
 */
using ILNumerics;
using ILNumerics.BuildingBlocks;
using ILNumerics.Toolboxes;

namespace ILAnalytics.Solution {
  public class ILLevenbergSolver : ILFirstOrderSolver {

    #region Constructors

    public ILLevenbergSolver()
      : base() {

    }
    #endregion Constructors


    /// <summary>
    /// Must provide solver implementation.
    /// </summary>
    /// <returns></returns>
    protected override ILSolve GetILSolver() {
      ILSolve solve = delegate(Optimization.ObjectiveFunction<double> f, Optimization.DerivativeFunction<double> d1, Optimization.DerivativeFunction<double> d2, ILInArray<double> v0) {
        // GetIterations runs on every call, so each solve gets a fresh history array.
        return Optimization.leastsq_levm(f, v0, d1, maxIteration,
                  null, GetIterations(), null, null, null, precision,
                  1e-8);
      };
      return solve;
    }
  } // class ILLevenbergSolver
}
