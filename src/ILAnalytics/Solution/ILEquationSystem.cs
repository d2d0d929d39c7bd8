/*
 * Abstract base for systems of equations that solvers evaluate through F, J and H. A constructor
 * here creates the translator, and a derived constructor registers the unknowns and parameters in
 * it before it builds the ILEquations object. The useDerivatives level maps onto the equations'
 * first- and second-derivative flags in UpdateDerivatives. The ILEquations setters rebuild the
 * derivative formulae, and the return type of each new formula is then checked with the subclass's
 * CheckFunctionReturn. ILNonlinearSolver.GetSolverData sets UseDerivatives before it hands J or H
 * to a solver.
 */
using System;
using ILNumerics;
using ILNumerics.BuildingBlocks;

using Analytics;
using Analytics.Formulae;
using Analytics.Variables;
using ILAnalytics.Evaluation;
using ILNumerics.Exceptions;


namespace ILAnalytics.Solution {
  /// <summary>
  /// This is intended as the base class for the system of nonlinear equations.
  /// </summary>
  public abstract class ILEquationSystem {

    #region Fields
    /// <summary>
    /// Null until a subclass constructor builds it, which is why EquationCount, BuildError, Print
    /// and UpdateDerivatives test for null first.
    /// </summary>
    protected ILEquations equations = null;
    protected string[] variables = null;
    protected string[] parameters = null;
    protected ILBaseTranslator translator = null;
    /// <summary>
    /// Derivative level: 0 means none, 1 means first derivatives (Jacobian), and 2 adds second
    /// derivatives (Hessians).
    /// </summary>
    protected int useDerivatives = 0;

    #endregion Fields

    #region Abstract Methods

    /// <summary>
    /// Create equation system formal variables
    /// </summary>
    protected abstract void CreateEquationVariables();

    /// <summary>
    /// Check if equation return type is compatible with system required return
    /// </summary>
	  protected abstract void CheckFunctionReturn(Formula f);

    /// <summary>
    /// Assign the solver variable current values.
    /// </summary>
    /// <param name="vValues"></param>
    protected abstract void AssignVariableValues(ILInArray<double> vValues);

    /// <summary>
    /// When this returns false, UpdateDerivatives switches both derivative flags off whatever
    /// useDerivatives holds.
    /// </summary>
    protected abstract bool GetSupportDerivatives();

    /// <summary>
    /// Used as the heading word in Print, e.g. "Scalar Equation System".
    /// </summary>
    protected abstract string EquationType();

    #endregion Abstract Methods


    #region Public Methods

    /// <summary>
    /// Function. Calculates the system function.
    /// </summary>
	  public abstract ILNumerics.ILRetArray<double> F(ILInArray<double> vValues);

    /// <summary>
    /// Calculates the Jacobian matrix
    /// </summary>
	  public abstract ILNumerics.ILRetArray<double> J(ILInArray<double> vValues);

    /// <summary>
    /// Calculates the Hessian matrix for a given equation index
    /// </summary>
	  public abstract ILNumerics.ILRetArray<double> H(int eqIndex, ILInArray<double> vValues);
    
    #endregion Public Methods


    #region Protected methods

    protected ILEquationSystem() {
      this.useDerivatives = 0;
      // Created here so that a derived constructor can add its variables and parameters before it
      // builds the equations from expressions that refer to them.
      this.translator = new ILTranslator();
    }

    /// <summary>
    /// Record equation parameters names
    /// </summary>
    protected virtual void AssignParameterNames(Variable[] parameters) {
      // Reset first so that a null argument leaves ParameterCount at 0 and makes Parameter return
      // null.
      this.parameters = null;
      if (parameters != null) {
        int parCount = parameters.Length;
        this.parameters = new string[parCount];
        for (int i = 0; i < parCount; ++i) {
          this.parameters[i] = parameters[i].Name;
        }
      }
    }

    /// <summary>
    /// Add system parameters lo translator repository
    /// </summary>
    protected virtual void AddParameters(Variable[] parameters) {
      if (parameters == null) {
        return;
      }
      int parCount = parameters.Length;
      for (int i = 0; i < parCount; ++i) {
        // The Variable objects themselves go into the translator, so formulae built afterwards
        // resolve parameter names to them.
        translator.Add(parameters[i]);
      }
    }

