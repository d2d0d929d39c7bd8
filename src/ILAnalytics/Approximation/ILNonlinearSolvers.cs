using ILNumerics;
using ILAnalytics.Solution;

namespace ILAnalytics.Approximation
{
    /// <summary>
    /// Nonlinear approximation using Powell's approximation non-linear solver.
    /// </summary>
    public class ILNonlinearPowell : ILNonlinearApproximator
    {
        protected override ILSystemSolver GetSolver()
        {
            // A new solver is created for every Approximate call, so no solver state is carried
            // from one fit to the next.
            return new ILPowellSolver();
        }
    }
    /// <summary>
    /// Nonlinear approximation using Levenberg-Marquardt algorithm for non-linear least squares solving.
    /// </summary>
    public class ILNonlinearLevenberg : ILNonlinearApproximator
    {
        protected override ILSystemSolver GetSolver()
        {
            // Levenberg-Marquardt works directly on the residual equations built by the base
            // class.
            return new ILLevenbergSolver();
        }
    }
}
