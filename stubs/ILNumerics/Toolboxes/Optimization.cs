// Stands in for the optimisation toolbox (ILNumerics.Toolboxes) of the outside ILNumerics library,
// which no package registry serves. Written from its callers in this project (parts 004 and 005):
// only the members they call, computing for real by handing the work to
// MathNet.Numerics.Optimization. Parameters that the callers pass as null are optional outputs,
// filled only when given.
using System;
using System.Collections.Generic;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Optimization;
using MathNet.Numerics.Optimization.TrustRegion;

namespace ILNumerics.Toolboxes {

  /// <summary>
  /// Inner method of <see cref="Optimization.fmin"/> when no bound is given: BFGS ->
  /// MathNet BfgsMinimizer, LBFGS -> LimitedMemoryBfgsMinimizer, FINITE_DIFFERENCE ->
  /// NewtonMinimizer (with line search) on a central finite-difference Hessian. With bounds fmin
  /// always uses BfgsBMinimizer.
  /// </summary>
  public enum HessianUpdateMethod { BFGS, LBFGS, FINITE_DIFFERENCE }

  public static class Optimization {

    /// <summary>Objective: scalar functions return a 1x1 array, residual functions a column.</summary>
    public delegate ILRetArray<T> ObjectiveFunction<T>(ILInArray<T> x);

    /// <summary>Derivative of f at x, fx = f(x): gradient n x 1, Hessian n x n, Jacobian of
    /// m residuals in n unknowns transposed (n x m).</summary>
    public delegate ILRetArray<T> DerivativeFunction<T>(ObjectiveFunction<T> f, ILInArray<T> x, ILInArray<T> fx);

    #region least squares
    /// <summary>Solves objfunc(x) = 0 in the least-squares sense by Levenberg-Marquardt (MathNet
    /// LevenbergMarquardtMinimizer). jacobianFunc null: central differences. tol: step tolerance,
    /// tolf: tolerance of the residual norm.</summary>
    public static ILRetArray<double> leastsq_levm(ObjectiveFunction<double> objfunc, ILInArray<double> x0,
        DerivativeFunction<double> jacobianFunc, int maxIter, ILOutArray<double> residual, ILOutArray<double> iterations,
        ILOutArray<double> jacobian, ILOutArray<double> iterationCount, ILOutArray<double> gradient, double tol, double tolf) {
      return LeastSq(false, objfunc, x0, jacobianFunc, maxIter, residual, iterations, jacobian, iterationCount, gradient, tol, tolf);
    }

    /// <summary>As <see cref="leastsq_levm"/>, by Powell's dogleg trust-region method (MathNet
    /// TrustRegionDogLegMinimizer).</summary>
    public static ILRetArray<double> leastsq_pdl(ObjectiveFunction<double> objfunc, ILInArray<double> x0,
        DerivativeFunction<double> jacobianFunc, int maxIter, ILOutArray<double> residual, ILOutArray<double> iterations,
        ILOutArray<double> jacobian, ILOutArray<double> iterationCount, ILOutArray<double> gradient, double tol, double tolf) {
      return LeastSq(true, objfunc, x0, jacobianFunc, maxIter, residual, iterations, jacobian, iterationCount, gradient, tol, tolf);
    }

