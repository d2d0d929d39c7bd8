using ILNumerics;
using ILNumerics.Toolboxes;
using ILAnalytics.Solution;

namespace ILAnalytics.Optimisation
{
    /// <summary>
    /// Defines type of the extremum.
    /// </summary>
    public enum Extremum
    {
        /// <summary>
        /// Minimalization.
        /// </summary>
        Minimum,
        
        /// <summary>
        /// Maximalization.
        /// </summary>
        Maximum
    }

    /// <summary>
    /// Abstract class holding all options for ILOptimizator class.
    /// </summary>
    /// <typeparam name="PT">Type of the optimization problem.</typeparam>
    public abstract class ILOptimizator<PT> : ILNonlinearSolver 
        where PT : ILOptimizationProblem
    {
        /// <summary>
        /// Function call for minimalization of the optimization.
        /// </summary>
        /// <param name="problem">Problem defining optimisation.</param>
        /// <param name="v0">Starting point.</param>
        /// <param name="eType">Type of optimization. Minimum/Maximum</param>
        /// <returns>Extremum of the problem defining optimization.</returns>
        public abstract ILArray<double> Optimize(PT problem, ILArray<double> v0, Extremum eType);

        /// <summary>
        /// Gets data of the solver for given type of optimization.
        /// </summary>
        /// <param name="problem">Optimization problem.</param>
        /// <param name="eType">Type of optimization. Minimum/Maximum</param>
        /// <param name="f">Objective function.</param>
        /// <param name="d1">First derivative.</param>
        /// <param name="d2">Second derivative.</param>
        protected virtual void GetSolverData(PT problem, Extremum eType,
                                        out Optimization.ObjectiveFunction<double> f,
                                        out Optimization.DerivativeFunction<double> d1,
                                        out Optimization.DerivativeFunction<double> d2)
        {
            // These hold the objective and its derivatives before any sign change for
            // maximisation, which is applied afterwards.
            Optimization.ObjectiveFunction<double> tf = null;
            Optimization.DerivativeFunction<double> td1 = null, td2 = null;

            // This overload takes only the equation system, so the derivatives it returns come
            // from the solver base and do not depend on the extremum type.
            GetSolverData(problem.Objective, out tf, out td1, out td2);

            switch ( eType)
            {
                // Maximisation is done by minimising the negated function. For example, f(v) = 5
                // is passed on as -5, so the location of the maximum is unchanged but the reported
                // value has its sign flipped.
                case Extremum.Maximum:
                    //build max
                    f = delegate(ILInArray<double> v) 
                    {
                        ILArray<double> vals = tf(v);
                        return -vals;
                    };

                    // The derivatives must be negated together with the objective, or the gradient
                    // would point the wrong way. A null derivative stays null so the solver can
                    // apply its own default.
                    if (td1 != null)
                    {
                        d1 = delegate(Optimization.ObjectiveFunction<double> func, ILInArray<double> v, ILInArray<double> fv)
                        {
                            ILArray<double> vals = td1(func, v, fv);
                            return -vals;
                        };
                    }
                    else
                    {
                        // Every out parameter must be assigned before the method returns, which is
                        // why the null cases are written out explicitly.
                        d1 = null;
                    }

                    if (td2 != null)
                    {
                        d2 = delegate(Optimization.ObjectiveFunction<double> func, ILInArray<double> v, ILInArray<double> fv)
                        {
                            ILArray<double> vals = td2(func, v, fv);
                            return -vals;
                        };
                    }
                    else
                    {
                        d2 = null;
                    }

                    break;
                // Any value other than Maximum, including one outside the enum, is minimised with
                // the functions left unchanged.
                default:
                    //minimalization
                    f = tf;

                    d1 = td1;

                    d2 = td2;

                    break;
            }
        }

        /// <summary>
        /// Checks that problem is correctly defined and the optimizator is able to process it.
        /// </summary>
        /// <param name="problem">Optimization problem.</param>
        /// <returns>True if vaildation succesful.</returns>
        public virtual bool ValidateProblem(PT problem)
        {
            return true;
        }
    }

    /// <summary>
    /// Abstract class that holds information about optimizator for unconstrained problem.
    /// </summary>
    public abstract class ILUnconstrainedOptimizator : ILOptimizator<ILUnconstrainedProblem>
    {
        /// <summary>
        /// Function call for minimalization of the optimization.
        /// </summary>
        /// <param name="problem">Problem defining optimisation.</param>
        /// <param name="v0">Starting point.</param>
        /// <param name="eType">Type of optimization. Minimum/Maximum</param>
        /// <returns>Extremum of the problem defining optimization.</returns>
        public override ILArray<double> Optimize(ILUnconstrainedProblem problem, ILArray<double> v0, Extremum eType)
        {
            // A validation failure that does not throw makes this method return null instead of a
            // result array.
            if (!ValidateProblem(problem))
            {
                return null;
            }

            Optimization.ObjectiveFunction<double> f;
            Optimization.DerivativeFunction<double> d1, d2;

            GetSolverData(problem, eType, out f, out d1, out d2);

            //optimize

            ILSolve tSolve = GetILSolver();
            // The delegate returned by the subclass chooses the algorithm; f, d1 and d2 already
            // carry the sign for maximisation here.
            ILArray<double> vRet = tSolve(f, d1, d2, v0);

            return vRet;
        }
    }

    /// <summary>
    /// Abstract class that holds information about optimizator for constrained problem.
    /// </summary>
    public abstract class ILConstrainedOptimizator : ILOptimizator<ILConstrainedProblem>
    {
        /// <summary>
        /// This method cannot be used for constrained optimization. 
        /// </summary>
        /// <returns>Method cannot be used.</returns>
        protected override ILSolve GetILSolver()
        {
            // Constrained solvers need the bounds and constraints, so they must be built through
            // the overload with three arguments.
            throw new System.NotImplementedException("Constrained optimizator does not use this method.");
        }

        /// <summary>
        /// Gets solver for specified bounds and equality and inequality constarints..
        /// </summary>
        /// <param name="bnds">Bounds.</param>
        /// <param name="eq">Equality constraint.</param>
        /// <param name="ineq">Inequality constraint.</param>
        /// <returns>Solver for given contraints.</returns>
        protected abstract ILSolve GetILSolver(ILBounds bnds, ILEqualityConstraints eq, ILInequalityConstraints ineq);

        /// <summary>
        /// Function call for minimalization of the optimization.
        /// </summary>
        /// <param name="problem">Problem defining optimisation.</param>
        /// <param name="v0">Starting point.</param>
        /// <param name="eType">Type of optimization. Minimum/Maximum</param>
        /// <returns>Extremum of the problem defining optimization.</returns>
        public override ILArray<double> Optimize(ILConstrainedProblem problem, ILArray<double> v0, Extremum eType)
        {
            // A validation failure that does not throw makes this method return null instead of a
            // result array.
            if (!ValidateProblem(problem))
            {
                return null;
            }

            Optimization.ObjectiveFunction<double> f;
            Optimization.DerivativeFunction<double> d1, d2;

            GetSolverData(problem, eType, out f, out d1, out d2);

            //optimize

            ILSolve tSolve = GetILSolver(problem.Bounds, problem.Equality, problem.Inequality);
            // The solver is built again on every call, so changes to the problem's constraints or
            // bounds take effect on the next Optimize call.
            ILArray<double> vRet = tSolve(f, d1, d2, v0);

            return vRet;
        }
    }
}
