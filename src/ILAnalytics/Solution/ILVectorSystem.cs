using System;
using ILNumerics;
using ILNumerics.BuildingBlocks;

using Analytics;
using Analytics.Formulae;
using Analytics.Variables;
using ILAnalytics.Evaluation;

namespace ILAnalytics.Solution {

  /// <summary>
  /// Equation system with one unknown variable.
  /// Variable is of a real array type.
  /// Jacobian is always undefined.
  /// </summary>
  /// <remarks>
  /// Variable type required must be Array type inherited from <see cref="ILTemplateArray{T}"/>
  /// </remarks>
  public class ILVectorSystem : ILEquationSystem {

    #region Protected methods
    /// <summary>
    /// The whole input array becomes the value of the single array variable.
    /// </summary>
    protected override void AssignVariableValues(ILInArray<double> vValues) {

      int varNum = this.VariableCount;

      if (varNum != 1) {
        throw new ArgumentException("Vector System must have One Vector variable only.");
      }

      // array variable
      string vName = variables[0];
      Variable v = translator.Variables[vName];
      v.Value = new ILRealArray(vValues);
    }

    /// <summary>
    /// Throws unless exactly one variable name is given, but a null list is ignored.
    /// </summary>
    protected override void CreateEquationVariables() {
      // check variables
      if (variables == null) {
        return;
      }
      int vCount = variables.Length;
      if (vCount != 1) {
        throw new ArgumentException("Vector System must have One Vector variable only.");
      }

      // default setting
      ILArray<double> zVal = ILMath.zeros(1);
      ILRealArrayVariable rVar = new ILRealArrayVariable(variables[0], new ILRealArray(zVal));
      this.translator.Add(rVar);
    }

    protected override void CheckFunctionReturn(Formula f) {
      Type exType = f.ResultType;

      if (!Utilities.TypeCompatible(typeof(ILTemplateArray<double>), exType)) {
        throw new ArgumentException("Vector system equation must return Real Array type.", new ArgumentTypeException(ILTypes.RealArrayType, exType));
      }
    }

    protected override string EquationType() {
      return "Vector";
    }

    /// <summary>
    /// Always false, so the solvers never request a Jacobian or Hessian from this system.
    /// </summary>
    protected override bool GetSupportDerivatives() {
      return false;
    }
    #endregion Protected methods


    #region Constructors

    /// <summary>
    /// Initializes an instance of vector system with variable of arbitrary length and one real equation.
    /// </summary>
    /// <param name="vName">Unknown variable name. Can be 2 or 3 dim array type.</param>
    /// <param name="equation">Equation/expression definition.</param>
    /// <param name="parameters">Array of equation parameters. Can be null.</param>
    /// <remarks>
    /// Equation type is required to be compatible with 2 or 3 dimensional array type.
    ///</remarks>
    public ILVectorSystem(string vName, string equation, Variable[] parameters) {
      // A single-element name array lets the shared base class logic work for one variable.
      variables = new string[] {vName};
      AssignParameterNames(parameters);
      CreateEquationVariables();
      AddParameters(parameters);
      equations = new ILEquations(translator, this.variables, new string[] {equation});
      CheckEquationsReturn();
      UpdateDerivatives();
    }

    #endregion Constructors

      
    /// <summary>
    /// Function. Calculates the system function.
    /// </summary>
    /// <param name="vValues">Values of the unknown variable</param>
    /// <returns>Function value at the vValues.</returns>
    /// <remarks>
    /// All equations in the system are calculated, passing through the pairs 
    /// variable name - variable current values, for each call. 
    /// The function returns Double Array with same size as a variable size.
    /// </remarks>
    public override ILRetArray<double> F(ILInArray<double> vValues) {
      AssignVariableValues(vValues);
      object[] res = equations.F();
      // The cast assumes the equation result is a real array, which CheckFunctionReturn enforces.
      ILRealArray fVal = (ILRealArray)res[0];
      ILArray<double> fv = fVal.Data;
      return fv;
    }

    /// <summary>
    /// Always throws NotImplementedException
    /// </summary>
    /// <param name="vValues">dummy</param>
    /// <returns>not implemented</returns>
    public override ILRetArray<double> J(ILInArray<double> vValues) {
      throw new NotImplementedException("Vector system does not support analytical Jacobian calculation.");
    }

    /// <summary>
    /// Always throws NotImplementedException
    /// </summary>
    /// <param name="eqIndex">dummy</param>
    /// <param name="vValues">dummy</param>
    public override ILRetArray<double> H(int eqIndex, ILInArray<double> vValues) {
      throw new NotImplementedException("Vector system does not support analytical Hessian calculation.");
    }

  } // class ILVectorSystem
} // namespace ILAnalytics.Solution