    static ILRetArray<double> LeastSq(bool dogleg, ObjectiveFunction<double> f, ILInArray<double> x0, DerivativeFunction<double> jac,
        int maxIter, ILOutArray<double> residual, ILOutArray<double> iterations, ILOutArray<double> jacobian,
        ILOutArray<double> iterationCount, ILOutArray<double> gradient, double tol, double tolf) {
      double[] p0 = D(x0);
      int n = p0.Length;
      double[] r0 = D(f(p0));
      int m = r0.Length;
      var track = new Track(p0, SumSq(r0), true);
      double[] lastP = p0, lastR = r0;
      Func<double[], double[]> F = p => {
        if (!Same(p, lastP)) { lastR = D(f(p)); lastP = p; track.See(p, SumSq(lastR)); }
        return lastR;
      };
      Func<double[], double[,]> J = p => Jacobian(f, jac, p, F(p), m);
      // F(p) = 0 as a model fitted to observed zeros; MathNet's residual is 0 - F, its Jacobian dF/dp.
      var model = ObjectiveFunction.NonlinearModel(
          (p, xObs) => Vector<double>.Build.DenseOfArray(F(p.ToArray())),
          (p, xObs) => Matrix<double>.Build.DenseOfArray(J(p.ToArray())),
          Vector<double>.Build.Dense(m, i => i), Vector<double>.Build.Dense(m), null);
      if (tol <= 0) tol = 1e-8;
      if (tolf <= 0) tolf = tol;
      double[] x = null;
      int its = 0;
      try {
        NonlinearMinimizationResult res = dogleg
            ? new TrustRegionDogLegMinimizer(tol * tolf, tol, tolf * tolf, tol, maxIter > 0 ? maxIter : -1).FindMinimum(model, Vector<double>.Build.DenseOfArray(p0))
            : new LevenbergMarquardtMinimizer(1e-3, tol * tolf, tol, tolf * tolf, maxIter > 0 ? maxIter : -1).FindMinimum(model, Vector<double>.Build.DenseOfArray(p0));
        x = res.MinimizingPoint.ToArray();
        its = res.Iterations;
      }
      catch (OptimizationException e) { RethrowUserError(e); }
      // Non-convergence is not an error: keep the best point met.
      if (x == null || !(SumSq(F(x)) <= track.Best)) x = track.BestX;
      double[] r = F(x);
      Finish(track.Points, x, iterations);
      if (residual is not null) Put(residual, r);
      if (jacobian is not null || gradient is not null) {
        double[,] jm = J(x), jt = new double[n, m];
        double[] g = new double[n];
        for (int i = 0; i < m; i++)
          for (int j = 0; j < n; j++) { jt[j, i] = jm[i, j]; g[j] += jm[i, j] * r[i]; }
        if (jacobian is not null) Put(jacobian, jt);
        if (gradient is not null) Put(gradient, g);
      }
      if (iterationCount is not null) Put(iterationCount, new double[] { its });
      return x;
    }

    /// <summary>m x n Jacobian from the caller's transposed n x m one (an m x n one is accepted too
    /// when m != n), or by central differences.</summary>
    static double[,] Jacobian(ObjectiveFunction<double> f, DerivativeFunction<double> jac, double[] p, double[] fp, int m) {
      int n = p.Length;
      var J = new double[m, n];
      if (jac == null) {
        for (int j = 0; j < n; j++) {
          double h = Step(p[j], 1.0 / 3);
          double[] a = (double[])p.Clone(), b = (double[])p.Clone();
          a[j] += h; b[j] -= h;
          double[] ra = D(f(a)), rb = D(f(b));
          for (int i = 0; i < m; i++) J[i, j] = (ra[i] - rb[i]) / (2 * h);
        }
        return J;
      }
      ILInArray<double> ja = jac(f, p, fp);
      double[] v = D(ja);
      if (v.Length != m * n) throw new ArgumentException("The Jacobian must have " + n + " x " + m + " elements, not " + v.Length + ".");
      bool untransposed = m != n && ja.S[0] == m;
      for (int i = 0; i < m; i++)
        for (int j = 0; j < n; j++) J[i, j] = untransposed ? v[i + j * m] : v[j + i * n];
      return J;
    }
    #endregion

