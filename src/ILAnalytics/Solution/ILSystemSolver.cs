/*
 * Defines the Solve pipeline: validate the system, build the objective and derivative delegates,
 * get the subclass's solve delegate and run it from v0. The intermediate classes fix the
 * derivative order at 1 or 2. ILSolver1DSecondOrder also requires a scalar system with one
 * equation.
 */
using ILNumerics;
using ILNumerics.Exceptions;
using ILNumerics.Toolboxes;

namespace ILAnalytics.Solution {
  public abstract class ILSystemSolver : ILNonlinearSolver {


    #region Virtual Methods
    public virtual bool ValidateSystem(ILEquationSystem system) {
      return true;
    }
    #endregion Virtual Methods


    #region Public methods



    /// <summary>
    /// Solves the given equation
    /// </summary>
    /// <param name="system">System to solve.</param>
    /// <param name="v0">Initial iteration vector</param>
    /// <returns>Solution vector</returns>
    public virtual ILRetArray<double> Solve(ILEquationSystem system, ILInArray<double> v0) {
      if (!ValidateSystem(system)) {
        // The base check always passes, and ILSolver1DSecondOrder throws rather than returning
        // false.
        return null;
      }
      Optimization.ObjectiveFunction<double> f;
      Optimization.DerivativeFunction<double> d1, d2;
      // This must run before solving, because it sets the system's derivative level that J and H
      // rely on.
      GetSolverData(system, out f , out d1, out d2);

      ILSolve solve = GetILSolver();
      ILArray<double> ar = solve(f, d1, d2, v0);
      return ar;
    }


    #endregion Public methods
  } // class ILSystemSolver


  public abstract class ILFirstOrderSolver : ILSystemSolver {
    protected override int UsedDerivativeOrder() {
      return 1;
    }

  } // class ILFirstOrderSolver


  public abstract class ILSecondOrderSolver : ILSystemSolver {
    protected override int UsedDerivativeOrder() {
      return 2;
    }

  } // class ILSecondOrderSolver


  public abstract class ILSolver1DSecondOrder : ILSecondOrderSolver {

    public override bool ValidateSystem(ILEquationSystem system) {
      // Throws ILArgumentException for a system that is not an ILScalarSystem or does not have
      // exactly one equation.
      ILNonlinearSolver.CheckSystemScalar1D(system);
      return base.ValidateSystem(system);
    }

  } // class ILSolver1DSecondOrder

}
