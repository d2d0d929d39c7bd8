using System;
using ILNumerics;
using ILAnalytics;
using ILAnalytics.Approximation;
using ILAnalytics.Evaluation;
using ILAnalytics.Solution;

// Fits a polynomial to a few points, solves a small nonlinear system and evaluates an array
// formula, printing the results.
class Program
{
    static void Main()
    {
        // 1. y = 1 + 2x - 0.5x^2 through five points
        ILArray<double> x = new double[] { -2, -1, 0, 1, 2 };
        ILArray<double> y = new double[] { -5, -1.5, 1, 2.5, 3 };
        var basis = new ILPolynomial("x", "c", 3, ILIndexing.Positive);
        ILArray<double> c = new ILLinearLeastSquares().Approximate(basis, x, y);
        Console.WriteLine(basis.Expression);
        Console.WriteLine("coefficients: " + c.ToString());

        // 2. x^2 + y^2 = 4 and x = y, from (1, 0.5)
        var system = new ILScalarSystem(new[] { "x", "y" }, new[] { "x^2+y^2-4", "x-y" }, null);
        ILArray<double> root = new ILLevenbergSolver().Solve(system, new double[] { 1, 0.5 });
        Console.WriteLine("root: " + root.ToString());

        // 3. an array formula
        var t = new ILTranslator();
        t.Add(new ILRealArrayVariable("A", (ILArray<double>)new double[,] { { 2, 1 }, { 1, 3 } }));
        var f = t.BuildFormula("A^-1*A + ∆A");
        Console.WriteLine("A^-1*A + ∆A = " + ((ILRealArray)f.Calculate()).Data.ToString());
    }
}