    #region unconstrained minimisation
    /// <summary>Minimises the scalar objfunc by Newton's method (MathNet NewtonMinimizer with line
    /// search). A null hessianFunc / gradientFunc is replaced by central differences.</summary>
    public static ILRetArray<double> fminunconst_newton(ObjectiveFunction<double> objfunc, ILInArray<double> x0,
        DerivativeFunction<double> hessianFunc, int maxIter, DerivativeFunction<double> gradientFunc, ILOutArray<double> iterations,
        ILOutArray<double> gradient, ILOutArray<double> iterationCount, double tol, ILOutArray<double> minimumValue) {
      return Unconstrained(HessianUpdateMethod.FINITE_DIFFERENCE, objfunc, x0, hessianFunc, gradientFunc, maxIter, iterations, gradient, iterationCount, tol, minimumValue);
    }

    /// <summary>Minimises the scalar objfunc by BFGS (MathNet BfgsMinimizer).</summary>
    public static ILRetArray<double> fminunconst_bfgs(ObjectiveFunction<double> objfunc, ILInArray<double> x0, int maxIter,
        DerivativeFunction<double> gradientFunc, ILOutArray<double> iterations, ILOutArray<double> gradient,
        ILOutArray<double> iterationCount, double tol, ILOutArray<double> minimumValue) {
      return Unconstrained(HessianUpdateMethod.BFGS, objfunc, x0, null, gradientFunc, maxIter, iterations, gradient, iterationCount, tol, minimumValue);
    }

    /// <summary>Minimises the scalar objfunc by limited-memory BFGS (MathNet
    /// LimitedMemoryBfgsMinimizer).</summary>
    public static ILRetArray<double> fminunconst_lbfgs(ObjectiveFunction<double> objfunc, ILInArray<double> x0, int maxIter,
        DerivativeFunction<double> gradientFunc, ILOutArray<double> iterations, ILOutArray<double> gradient,
        ILOutArray<double> iterationCount, double tol, ILOutArray<double> minimumValue) {
      return Unconstrained(HessianUpdateMethod.LBFGS, objfunc, x0, null, gradientFunc, maxIter, iterations, gradient, iterationCount, tol, minimumValue);
    }

    static ILRetArray<double> Unconstrained(HessianUpdateMethod method, ObjectiveFunction<double> f, ILInArray<double> x0,
        DerivativeFunction<double> hess, DerivativeFunction<double> grad, int maxIter, ILOutArray<double> iterations,
        ILOutArray<double> gradient, ILOutArray<double> iterationCount, double tol, ILOutArray<double> minimumValue) {
      double[] lastP = null;
      ILInArray<double> lastF = null;
      Func<double[], ILInArray<double>> Fx = p => {
        if (!Same(p, lastP)) { lastF = f(p); lastP = p; }
        return lastF;
      };
      Func<double[], double> V = p => Fx(p).GetValue(0);
      Func<double[], double[]> G = grad == null ? (Func<double[], double[]>)(p => NumGradient(V, p, null, null))
          : p => Column(grad(f, p, Fx(p)), p.Length, "gradient");
      Func<double[], double[,]> H;
      if (hess != null) H = p => Square(hess(f, p, Fx(p)), p.Length);
      else if (grad != null) H = p => NumJacobianOfGradient(G, p);
      else H = p => NumHessian(V, p);
      var points = new List<double[]>();
      int its;
      double[] x = Minimize(method, V, G, H, D(x0), null, null, maxIter, tol, points, out its);
      Finish(points, x, iterations);
      if (gradient is not null) Put(gradient, G(x));
      if (iterationCount is not null) Put(iterationCount, new double[] { its });
      if (minimumValue is not null) Put(minimumValue, new double[] { V(x) });
      return x;
    }
    #endregion

