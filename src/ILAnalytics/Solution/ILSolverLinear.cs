using ILNumerics;
using ILNumerics.Exceptions;

namespace ILAnalytics.Solution {
  /// <summary>
  /// Implements a delegate for the linear solver function.
  /// </summary>
  /// <param name="mtx">NDC size [n x m] coefficient matrix</param>
  /// <param name="vec">DC size [n] input vector</param>
  /// <returns>DC size [m] an output vector.</returns>
  public delegate ILArray<double> ILSolveLinear(ILArray<double> mtx, ILArray<double> vec);
}
