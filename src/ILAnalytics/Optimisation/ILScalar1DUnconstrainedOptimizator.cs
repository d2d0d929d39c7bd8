using ILNumerics;
using ILNumerics.Toolboxes;
using ILAnalytics.Solution;

namespace ILAnalytics.Optimisation
{
    /// <summary>
    /// Abstract class for 1D unconstrained optimizator for scalar function.
    /// </summary>
    public abstract class ILScalar1DUnconstrainedOptimizator : ILUnconstrainedOptimizator
    {
        /// <summary>
        /// Checks that problem is correctly defined and the optimizator is able to process it.
        /// </summary>
        /// <param name="problem">Optimization problem.</param>
        /// <returns>True if vaildation succesful.</returns>
        public override bool ValidateProblem(ILUnconstrainedProblem problem)
        {
            // A check failure here is expected to throw; the return value then only reflects the
            // base class's validation.
            CheckSystemScalar1D(problem.Objective);
            return base.ValidateProblem(problem);
        }
    }

    /// <summary>
    /// Abstract class for 1D constrained optimizator for scalar function.
    /// </summary>
    public abstract class ILScalar1DConstrainedOptimizator : ILConstrainedOptimizator
    {
        /// <summary>
        /// Gets hessian update type appropriate for specific optimizator.
        /// </summary>
        /// <returns>Method used to update hessian.</returns>
        protected abstract HessianUpdateMethod GetHessianUpdate();
        
        /// <summary>
        /// Checks that problem is correctly defined and the optimizator is able to process it.
        /// </summary>
        /// <param name="problem">Optimization problem.</param>
        /// <returns>True if vaildation succesful.</returns>
        public override bool ValidateProblem(ILConstrainedProblem problem)
        {
            // The objective must be a scalar function of a vector; this check runs before the base
            // validation.
            CheckSystemScalar1D(problem.Objective);
            return base.ValidateProblem(problem);
        }

        /// <summary>
        /// Gets derivative order used fot given method.
        /// </summary>
        /// <returns>Derivative order.</returns>
        protected override int UsedDerivativeOrder()
        {
            // Zero means no analytic derivatives are requested, because fmin below is given
            // neither d1 nor d2.
            return 0;
        }

        /// <summary>
        /// Gets solver.
        /// </summary>
        /// <param name="bnds">Bounds.</param>
        /// <param name="eq">Equality constraint.</param>
        /// <param name="ineq">Inequality constraint.</param>
        /// <returns>Solver for problem with specified constraints.</returns>
        protected override ILSolve GetILSolver(ILBounds bnds, ILEqualityConstraints eq, ILInequalityConstraints ineq)
        {
            // A null bound, equality function or inequality function is passed to fmin as null,
            // meaning that kind of constraint is absent.
            ILArray<double> lb = null;
            ILArray<double> ub = null;
            Optimization.ObjectiveFunction<double> eqf = null, ineqf = null;

            if (bnds != null)
            {
                lb = bnds.LowerBound;
                ub = bnds.UpperBound;
            }

            if (eq != null)
            {
                // These wrap V rather than the raw equations, so inequality results already have
                // the sign change for More applied.
                eqf = new Optimization.ObjectiveFunction<double>(eq.V);
            }

            if (ineq != null)
            {
                ineqf = new Optimization.ObjectiveFunction<double>(ineq.V);
            }

            // The limits and constraint functions are captured when the delegate is built, but
            // GetHessianUpdate, maxIteration and precision are read only when it runs.
            return delegate(Optimization.ObjectiveFunction<double> f, Optimization.DerivativeFunction<double> d1, Optimization.DerivativeFunction<double> d2, ILInArray<double> v0)
            {
                // The derivatives d1 and d2 are ignored here; fmin receives only the objective
                // together with the constraints and bounds.
                return Optimization.fmin(f, v0, lb, ub, ineqf, eqf, GetHessianUpdate(), 
                            maxIteration, precision, null, null, GetIterations());
            };
        }
    }

    /// <summary>
    /// Unconstrained optimization solver using newton method.
    /// </summary>
    public class ILUnconstrainedNewton : ILScalar1DUnconstrainedOptimizator
    {
        /// <summary>
        /// Gets derivative order used fot given method.
        /// </summary>
        /// <returns>Derivative order.</returns>
        protected override int UsedDerivativeOrder()
        {
            // Newton needs the second derivative, given as d2, as well as the gradient, given as
            // d1.
            return 2;
        }

