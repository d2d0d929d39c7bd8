using ILNumerics;
using ILAnalytics.Solution;

namespace ILAnalytics.Optimisation
{
    /// <summary>
    /// Class that represent unconstrained optimisation problem.
    /// </summary>
    public class ILUnconstrainedProblem : ILOptimizationProblem
    {
        /// <summary>
        /// Gets string representation of the problem type.
        /// </summary>
        /// <returns>String of the problem type.</returns>
        protected override string GetProblemType()
        {
            return "Unconstrained";
        }

        /// <summary>
        /// Constructor of ILUnconstrainedProblem.
        /// </summary>
        /// <param name="obj">Objective function.</param>
        public ILUnconstrainedProblem(ILEquationSystem obj) :
            base(obj)
        { }
    }

    /// <summary>
    /// Class that represent constrained optimisation problem.
    /// </summary>
    public class ILConstrainedProblem : ILOptimizationProblem
    {
        /// <summary>
        /// Lower and upper bounds of the optimisation problem.
        /// </summary>
        protected ILBounds bounds;

        /// <summary>
        /// Equality constraints.
        /// </summary>
        protected ILEqualityConstraints econstraints;

        /// <summary>
        /// Inequality constraints.
        /// </summary>
        protected ILInequalityConstraints iconstraints;

        /// <summary>
        /// Gets string representation of the problem type.
        /// </summary>
        /// <returns>String of the problem type.</returns>
        protected override string GetProblemType()
        {
            return "Constrained";
        }


        /// <summary>
        /// Constructor of ILConstrainedProblem.
        /// </summary>
        /// <param name="obj">Objective function.</param>
        /// <param name="eq">Equality constraint.</param>
        /// <param name="ineq">Inequality constraint.</param>
        /// <param name="bnds">Constraint on boundaries.</param>
        public ILConstrainedProblem(ILEquationSystem obj, ILEqualityConstraints eq = null, 
                                    ILInequalityConstraints ineq = null, ILBounds bnds = null) :
            base(obj) 
        {
            // Each constraint kind is optional; a null here means that kind is left out of Print
            // and passed to the solver as null.
            econstraints = eq;
            iconstraints = ineq;
            bounds = bnds;
        }

        /// <summary>
        /// Gets or sets equality constraints.
        /// </summary>
        public ILEqualityConstraints Equality
        {
            get { return this.econstraints; }
            set { this.econstraints = value; }
        }

        /// <summary>
        /// Gets or sets inequality constraints.
        /// </summary>
        public ILInequalityConstraints Inequality
        {
            get { return this.iconstraints; }
            set { this.iconstraints = value; }
        }

        /// <summary>
        /// Gets or sets bounds constraints.
        /// </summary>
        public ILBounds Bounds
        {
            get { return this.bounds; }
            set { this.bounds = value; }
        }

        /// <summary>
        /// Provides on-screen description of the problem.
        /// </summary>
        /// <returns>String containing description.</returns>
        public override string Print()
        {
            string s = base.Print();

            // Bounds may be set on one side only, so each side is checked for null on its own.
            if (bounds != null)
            {
                if (bounds.LowerBound != null)
                {
                    s += System.Environment.NewLine + "Lower bound = " + bounds.LowerBound.ToString();
                }

                if (bounds.UpperBound != null)
                {
                    s += System.Environment.NewLine + "Upper bound = " + bounds.UpperBound.ToString();
                }
            }

            if (econstraints != null)
            {
                s += System.Environment.NewLine + "Equality constraint = " + econstraints.Equations.Print();
            }

            if (iconstraints != null)
            {
                // The inequality type is printed because the same equations mean opposite
                // constraints under Less and More.
                s += System.Environment.NewLine + "Inequality constraint (" + iconstraints.InequalityType.ToString() + ") = " + iconstraints.Equations.Print();
            }

            return s;
        }
    }
}
