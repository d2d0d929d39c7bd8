using System;
using ILNumerics;
using ILNumerics.Exceptions;

using Analytics;
using Analytics.Formulae;

namespace ILAnalytics.Solution {

  /// <summary>
  /// This class represents array of equations to be solved by the solver classes.
  /// ILEquations contains all formulae related to the equation system together with their 
  /// derivatives and algorithms for calling and evaluation. 
  /// In particular, it exposes the functions F(), J() and H() used by the equation systems.
  /// </summary>
  public class ILEquations {
    #region Fields
    protected string[] variables;
    protected string[] equations;
    protected ILBaseTranslator translator;
    protected string buildError;
    // unknown variables formulae
    protected Formula[] functions;
    // equation derivative flag
    protected bool supportDerivatives1;
    protected string[,] derivatives1;
    protected Formula[,] jfunctions;
    // sescond order derivatives
    protected bool supportDerivatives2;
    protected string[][,] derivatives2;
    protected Formula[][,] hfunctions;

    #endregion Fields

    #region Protected methods

    /// <summary>
    /// This method translates all equation's definitions, defined by variable names
    /// and expressions, into corresponding Formula objects.
    /// </summary>
    protected virtual void CreateEquationFormulae() {
      // Set to null first, so a failed or empty build leaves no formulae from before.
      functions = null;
      if (equations == null) {
        return;
      }
      try {
        int num = equations.Length;
        functions = new Formula[num];
        for (int i = 0; i < num; ++i) {
          functions[i] = translator.BuildFormula(equations[i]);
        }
      }
      catch (Exception e) {
        // The message is stored for BuildError and the exception still reaches the caller.
        buildError = e.Message;
        throw;
      }
    }

    /// <summary>
    /// This method translates all equation's first derivatives to the Formulae nad stores them
    /// </summary>
    protected virtual void UpdateDerivatives1() {
      jfunctions = null;
      derivatives1 = null;
      if (supportDerivatives1) {
        int eNum = this.EquationCount;
        int vNum = this.VariableCount;
        // With no equations or variables there are no formula arrays, and the flag stays set.
        if (eNum == 0 || vNum == 0) {
          return;
        }
        jfunctions = new Formula[eNum, vNum];
        derivatives1 = new string[eNum, vNum];
        for (int i = 0; i < eNum; ++i) {
          try {
            string expr = this.equations[i];
            for (int j = 0; j < vNum; ++j) {
              derivatives1[i, j] = translator.Derivative(expr, this.variables[j]);
              jfunctions[i, j] = translator.BuildFormula(derivatives1[i, j]);
            }
          }
          catch (Exception e) {
            jfunctions = null;
            derivatives1 = null;
            supportDerivatives1 = false;
            buildError = e.Message;
            break;
          }
        }
      }
    }

    /// <summary>
    /// This method translates all equation's second derivatives to the Formulae nad stores them
    /// </summary>
    protected virtual void UpdateDerivatives2() {
      hfunctions = null;
      derivatives2 = null;
      if (supportDerivatives2) {
        int eNum = this.EquationCount;
        int vNum = this.VariableCount;
        if (eNum == 0 || vNum == 0) {
          return;
        }
        hfunctions = new Formula[eNum][,];
        derivatives2 = new string[eNum][,];
        try {
          for (int e = 0; e < eNum; ++e) {
            hfunctions[e] = new Formula[vNum, vNum];
            derivatives2[e] = new string[vNum, vNum];
            for (int i = 0; i < vNum; ++i) {
              // Second derivatives come from the first-derivative strings, so UpdateDerivatives1
              // must succeed first. If it failed, derivatives1 is null and the catch clears this
              // flag too.
              string expr = this.derivatives1[e, i];
              // Only the lower triangle is derived, and each entry is copied to its mirror. For 3
              // variables that makes 6 derivations, not 9.
              for (int j = 0; j <= i; ++j) {
                derivatives2[e][i, j] = translator.Derivative(expr, this.variables[j]);
                hfunctions[e][i, j] = translator.BuildFormula(derivatives2[e][i, j]);
                if (j != i) {
                  derivatives2[e][j, i] = derivatives2[e][i, j];
                  hfunctions[e][j, i] = hfunctions[e][i, j];
                }
              }
            }
          }
        }
        catch (Exception e) {
          hfunctions = null;
          derivatives2 = null;
          supportDerivatives2 = false;
          buildError = e.Message;
        }
      }
    }



    #endregion Protected methods