    /// <summary>
    /// Updates the equation derivative according to UseDerivative flag
    /// </summary>
    protected virtual void UpdateDerivatives() {
      if (this.equations == null) {
        return;
      }
      // Example: level 1 turns on the Jacobian formulae and turns off the Hessians, and level 2
      // turns on both.
      if (SupportsDerivatives) {
        switch (useDerivatives) {
          case 0:
            equations.SupportDerivatives1 = false;
            equations.SupportDerivatives2 = false;
            break;
          case 1:
            equations.SupportDerivatives1 = true;
            equations.SupportDerivatives2 = false;
            break;
          case 2:
            equations.SupportDerivatives1 = true;
            equations.SupportDerivatives2 = true;
            break;
          // A level outside 0 to 2 leaves both equation flags as they were, although the
          // derivative checks below still run.
          default:
            break;
        }
      }
      else {
        equations.SupportDerivatives1 = false;
        equations.SupportDerivatives2 = false;
      }
      // Both checks skip when their flag is off or their formulae are null, which is the case
      // after a failed derivative build has cleared them.
      CheckDerivatives1Return();
      CheckDerivatives2Return();
    }

    /// <summary>
    /// When equations is null, EquationCount is 0, so the loop never touches equations.
    /// </summary>
    protected virtual void CheckEquationsReturn() {
      int eCount = this.EquationCount;
      for (int i = 0; i < eCount; ++i) {
        CheckFunctionReturn(equations.Functions[i]);
      }
    }

    /// <summary>
    /// Does not test equations for null; its caller UpdateDerivatives returns earlier when
    /// equations is null.
    /// </summary>
    protected virtual void CheckDerivatives1Return() {
      if (!equations.SupportDerivatives1 || equations.JFunctions == null) {
        return;
      }
      int eCount = this.EquationCount;
      int vCount = this.VariableCount;
      for (int i = 0; i < eCount; ++i) {
        for (int j = 0; j < vCount; ++j) {
          CheckFunctionReturn(equations.JFunctions[i, j]);
        }
      }
    }

    /// <summary>
    /// Checks all vCount by vCount cells of every equation's Hessian, including mirrored cells that
    /// hold the same Formula as their counterpart.
    /// </summary>
    protected virtual void CheckDerivatives2Return() {
      if (!equations.SupportDerivatives2 || equations.HFunctions == null) {
        return;
      }
      int eCount = this.EquationCount;
      int vCount = this.VariableCount;
      for (int e = 0; e < eCount; ++e) {
        for (int i = 0; i < vCount; ++i) {
          for (int j = 0; j < vCount; ++j) {
            CheckFunctionReturn(equations.HFunctions[e][i, j]);
          }
        }
      }
    }
    #endregion Protected methods


    #region Properties

    public int EquationCount {
      get {
        if (this.equations == null) {
          return 0;
        }
        return equations.EquationCount;
      }
    }

    public int VariableCount {
      get {
        return Utilities.SafeArrayLength(variables);
      }
    }

    public int ParameterCount {
      get {        
        return Utilities.SafeArrayLength(parameters);
      }
    }

    public bool SupportsDerivatives {
      get {
        return GetSupportDerivatives();
      }
    }

    public int UseDerivatives {
      get {
        return this.useDerivatives;
      }
      set {
        // Only a different value triggers a rebuild, so setting the current level again does not
        // rebuild anything.
        if (useDerivatives != value) {
          this.useDerivatives = value;
          UpdateDerivatives();
        }
      }
    }

    public string BuildError {
      get {
        if (equations == null) {
          return String.Empty;
        }
        return equations.BuildError;
      }
    }

    #endregion Properties
    
    /// <summary>
    /// Returns a reference to a translator Parameter Variable
    /// </summary>
    /// <param name="pName">Variable name.</param>
    /// <returns></returns>
    public Variable Parameter(string pName) {
      // With no parameters recorded, this returns null without consulting the translator.
      if (parameters == null) {
        return null;
      }
      Variable p = translator.Variables[pName];
      return p;
    }

    public virtual string Print() {
      string str = EquationType() + " Equation System";
      str += Environment.NewLine;
      if (equations != null) {
        // Derivative expressions are printed only when the system type supports derivatives.
        str += equations.Print(SupportsDerivatives);
      }
      else {
        str += "Equations NOT ASSIGNED";
      }
      int parCount = ParameterCount;
      if (parCount > 0) {
        str += Environment.NewLine + "Parameters: ";
        for (int i = 0; i < parCount; ++i) {
          // The name recorded by AssignParameterNames is used to fetch the live Variable, so its
          // current value is printed.
          Variable v = translator.Variables[parameters[i]];
          str += Environment.NewLine + v.ToString();
        }
      }

      return str;
    }

  
  } // class ILEquationSystem

} // namespace ILAnalytics.Solution