    #region constrained minimisation
    /// <summary>
    /// Minimises objfunc subject to lowerBound &lt;= x &lt;= upperBound (either may be null),
    /// inequalityFunc(x) &lt;= 0 and equalityFunc(x) = 0 (either may be null; each returns a column).
    /// The constraints enter through an augmented-Lagrangian loop (Powell-Hestenes-Rockafellar)
    /// around the inner minimiser: BfgsBMinimizer when bounds are given, else the one that
    /// hessianUpdate names. Gradients by central (one-sided at the bounds) differences.
    /// iterations receives the start and the solution of each outer step as columns.
    /// </summary>
    public static ILRetArray<double> fmin(ObjectiveFunction<double> objfunc, ILInArray<double> x0, ILInArray<double> lowerBound,
        ILInArray<double> upperBound, ObjectiveFunction<double> inequalityFunc, ObjectiveFunction<double> equalityFunc,
        HessianUpdateMethod hessianUpdate, int maxIter, double tol, ILOutArray<double> minimumValue,
        ILOutArray<double> iterationCount, ILOutArray<double> iterations) {
      double[] start = D(x0), x = (double[])start.Clone();
      int n = x.Length;
      double[] lb = Bound(lowerBound, n, double.NegativeInfinity), ub = Bound(upperBound, n, double.PositiveInfinity);
      bool bounded = false;
      for (int i = 0; i < n; i++) {
        if (lb[i] > ub[i]) throw new ArgumentException("Lower bound above upper bound at index " + i + ".");
        bounded |= !double.IsInfinity(lb[i]) || !double.IsInfinity(ub[i]);
        x[i] = Math.Min(Math.Max(x[i], lb[i]), ub[i]);
      }
      if (!bounded) lb = ub = null;
      if (tol <= 0) tol = 1e-8;
      Func<double[], double[]> Eq = p => equalityFunc == null ? new double[0] : D(equalityFunc(p));
      Func<double[], double[]> In = p => inequalityFunc == null ? new double[0] : D(inequalityFunc(p));
      double[] lam = new double[Eq(x).Length], nu = new double[In(x).Length];
      double mu = 10, prevViolation = double.PositiveInfinity;
      var points = new List<double[]> { start };
      int total = 0;
      for (int outer = 0; outer < 50; outer++) {
        double[] l = (double[])lam.Clone(), v = (double[])nu.Clone();
        double w = mu;
        Func<double[], double> L = p => {
          double s = objfunc(p).GetValue(0);
          double[] h = Eq(p), g = In(p);
          for (int i = 0; i < h.Length; i++) s += l[i] * h[i] + 0.5 * w * h[i] * h[i];
          for (int j = 0; j < g.Length; j++) { double t = Math.Max(0, v[j] + w * g[j]); s += (t * t - v[j] * v[j]) / (2 * w); }
          return s;
        };
        var llb = lb; var lub = ub;
        Func<double[], double[]> G = p => NumGradient(L, p, llb, lub);
        int its;
        x = Minimize(hessianUpdate, L, G, p => NumHessian(L, p), x, lb, ub, maxIter, tol, null, out its);
        total += its;
        if (!Same(x, points[points.Count - 1])) points.Add(x);
        if (lam.Length + nu.Length == 0) break;
        double[] he = Eq(x), gi = In(x);
        double violation = 0;
        for (int i = 0; i < he.Length; i++) { violation = Math.Max(violation, Math.Abs(he[i])); lam[i] += mu * he[i]; }
        for (int j = 0; j < gi.Length; j++) {
          violation = Math.Max(violation, Math.Abs(Math.Max(gi[j], -nu[j] / mu)));
          nu[j] = Math.Max(0, nu[j] + mu * gi[j]);
        }
        if (violation <= tol) break;
        if (violation > 0.25 * prevViolation && mu < 1e10) mu *= 10;
        prevViolation = violation;
      }
      Finish(points, x, iterations);
      if (minimumValue is not null) Put(minimumValue, new double[] { objfunc(x).GetValue(0) });
      if (iterationCount is not null) Put(iterationCount, new double[] { total });
      return x;
    }

    static double[] Bound(ILInArray<double> b, int n, double none) {
      double[] r = new double[n];
      int len = b is null ? 0 : b.Length;
      for (int i = 0; i < n; i++) r[i] = len == 0 ? none : b.GetValue(len == 1 ? 0 : i);
      return r;
    }
    #endregion