    #region Constructors
    /// <summary>
    /// Initializes an instance of the ILEquations class from the variable names and the equations.
    /// </summary>
    public ILEquations(ILBaseTranslator t, string[] vNames, string[] eExpressions) {
      this.buildError = String.Empty;
      this.translator = t;
      variables = vNames;
      equations = eExpressions;
      // The order matters: second derivatives need the first-derivative strings.
      CreateEquationFormulae();
      UpdateDerivatives1();
      UpdateDerivatives2();
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Returns the number of equations.
    /// </summary>
    public int EquationCount {
      get {
        return Utilities.SafeArrayLength(this.equations);
      }
    }

    /// <summary>
    /// Returns the number of independent variables.
    /// </summary>
    public int VariableCount {
      get {        
        return Utilities.SafeArrayLength(this.variables);
      }
    }

    public bool SupportDerivatives1 {
      get {
        return supportDerivatives1;
      }
      set {
        if (supportDerivatives1 != value) {
          this.supportDerivatives1 = value;
          // Turning the flag off also frees the formulae, since the update starts by clearing
          // them.
          this.UpdateDerivatives1();
        }
      }
    }

    /// <summary>
    /// This flag does not check SupportDerivatives1, so callers set order 1 before order 2 as
    /// UpdateDerivatives does.
    /// </summary>
    public bool SupportDerivatives2 {
      get {
        return supportDerivatives2;
      }
      set {
        if (supportDerivatives2 != value) {
          this.supportDerivatives2 = value;
          this.UpdateDerivatives2();
        }
      }
    }

    public string BuildError {
      get {
        return buildError;
      }
    }
    #endregion Properties

    #region Public methods

    #region Evaluation

    /// <summary>
    /// This method returns the value of the problem's equations.
    /// </summary>
    public virtual object[] F() {
      int eNum = this.EquationCount;
      object[] res = new object[eNum];
      for (int i = 0; i < eNum; ++i) {
        // Each formula reads the translator's current variable values, so values must be assigned
        // before calling.
        res[i] = functions[i].Calculate();
      }
      return res;
    }

    /// <summary>
    /// This method returns the Jacobian matrix of the problem.
    /// </summary>
    public object[,] J() {
      int eNum = EquationCount;
      int vNum = VariableCount;
      object[,] res = new object[eNum, vNum];
      for (int i = 0; i < eNum; ++i) {
        for (int j = 0; j < vNum; ++j) {
          // Throws when jfunctions is null, that is when first derivatives are off or failed to
          // build.
          res[i, j] = jfunctions[i, j].Calculate();
        }
      }
      return res;
    }

    /// <summary>
    /// This method returns the Hessian matrix of the given equation.
    /// </summary>
    public object[,] H(int eqIndex) {
      int eNum = EquationCount;
      if (eqIndex < 0 || eqIndex >= eNum) {
        throw new ArgumentOutOfRangeException("Equation index for Hessian matrix - " + eqIndex.ToString());
      }
      int vNum = VariableCount;
      object[,] res = new object[vNum, vNum];
      for (int i = 0; i < vNum; ++i) {
        // Fills the lower triangle and mirrors it, matching the symmetric store made in
        // UpdateDerivatives2.
        for (int j = 0; j <= i; ++j) {
          res[i, j] = hfunctions[eqIndex][i, j].Calculate();
          if (j != i) {
            res[j, i] = res[i, j];
          }
        }
      }
      return res;
    }

    #endregion Evaluation

    #region Accessors

    public Formula[] Functions {
      get {
        return functions;
      }
    }

    public Formula[,] JFunctions {
      get {
        return jfunctions;
      }
    }

    public Formula[][,] HFunctions {
      get {
        return hfunctions;
      }
    }

    #endregion Accessors

    #region ToString

    public virtual string Print(bool derivatives) {
      string str = "Equations: ";
      int numEq = this.EquationCount;
      for (int i = 0; i < numEq; ++i) {
        str += Environment.NewLine + equations[i];
      }
      str += Environment.NewLine + "Variables: ";
      int numVar = this.VariableCount;
      for (int i = 0; i < numVar; ++i) {
        str += variables[i];
        if (i != numVar - 1) {
          str += ", ";
        }
      }
      // Each derivative is printed as its symbolic string, not a computed value.
      if (derivatives) {
        if (SupportDerivatives1 && derivatives1 != null) {
          str += Environment.NewLine + "Jacobian:" + Environment.NewLine;
          int eCount = this.EquationCount;
          int vCount = this.VariableCount;
          for (int i = 0; i < eCount; ++i) {
            for (int j = 0; j < vCount; ++j) {
              str += "[" + i.ToString() + " " + variables[j] + "]=" + derivatives1[i, j] + Environment.NewLine;
            }
          }
        }
        if (SupportDerivatives2 && derivatives2 != null) {
          int eCount = this.EquationCount;
          int vCount = this.VariableCount;
          for (int n = 0; n < eCount; ++n) {
            str += Environment.NewLine + "Hessian[" + n.ToString() + "]:" + Environment.NewLine;
            for (int i = 0; i < vCount; ++i) {
              for (int j = 0; j < vCount; ++j) {
                str += "[" + variables[i] + " " + variables[j] + "]=" + derivatives2[n][i, j] + Environment.NewLine;
              }
            }
          }
        }
      }
      return str;
    }

    #endregion ToString
    #endregion Public methods
  } // class ILEquations
} // namespace ILAnalytics.Solution
