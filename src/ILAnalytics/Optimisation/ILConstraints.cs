using ILNumerics;
using ILAnalytics.Solution;

namespace ILAnalytics.Optimisation
{
    /// <summary>
    /// Defines type of the inequality.
    /// </summary>
    public enum Inequality
    {
        /// <summary>
        /// Result of the constraint must be negative.
        /// </summary>
        Less,

        /// <summary>
        /// Result of the constraint must be positive.
        /// </summary>
        More
    }

    /// <summary>
    /// Class  defining an optimization constraint.
    /// </summary>
    public abstract class ILConstraints
    {
        /// <summary>
        /// System of functions used for constraints.
        /// </summary>
        protected ILEquationSystem equations;

        /// <summary>
        /// Gets functions defining the constraints.
        /// </summary>
        public ILEquationSystem Equations { get { return equations; } }
        
        /// <summary>
        /// This abstract method evaluates the constraints.
        /// </summary>
        /// <param name="vValues">Variables for which will the constrains be evaluated.</param>
        /// <returns>Returns result of constraints.</returns>
        public abstract ILRetArray<double> V(ILInArray<double> vValues);

        /// <summary>
        /// Constructor of ILConstraints.
        /// </summary>
        /// <param name="eq">System functions that define the constraints.</param>
        protected ILConstraints(ILEquationSystem eq)
        {
            // The system is kept by reference, so later changes to it also change what V returns.
            equations = eq;
        }
    }

    /// <summary>
    /// Class  defining an optimization equality constraint.
    /// </summary>
    public class ILEqualityConstraints : ILConstraints
    {
        /// <summary>
        /// Constructor of ILEqualityConstraints.
        /// </summary>
        /// <param name="eq">System that define the equality constraints.</param>
        public ILEqualityConstraints(ILEquationSystem eq) :
            base (eq){}

        /// <summary>
        /// Evaluates the equality constraints.
        /// </summary>
        /// <param name="vValues">Variables for which will the constrains be evaluated.</param>
        /// <returns>Returns result of constraints.</returns>
        public override ILRetArray<double> V(ILInArray<double> vValues)
        {
                // Equality constraints are passed on unchanged; the solver treats each returned
                // entry as a value to be driven to zero.
                return equations.F(vValues);
        }
    }

    /// <summary>
    /// Class  defining an optimization inequality constraint.
    /// </summary>
    public class ILInequalityConstraints : ILConstraints
    {
        /// <summary>
        /// Type of inequality. Less or more.
        /// </summary>
        protected Inequality type;

        /// <summary>
        /// Constructor of ILInequalityConstraints.
        /// </summary>
        /// <param name="eq">System that define the inequality constraints.</param>
        /// <param name="iType">Type of inequality (All in LHS).</param>
        public ILInequalityConstraints(ILEquationSystem eq, Inequality iType) : 
            base(eq) 
        { 
            // Only More changes the result in V; any other value, including an unnamed enum value,
            // is treated the same as Less.
            type = iType;
        }

        /// <summary>
        /// Gets a type of the inequality. If type is Inequality.Less, result of V must be negative. If type is Inequality.More, result must be positive.
        /// </summary>
        public Inequality InequalityType
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Evaluates inequalicy constraint.
        /// </summary>
        /// <param name="vValues">Variables for which will the constraints be evaluated.</param>
        /// <returns>Returns result of constraints.</returns>
        public override ILRetArray<double> V(ILInArray<double> vValues)
        {
            // Each call evaluates the whole system once, so V costs as much as one call to F.
            ILArray<double> f = equations.F(vValues);

            switch (type)
            {
                case Inequality.More:
                    // Negating puts every inequality in the single "must be negative" form the
                    // solver receives. For example, a More constraint returning 3 is passed on as
                    // -3.
                    f = -f;
                    break;
            }

            return f;
        }
    }
}