    #region shared machinery
    /// <summary>Runs one MathNet minimiser; returns its point, or the best point met when it stops
    /// with an OptimizationException (iteration limit, failed line search, ...).</summary>
    static double[] Minimize(HessianUpdateMethod method, Func<double[], double> value, Func<double[], double[]> grad,
        Func<double[], double[,]> hess, double[] x0, double[] lb, double[] ub, int maxIter, double tol,
        List<double[]> points, out int iterations) {
      if (tol <= 0) tol = 1e-8;
      if (maxIter <= 0) maxIter = 1000;
      var track = new Track(x0, value(x0), points != null);
      Func<Vector<double>, double> V = p => { double[] a = p.ToArray(); double s = value(a); track.See(a, s); return s; };
      Func<Vector<double>, Vector<double>> G = p => Vector<double>.Build.DenseOfArray(grad(p.ToArray()));
      var start = Vector<double>.Build.DenseOfArray(x0);
      double[] x = null;
      iterations = 0;
      try {
        MinimizationResult res;
        if (lb != null)
          res = new BfgsBMinimizer(tol, tol, tol * tol, maxIter).FindMinimum(ObjectiveFunction.Gradient(V, G),
              Vector<double>.Build.DenseOfArray(lb), Vector<double>.Build.DenseOfArray(ub), start);
        else if (method == HessianUpdateMethod.BFGS)
          res = new BfgsMinimizer(tol, tol, tol * tol, maxIter).FindMinimum(ObjectiveFunction.Gradient(V, G), start);
        else if (method == HessianUpdateMethod.LBFGS)
          res = new LimitedMemoryBfgsMinimizer(tol, tol, tol * tol, 5, maxIter).FindMinimum(ObjectiveFunction.Gradient(V, G), start);
        else
          res = new NewtonMinimizer(tol, maxIter, true).FindMinimum(ObjectiveFunction.GradientHessian(V, G,
              p => Matrix<double>.Build.DenseOfArray(hess(p.ToArray()))), start);
        x = res.MinimizingPoint.ToArray();
        iterations = res.Iterations;
      }
      catch (OptimizationException e) { RethrowUserError(e); }
      if (x == null || !(value(x) <= track.Best)) x = track.BestX;
      if (points != null) points.AddRange(track.Points);
      return x;
    }

    /// <summary>MathNet wraps exceptions of the objective (say, a wrong argument) in its own; those
    /// are errors, not non-convergence, and go on to the caller.</summary>
    static void RethrowUserError(Exception e) {
      while (e.InnerException != null) e = e.InnerException;
      if (!(e is OptimizationException)) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();
    }

    /// <summary>Keeps the best point met and, when asked, the sequence of improving points.</summary>
    sealed class Track {
      public readonly List<double[]> Points = new List<double[]>();
      public double Best;
      public double[] BestX;
      readonly bool keep;
      public Track(double[] x0, double v0, bool keep) {
        BestX = x0; Best = double.IsNaN(v0) ? double.PositiveInfinity : v0; this.keep = keep;
        if (keep) Points.Add(x0);
      }
      public void See(double[] x, double v) {
        if (!(v < Best)) return;
        Best = v; BestX = (double[])x.Clone();
        if (keep && !Same(x, Points[Points.Count - 1])) Points.Add(BestX);
      }
    }

    /// <summary>Writes the iterates (start first, solution last) as columns.</summary>
    static void Finish(List<double[]> points, double[] x, ILOutArray<double> iterations) {
      if (iterations is null) return;
      if (points.Count == 0 || !Same(points[points.Count - 1], x)) points.Add(x);
      var a = new double[x.Length, points.Count];
      for (int k = 0; k < points.Count; k++)
        for (int i = 0; i < x.Length; i++) a[i, k] = points[k][i];
      Put(iterations, a);
    }

    static void Put(ILOutArray<double> target, ILArray<double> value) { target.Assign(value); }

    static double[] D(ILInArray<double> a) {
      var r = new double[a.Length];
      for (int i = 0; i < r.Length; i++) r[i] = a.GetValue(i);
      return r;
    }

