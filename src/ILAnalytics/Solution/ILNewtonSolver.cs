/*
 * Newton minimizer for scalar systems of one equation. It passes the objective, the Hessian as d2
 * and the gradient as d1 to Optimization.fminunconst_newton.
 */
using ILNumerics;
using ILNumerics.BuildingBlocks;
using ILNumerics.Toolboxes;

namespace ILAnalytics.Solution {
  public class ILNewtonSolver : ILSolver1DSecondOrder {

    #region Constructors

    public ILNewtonSolver()
      : base() {

    }
    #endregion Constructors


    /// <summary>
    /// Must provide implementation of solver delegate.
    /// </summary>
    /// <returns></returns>
    protected override ILSolve GetILSolver() {
      ILSolve solve = delegate(Optimization.ObjectiveFunction<double> f, Optimization.DerivativeFunction<double> d1, Optimization.DerivativeFunction<double> d2, ILInArray<double> v0) {
        // d2 comes from GetDerivative2, which always evaluates the Hessian of equation 0.
        return Optimization.fminunconst_newton(f, v0, d2, maxIteration, d1,
                  GetIterations(), null, null, precision,
                  null);
      };
      return solve;
    }

  } // class ILNewtonSolver
}
