using ILNumerics;

namespace ILAnalytics.Optimisation
{
    /// <summary>
    /// Defines boundaries of optimization problem.
    /// </summary>
    public class ILBounds
    {
        /// <summary>
        /// Lower bounds.
        /// </summary>
        public ILArray<double> LowerBound;

        /// <summary>
        /// Upper bounds.
        /// </summary>
        public ILArray<double> UpperBound;
    }
}