    static double[] Column(ILInArray<double> a, int n, string what) {
      double[] r = D(a);
      if (r.Length != n) throw new ArgumentException("The " + what + " must have " + n + " elements, not " + r.Length + ".");
      return r;
    }

    static double[,] Square(ILInArray<double> a, int n) {
      double[] v = Column(a, n * n, "Hessian");
      var r = new double[n, n];
      for (int j = 0; j < n; j++) for (int i = 0; i < n; i++) r[i, j] = v[i + j * n];
      return r;
    }

    static bool Same(double[] a, double[] b) {
      if (a == null || b == null || a.Length != b.Length) return false;
      for (int i = 0; i < a.Length; i++) if (a[i] != b[i]) return false;
      return true;
    }

    static double SumSq(double[] r) {
      double s = 0;
      foreach (double v in r) s += v * v;
      return double.IsNaN(s) ? double.PositiveInfinity : s;
    }

    /// <summary>Difference step eps^power scaled by |x|.</summary>
    static double Step(double x, double power) { return Math.Pow(2.2e-16, power) * Math.Max(1, Math.Abs(x)); }

    /// <summary>Central-difference gradient; one-sided where a bound would be crossed.</summary>
    static double[] NumGradient(Func<double[], double> f, double[] p, double[] lb, double[] ub) {
      int n = p.Length;
      var g = new double[n];
      double f0 = double.NaN;
      for (int j = 0; j < n; j++) {
        double h = Step(p[j], 1.0 / 3);
        bool up = ub == null || p[j] + h <= ub[j], down = lb == null || p[j] - h >= lb[j];
        double[] a = (double[])p.Clone(), b = (double[])p.Clone();
        if (up) a[j] += h;
        if (down) b[j] -= h;
        if (!up || !down) {
          h = Step(p[j], 0.5);
          if (up) a[j] = p[j] + h; else b[j] = p[j] - h;
          if (double.IsNaN(f0)) f0 = f(p);
          g[j] = up ? (f(a) - f0) / h : (f0 - f(b)) / h;
        }
        else g[j] = (f(a) - f(b)) / (2 * h);
      }
      return g;
    }

    static double[,] NumJacobianOfGradient(Func<double[], double[]> g, double[] p) {
      int n = p.Length;
      var H = new double[n, n];
      for (int j = 0; j < n; j++) {
        double h = Step(p[j], 1.0 / 3);
        double[] a = (double[])p.Clone(), b = (double[])p.Clone();
        a[j] += h; b[j] -= h;
        double[] ga = g(a), gb = g(b);
        for (int i = 0; i < n; i++) H[i, j] = (ga[i] - gb[i]) / (2 * h);
      }
      for (int i = 0; i < n; i++) for (int j = 0; j < i; j++) H[i, j] = H[j, i] = 0.5 * (H[i, j] + H[j, i]);
      return H;
    }

    /// <summary>Central-difference Hessian from function values.</summary>
    static double[,] NumHessian(Func<double[], double> f, double[] p) {
      int n = p.Length;
      var H = new double[n, n];
      var h = new double[n];
      for (int i = 0; i < n; i++) h[i] = Step(p[i], 0.25);
      Func<int, double, int, double, double> at = (i, si, j, sj) => {
        double[] q = (double[])p.Clone();
        q[i] += si * h[i]; q[j] += sj * h[j];
        return f(q);
      };
      double f0 = f(p);
      for (int i = 0; i < n; i++) {
        H[i, i] = (at(i, 1, i, 1) - 2 * f0 + at(i, -1, i, -1)) / (4 * h[i] * h[i]);
        for (int j = 0; j < i; j++)
          H[i, j] = H[j, i] = (at(i, 1, j, 1) - at(i, 1, j, -1) - at(i, -1, j, 1) + at(i, -1, j, -1)) / (4 * h[i] * h[j]);
      }
      return H;
    }
    #endregion
  }
}
