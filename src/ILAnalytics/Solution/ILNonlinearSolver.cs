/*
 * Base for the solvers. It holds the precision, the iteration limit and the history setting, and
 * turns an ILEquationSystem into Optimization delegates. The objective wraps F, d1 wraps the
 * transposed J, and d2 wraps the Hessian of equation 0. GetSolverData also sets the system's
 * UseDerivatives to the subclass's UsedDerivativeOrder, so the derivative formulae exist before
 * the delegates are evaluated. Each subclass supplies GetILSolver, which returns the delegate that
 * runs one Optimization routine.
 */
using ILNumerics;
using ILNumerics.BuildingBlocks;
using ILNumerics.Toolboxes;
using ILNumerics.Exceptions;

namespace ILAnalytics.Solution {
  /// <summary>
  /// d1 and d2 are null when the system lacks derivative support or the solver's order is too low.
  /// </summary>
  public delegate ILArray<double> ILSolve(Optimization.ObjectiveFunction<double> f, Optimization.DerivativeFunction<double> d1,
  Optimization.DerivativeFunction<double> d2, ILInArray<double> v0);



  public abstract class ILNonlinearSolver {

    #region Fields
    protected double precision;
    protected int maxIteration;
    protected bool history;
    /// <summary>
    /// Replaced on every GetIterations call; Iterations returns the array from the most recent
    /// call.
    /// </summary>
    protected ILArray<double> iterations;
    #endregion Fields

    #region Abstract methods
    protected abstract ILSolve GetILSolver();
    #endregion Abstract methods

    #region Virtual methods

    #region Protected methods

    protected ILArray<double> GetIterations() {
      if (history) {
        // A new array is passed as the routine's history argument when History is true, and null
        // when it is false.
        iterations = ILMath.array<double>(0.0);
      }
      else {
        iterations = null;
      }
      return iterations;
    }

    #endregion Protected methods


    #region Private methods
    /// <summary>
    /// The default of 0 builds no derivatives; ILFirstOrderSolver returns 1 and ILSecondOrderSolver
    /// returns 2.
    /// </summary>
    protected virtual int UsedDerivativeOrder() {
      return 0;
    }

    protected virtual Optimization.ObjectiveFunction<double> GetObjective(ILEquationSystem system) {
      Optimization.ObjectiveFunction<double> obj = delegate(ILInArray<double> x) {
        ILArray<double> fval = system.F(x);
        return fval;
      };
      return obj;
    }

    protected virtual Optimization.DerivativeFunction<double> GetDerivative1(ILEquationSystem system) {
      Optimization.DerivativeFunction<double> jac = delegate(Optimization.ObjectiveFunction<double> func, ILInArray<double> x, ILInArray<double> fx) {
        ILArray<double> jcf = system.J(x);
        // J is returned as equations by variables and is transposed before it reaches the routine,
        // so 2 equations in 3 unknowns give a 3 by 2 array.
        return jcf.T; 
      };
      return jac;
    }

    protected virtual Optimization.DerivativeFunction<double> GetDerivative2(ILEquationSystem system) {
      Optimization.DerivativeFunction<double> hes = delegate(Optimization.ObjectiveFunction<double> func, ILInArray<double> x, ILInArray<double> fx) {
        // Always uses equation index 0, which fits the single-equation systems that
        // CheckSystemScalar1D requires.
        ILArray<double> hm = system.H(0, x);
        return hm;
      };
      return hes;
    }


    protected virtual void GetSolverData(ILEquationSystem system,
      out Optimization.ObjectiveFunction<double> f, 
      out Optimization.DerivativeFunction<double> d1,
      out Optimization.DerivativeFunction<double> d2) {

      f = GetObjective(system);
      d1 = null;
      d2 = null;
      // When derivatives are unsupported, d1 and d2 stay null and UseDerivatives is left
      // unchanged.
      if (system.SupportsDerivatives) {
        int order = UsedDerivativeOrder();
        // Setting the level builds the derivative formulae: order 1 builds the Jacobian and order
        // 2 builds both the Jacobian and the Hessians.
        system.UseDerivatives = order;
        if (order > 0) {
          d1 = GetDerivative1(system);
        }
        if (order > 1) {
          d2 = GetDerivative2(system);
        }
      }
    }

    #endregion Private methods
    #endregion Virtual methods

    #region Constructors
    /// <summary>
    /// Initializes the solver with default settings.
    /// </summary>
    protected ILNonlinearSolver() {
      this.precision = 1.0e-8;
      this.maxIteration = 100;
      this.history = true;
    }
    #endregion Constructors

    #region Properties

    /// <summary>
    /// Sets/gets the accepted solver error value.
    /// </summary>
    public double Precision {
      get {
        return precision;
      }
      set {
        // A zero or negative value is ignored and the previous precision is kept.
        if (value > 0) {
          precision = value;
        }
      }
    }

    /// <summary>
    /// Sets/gets the maximum number of iterations for one solve cycle.
    /// </summary>
    public int MaxIterationCount {
      get {
        return maxIteration;
      }
      set {
        // A value below 1 is ignored and the previous limit is kept.
        if (value > 0) {
          maxIteration = value;
        }
      }
    }

    /// <summary>
    /// Gets the iterations history of the last solve cycle.
    /// </summary>
    public ILArray<double> Iterations {
      get {
        return iterations;
      }
    }

    /// <summary>
    /// Sets/gets the flag indicates that ie iterations history has to be keep. 
    /// True - history exists.
    /// </summary>
    public bool History {
      get {
        return history;
      }
      set {
        history = value;
      }
    }

    #endregion Properties
    public static void CheckSystemScalar1D(ILEquationSystem system) {
      // The as cast gives null for a null system or any other system type, so both cases throw
      // along with a wrong equation count.
      ILScalarSystem scalar = system as ILScalarSystem;
      if (scalar == null || scalar.EquationCount != 1) {
        throw new ILArgumentException("Solver supports only scalar 1D output nonlinear systems.");
      }
    }

  } // class ILNonlinearSolver

}
