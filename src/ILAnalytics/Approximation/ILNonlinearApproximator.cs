using System;
using System.Collections.Generic;
using System.Linq;

using Analytics.Syntactic;
using Analytics.Variables;

using ILNumerics;
using ILAnalytics.Solution;

namespace ILAnalytics.Approximation
{
    /// <summary>
    /// Provides a base class to solve nonlinear Least Squares approximation problems.
    /// Allows the use of pre-defined or user-defined ILNonlinearBasis basis functions.
    /// </summary>
    public abstract class ILNonlinearApproximator : ILApproximator<ILNonlinearBasis>
    {
        /// <summary>
        /// Initial estimate of coefficients
        /// </summary>
        protected ILArray<double> c0 = null;

        /// <summary>
        /// Gets or sets the initial estimate of coefficients
        /// </summary>
        public ILArray<double> C0
        {
            get
            {
                return c0;
            }
            set
            {
                c0 = value;
            }
        }

        #region Solution
        /// <summary>
        /// Approximates the given data with the given basis function.
        /// The approximation is done by the solver returned from GetSolver.
        /// </summary>
        /// <param name="basis">Basis-Function.
        /// Implement a user-defined basis-function by inheriting from ILNonlinearBasis.
        /// </param>
        /// <param name="vData">An array of independent values: size of rows corresponds to the
        /// data size, size of columns to the basis dimension.</param>
        /// <param name="fData">The dependent values, same rows'count as vData</param>
        /// <returns>The coefficients of the approximation function.</returns>
        public override ILArray<double> Approximate(ILNonlinearBasis basis,
            ILArray<double> vData, ILArray<double> fData)
        {
            // construct the equation system
            ILEquationSystem system;
            // A false return from the construction step is turned into an exception, so
            // Approximate never hands a partial system to the solver.
            if (!ConstructNonlinearSystem(basis, vData, fData, out system))
            {
                throw new ArgumentException("Could not construct Nonlinear Equation System for nonlinear approximation.");
            }
            // choose the proper solver
            ILSystemSolver solver = GetSolver();
            // Build initial guess. Default = ones matrix
            ILArray<double> coefficients;
            // A missing guess or one whose length differs from basis.Order is not an error: the
            // solver then starts from all ones, e.g. Order 2 gives [1; 1].
            if (c0 == null || c0.Length != basis.Order)
            {
                coefficients = ILNumerics.ILMath.ones(basis.Order);
            }
            else
            {
                // The caller's array is passed to the solver as it is, so the guess set through C0
                // is what the solver receives.
                coefficients = c0;
            }
            // solve!
            ILArray<double> result = solver.Solve(
                system, coefficients);

            return result;
        }
        /// <summary>
        /// Should return a corresponding solver for the implemented approximation method
        /// </summary>
        /// <returns></returns>
        protected abstract ILSystemSolver GetSolver();
        #endregion