        /// <summary>
        /// Gets solver.
        /// </summary>
        /// <returns>Solver for unconstrained newton optimization.</returns>
        protected override ILSolve GetILSolver()
        {
            return delegate(Optimization.ObjectiveFunction<double> f, Optimization.DerivativeFunction<double> d1, Optimization.DerivativeFunction<double> d2, ILInArray<double> v0)
            {
                // If d1 or d2 is null, it is passed on as null.
                return Optimization.fminunconst_newton(f, v0, d2, maxIteration, d1, GetIterations(), null, null, precision, null);
            };
        }
    }

    /// <summary>
    /// Unconstrained optimization solver using BFGS (Broyden Fletcher Goldfarb Shanno) method.
    /// </summary>
    public class ILUnconstrainedBFGS : ILScalar1DUnconstrainedOptimizator
    {
        /// <summary>
        /// Gets derivative order used fot given method.
        /// </summary>
        /// <returns>Derivative order.</returns>
        protected override int UsedDerivativeOrder()
        {
            // Only first derivatives are requested; the curvature is built up from the gradients
            // over the iterations.
            return 1;
        }

        /// <summary>
        /// Gets solver.
        /// </summary>
        /// <returns>Solver for unconstrained BFGS optimization.</returns>
        protected override ILSolve GetILSolver()
        {
            return delegate(Optimization.ObjectiveFunction<double> f, Optimization.DerivativeFunction<double> d1, Optimization.DerivativeFunction<double> d2, ILInArray<double> v0)
            {
                return Optimization.fminunconst_bfgs(f, v0, maxIteration, d1, GetIterations(), null, null, precision, null);
            };
        }
    }

    /// <summary>
    /// Unconstrained optimization solver using LBFGS (Limited BFGS) method.
    /// </summary>
    public class ILUnconstrainedLBFGS : ILScalar1DUnconstrainedOptimizator
    {
        /// <summary>
        /// Gets derivative order used fot given method.
        /// </summary>
        /// <returns>Derivative order.</returns>
        protected override int UsedDerivativeOrder()
        {
            // Only first derivatives are requested, the same as for BFGS.
            return 1;
        }

        /// <summary>
        /// Gets solver.
        /// </summary>
        /// <returns>Solver for unconstrained LBFGS optimization.</returns>
        protected override ILSolve GetILSolver()
        {
            return delegate(Optimization.ObjectiveFunction<double> f, Optimization.DerivativeFunction<double> d1, Optimization.DerivativeFunction<double> d2, ILInArray<double> v0)
            {
                return Optimization.fminunconst_lbfgs(f, v0, maxIteration, d1, GetIterations(), null, null, precision, null);
            };
        }
    }

    /// <summary>
    /// Constrained BFGS (Broyden Fletcher Goldfarb Shanno) optimizator.
    /// </summary>
    public class ILBFGS : ILScalar1DConstrainedOptimizator
    {
        /// <summary>
        /// Gets hessian update type appropriate for specific optimizator.
        /// </summary>
        /// <returns>Method used to update hessian.</returns>
        protected override ILNumerics.Toolboxes.HessianUpdateMethod GetHessianUpdate()
        {
            return HessianUpdateMethod.BFGS;
        }

    }

    /// <summary>
    /// Constrained LBFGS (Limited BFGS) optimizator.
    /// </summary>
    public class ILLBFGS : ILScalar1DConstrainedOptimizator
    {
        /// <summary>
        /// Gets hessian update type appropriate for specific optimizator.
        /// </summary>
        /// <returns>Method used to update hessian.</returns>
        protected override ILNumerics.Toolboxes.HessianUpdateMethod GetHessianUpdate()
        {
            return HessianUpdateMethod.LBFGS;
        }
    }

    /// <summary>
    /// Constrained FDIFF optimizator.
    /// </summary>
    public class ILFDIFF : ILScalar1DConstrainedOptimizator
    {
        /// <summary>
        /// Gets hessian update type appropriate for specific optimizator.
        /// </summary>
        /// <returns>Method used to update hessian.</returns>
        protected override ILNumerics.Toolboxes.HessianUpdateMethod GetHessianUpdate()
        {
            // With this update the Hessian is estimated by finite differences instead of being
            // built up by a quasi-Newton update.
            return HessianUpdateMethod.FINITE_DIFFERENCE;
        }
    }
}
