using System;
using ILNumerics;
using ILNumerics.BuildingBlocks;

using Analytics;
using Analytics.Formulae;
using Analytics.Variables;
using ILAnalytics.Evaluation;

namespace ILAnalytics.Solution {

  /// <summary>
  /// Eqation system with arbitrary number of real scalar variables and nonlinear equations.
  /// Number of variables must be equal to the number of equations.
  /// Jacobian is optional.
  /// </summary>
  public class ILScalarSystem : ILEquationSystem {

    #region Protected methods
    /// <summary>
    /// Values are assigned by position: element i goes to the i-th variable name.
    /// </summary>
    protected override void AssignVariableValues(ILInArray<double> vValues) {
      int vCount = this.VariableCount;
      int valueCount = vValues.Length;

      // Exactly one value per variable is required; a length mismatch throws before any variable
      // changes.
      if (vCount != valueCount) {
        throw new ArgumentException("Value count must be equal to variable count for Scalar Equation System");
      }
      else {
        for (int i = 0; i < vCount; ++i) {
          string vName = variables[i];
          Variable v = this.translator.Variables[vName];
          v.Value = vValues.GetValue(i);
        }
      }
    }

    /// <summary>
    /// Every unknown starts at 0.0 until the first F, J or H call assigns the solver values.
    /// </summary>
    protected override void CreateEquationVariables() {
      if (variables == null) {
        return;
      }
      int varCount = variables.Length;
      for (int i = 0; i < varCount; ++i) {
        translator.Add(variables[i], 0.0);
      }
    }

    protected override void CheckFunctionReturn(Formula f) {
      Type exType = f.ResultType;

      if (!Utilities.TypeCompatible(ILTypes.RealType, exType)) {
        throw new ArgumentException("Scalar system equation must return Real type.", new ArgumentTypeException(ILTypes.RealType, exType));
      }
    }

    /// <summary>
    /// Scalar systems always allow symbolic derivatives, so a solver may request Jacobian and
    /// Hessians.
    /// </summary>
    protected override bool GetSupportDerivatives() {
      return true;
    }

    protected override string EquationType() {
      return "Scalar";
    }
    #endregion Protected methods


    #region Constructors

    /// <summary>
    /// Initializes an instance of scalar system of n unknown variables and n equations
    /// </summary>
    /// <param name="vNames">Array of unknown variable names. Size n.</param>
    /// <param name="equations">Array of equation definition. Size n.</param>
    /// <param name="parameters">Array of equation parameters. Can be null.</param>
    /// <remarks>
    /// Equations are required to return Real values.
    ///</remarks>
    public ILScalarSystem(string[] vNames, string[] equations, Variable[] parameters) {

      // The order matters: variables and parameters must be in the translator before formulae are
      // built from it.
      variables = vNames;
      AssignParameterNames(parameters);
      CreateEquationVariables();
      AddParameters(parameters);

      // Building fails with an exception if any formula cannot be parsed; the message is kept in
      // BuildError.
      this.equations = new ILEquations(translator, vNames, equations);
      CheckEquationsReturn();
      // Builds no derivative formulae here, because useDerivatives is still 0; a solver raises it
      // later.
      UpdateDerivatives();
    }

    #endregion Constructors

      
    /// <summary>
    /// Function. Calculates the system function.
    /// </summary>
    /// <param name="vValues">Values of the unknowns</param>
    /// <returns>Function value at the x current value.</returns>
    /// <remarks>
    /// All equations in the system are calculated, passing through the pairs 
    /// variable name - variable current values, for each call. 
    /// The function returns Double with DNC size [#eqs,1].
    /// </remarks>
    public override ILRetArray<double> F(ILInArray<double> vValues) {
      // Each call overwrites the shared variable values, so calls on one system must not overlap.
      AssignVariableValues(vValues);
      object[] res = this.equations.F();
      int eCount = EquationCount;
      double[] fv = new double[eCount];
      for (int i = 0; i < eCount; ++i) {
        // The cast relies on CheckEquationsReturn, which rejects equations not returning Real.
        fv[i] = (double)res[i];
      }
      ILArray<double> fvals = fv;
      return fvals;
    }

    /// <summary>
    /// Calculates the Jacobian matrix J(i,j) as the partial derivative 
    /// for the i-th equation at the j-th variable. 
    /// </summary>
    /// <param name="vValues">Values of the unknowns</param>
    /// <returns>Value of the Jacobian, dnc size [#eqs,#vars]</returns>
    /// <remarks>
    /// The function calculates the partial derivative for all equation-vars combinations
    /// at the given variables values.
    /// </remarks>
    /// <exception cref="ArgumentNullException">
    /// Thrown when the Jacobian is undefined.
    /// </exception>
    /// <exception cref="ArgumentException">
    /// Thrown when the equation does not match the gradient.
    /// </exception>
    public override ILRetArray<double> J(ILInArray<double> vValues) {
      // Requires derivatives order 1 or more; the equations object throws if the Jacobian formulae
      // were not built.
      AssignVariableValues(vValues);
      object[,] res = this.equations.J();
      int eCount = EquationCount;
      int vCount = VariableCount;
      double[,] jVal = new double[eCount, vCount];
      for (int i = 0; i < eCount; ++i) {
        for (int j = 0; j < vCount; ++j) {
          jVal[i, j] = (double)res[i, j];
        }
      }
      ILArray<double> vals = jVal;
      return vals;
    }

    /// <summary>
    /// Calculates the second partial derivatives for i-th equation in the system
    /// </summary>
    /// <param name="eqIndex">Equation index</param>
    /// <param name="vValues">Values of the unknowns</param>
    /// <returns>Hessian matrix.</returns>
    public override ILRetArray<double> H(int eqIndex, ILInArray<double> vValues) {
      // Requires order 2; an index outside the equation range throws ArgumentOutOfRangeException.
      AssignVariableValues(vValues);
      object[,] res = this.equations.H(eqIndex);
      int vCount = VariableCount;
      double[,] hVal = new double[vCount, vCount];
      for (int i = 0; i < vCount; ++i) {
        for (int j = 0; j < vCount; ++j) {
          hVal[i, j] = (double)res[i, j];
        }
      }
      ILArray<double> hMtx = hVal;
      return hMtx;
    }

  } // class ILScalarSystem
} // namespace ILAnalytics.Solution