        #region LSE building
        /// <summary>
        /// Constructs a system of equations which has to be solved in order to find the best fit, e.g. et
        /// system for linear squares approximation.
        /// </summary>
        /// <param name="basis">The approximation basis</param>
        /// <param name="vData">The independent data to be approximated</param>
        /// <param name="fData">The dependant data which corresponds to the trainint points (vData) and is to be approximated</param>
        /// <param name="system">Output: the constructed equation system</param>
        /// <returns>true on success</returns>
        protected virtual bool ConstructNonlinearSystem(ILNonlinearBasis basis,
            ILArray<double> vData, ILArray<double> fData, out ILEquationSystem system)
        {
            bool ret = false;
            // Only scalar and vector bases are dispatched; any other value type fails right away
            // instead of returning false.
            switch (basis.VariableType)
            {
                case ILValueType.Scalar:
                    ret = ConstructScalarSystem(basis, vData, fData, out system);
                    break;
                case ILValueType.Vector:
                    ret = ConstructVectorSystem(basis, vData, fData, out system);
                    break;
                default:
                    // The message reports the unsupported type so the caller can see which basis
                    // was rejected.
                    throw new ArgumentException("Unsupported basis varible type '" + basis.VariableType + "' for nonlinear Least Squares approximator.");
            }
            return ret;
        }
        /// <summary>
        /// Constructs a system of equations which has to be solved when the basis has a 
        /// scalar output value
        /// </summary>
        /// <param name="basis"></param>
        /// <param name="vData"></param>
        /// <param name="fData"></param>
        /// <param name="system"></param>
        /// <returns></returns>
        protected virtual bool ConstructScalarSystem(ILNonlinearBasis basis,
           ILArray<double> vData, ILArray<double> fData, out ILEquationSystem system)
        {
            // generate coefficient variables, as given in basis
            string[] cv = basis.Coefficients;
            string[] pv = basis.Parameters;
            List<Variable> vars = new List<Variable>();
            int arrayLen = Analytics.Utilities.SafeArrayLength(pv);
            for (int i = 0; i < arrayLen; i++)
            {
                Variable p = basis.Parameter(pv[i]);
                vars.Add(p);
            }
            // generate data variables: for each dimension use a single variable as they depend on each other
            arrayLen = basis.Dimension;
            for (int i = 0; i < arrayLen; i++)
            {
                // Column i of vData holds every sample of variable i, so vData must have at least
                // basis.Dimension columns and one row per data point.
                ILArray<double> column = vData[ILMath.full, (double)i];
                string name = basis.Variables[i];
                ILRealArrayVariable rav = new ILRealArrayVariable(name, column);
                vars.Add(rav);
            }
            // add target variables
            string fName = "F___";
            ILRealArrayVariable fav = new ILRealArrayVariable(fName, fData);
            vars.Add(fav);
            // copy the basis expression once for each row of fData
            int m = fData.S[0];
            string exp = basis.Expression;
            string[] equations = new string[m];
            for (int i = 0; i < m; i++)
            {
                // prepare the replace indices with index of the matrix row
                List<string> si = new List<string>(new string[] { i.ToString() });
                // insert values for the independent variables (for vData matrix)
                arrayLen = basis.Dimension;
                string inExp = exp;
                for (int j = 0; j < arrayLen; j++)
                {
                    string name = basis.Variables[j];
                    // construct the expression to be put instead of each placeholder variable
                    string repl = Builder.BuildArrayItem(name, si);
                    BaseExpression replBase = BaseExpression.Build(repl);
                    // build a base expression out of the original experssion
                    BaseExpression targBase = BaseExpression.Build(inExp);
                    // replace all occurences of the variable in the expression
                    List<BaseExpression> lbe = new List<BaseExpression>() { targBase };
                    int replacedCount = StructuredExpression.ReplaceInList(lbe, name, replBase);
                    // If the variable does not occur in the expression, inExp stays unchanged and
                    // the next variable is tried.
                    if (replacedCount > 0)
                    {   // reconstruct the manipulated expression
                        inExp = lbe[0].Reconstruct();
                    }
                }
                // enter values for the dependent variables, ie the grundtruth values (for fData matrix)
                // the equation is fully constructed now, just set it into the overall equations array
                string tfData = Builder.BuildArrayItem(fName, si);
                // Each equation is a residual, model minus measured value, for example "<basis at
                // row 3> - F___[3]", which the solver drives towards zero.
                equations[i] = inExp + "-" + tfData;
            }
            // get back the list of equations, create system and return things
            system = new ILScalarSystem(cv, equations, vars.ToArray());
            return true;
        }
        /// <summary>
        /// Constructs a vector-based equation system. Currently not implemented!
        /// </summary>
        /// <param name="basis"></param>
        /// <param name="vData"></param>
        /// <param name="fData"></param>
        /// <param name="system"></param>
        /// <returns></returns>
        protected virtual bool ConstructVectorSystem(ILNonlinearBasis basis,
          ILArray<double> vData, ILArray<double> fData, out ILEquationSystem system)
        {
            throw new NotImplementedException("Nonlinear approximator does not support Vector Basis.");
        }
        #endregion

    }
}
