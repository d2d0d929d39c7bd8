using ILAnalytics.Solution;

namespace ILAnalytics.Optimisation
{
    /// <summary>
    /// Defines minimal interface of optimization problem.
    /// </summary>
    public abstract class ILOptimizationProblem
    {
        /// <summary>
        /// Objective function for optimization.
        /// </summary>
        protected ILEquationSystem objective;

        /// <summary>
        /// Gets string representation of the problem type.
        /// </summary>
        /// <returns>String of the problem type.</returns>
        protected abstract string GetProblemType();

        /// <summary>
        /// Constructor of ILOptimizationProblem.
        /// </summary>
        /// <param name="obj">Objective function of the problem.</param>
        public ILOptimizationProblem(ILEquationSystem obj)
        {
            // The objective is stored as given, not copied or checked, so a null object is only
            // detected when Print or a solver first uses it.
            objective = obj;
        }

        /// <summary>
        /// Gets a set or sets a new problem objective.
        /// </summary>
        public ILEquationSystem Objective
        {
            get { return this.objective; }
            set { this.objective = value; }
        }

        /// <summary>
        /// Provides on-screen description of the problem.
        /// </summary>
        /// <returns>String containing description.</returns>
        public virtual string Print()
        {
            // The problem type comes first, so Unconstrained prints as "Unconstrained optimization
            // problem.".
            string s = GetProblemType() + " optimization problem." + System.Environment.NewLine +
                            "Objective: " + System.Environment.NewLine + objective.Print();
            return s;
        }
    }
}
