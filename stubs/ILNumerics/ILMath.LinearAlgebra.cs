// Stand-in for the outside ILNumerics library (no registry serves it), written from its callers:
// ILMath linear algebra, handed to MathNet.Numerics.LinearAlgebra (double and System.Numerics
// complex matrices, both column-major like the arrays here).
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using ILNumerics.Exceptions;
using NC = System.Numerics.Complex;

namespace ILNumerics
{
    public partial class ILMath
    {
        #region helpers

        private static void Need2D<E>(ILDenseArray<E> x)
        {
            if (!x.IsMatrix) throw new ILArgumentException("A matrix is expected, got size " + x.S + ".");
        }

        private static Matrix<double> Md(ILDenseArray<double> x)
        {
            Need2D(x);
            return Matrix<double>.Build.Dense(x.Dims[0], x.Dims[1], (double[])x.D.Clone());
        }

        private static Matrix<NC> Mc(ILDenseArray<complex> x)
        {
            Need2D(x);
            return Matrix<NC>.Build.Dense(x.Dims[0], x.Dims[1], x.D.Select(c => c.N).ToArray());
        }

        private static ILRetArray<double> Rd(Matrix<double> m) { return ILRetArray<double>.Make(m.ToColumnMajorArray(), m.RowCount, m.ColumnCount); }
        private static ILRetArray<complex> Rc(Matrix<NC> m) { return ILRetArray<complex>.Make(m.ToColumnMajorArray().Select(complex.From).ToArray(), m.RowCount, m.ColumnCount); }
        private static ILRetArray<double> Col(IEnumerable<double> v) { return v.ToArray(); }
        private static ILRetArray<complex> Col(IEnumerable<NC> v) { return v.Select(complex.From).ToArray(); }

        private static Matrix<T> Solve<T>(Matrix<T> a, Matrix<T> b) where T : struct, IEquatable<T>, IFormattable
        {
            return a.RowCount == a.ColumnCount ? a.LU().Solve(b) : a.Svd().Solve(b);
        }

        /// <summary>LU of an m x n matrix: padded square with zeros, factored, the m x n corner kept.</summary>
        private static Matrix<T> Lu<T>(Matrix<T> a) where T : struct, IEquatable<T>, IFormattable
        {
            int m = a.RowCount, n = a.ColumnCount, k = Math.Max(m, n);
            var s = Matrix<T>.Build.Dense(k, k);
            s.SetSubMatrix(0, 0, a);
            var f = s.LU();
            return (f.L.StrictlyLowerTriangle() + f.U).SubMatrix(0, m, 0, n);
        }

        /// <summary>Induced 1-, 2- or infinity-norm of a matrix; another p throws.</summary>
        private static double MatrixNorm<T>(Matrix<T> a, double p) where T : struct, IEquatable<T>, IFormattable
        {
            if (p == 1) return a.L1Norm();
            if (p == 2) return a.L2Norm();
            if (double.IsPositiveInfinity(p)) return a.InfinityNorm();
            throw new ILArgumentException("norm: a matrix takes p = 1, 2 or infinity, not " + p + ".");
        }

        /// <summary>Cholesky from the upper triangle of a (as LAPACK's 'U'): upper R with R'R = a.</summary>
        private static Matrix<T> Chol<T>(Matrix<T> a, bool upper) where T : struct, IEquatable<T>, IFormattable
        {
            if (a.RowCount != a.ColumnCount) throw new ILArgumentException("chol needs a square matrix.");
            var u = a.UpperTriangle();
            Matrix<T> l;
            try { l = (u + u.StrictlyUpperTriangle().ConjugateTranspose()).Cholesky().Factor; }
            catch (ArgumentException) { throw new ILArgumentException("chol: the matrix is not positive definite."); }
            return upper ? l.ConjugateTranspose() : l;
        }

        private static double Rank(double[] s, int m, int n, double tol)
        {
            if (tol < 0) tol = Math.Max(m, n) * (s.Length == 0 ? 0 : s.Max()) * 2.220446049250313e-16;
            return s.Count(v => v > tol);
        }

        private static double VectorNorm(double[] a, double p)
        {
            if (a.Length == 0) return 0;
            if (double.IsPositiveInfinity(p)) return a.Max();
            if (double.IsNegativeInfinity(p)) return a.Min();
            return Math.Pow(a.Sum(v => Math.Pow(v, p)), 1 / p);
        }

        #endregion

        /// <summary>Matrix product; a 1x1 operand scales the other.</summary>
        public static ILRetArray<double> multiply(ILInArray<double> a, ILInArray<double> b)
        {
            return a.Length == 1 || b.Length == 1 ? a * b : Rd(Md(a) * Md(b));
        }

        public static ILRetArray<complex> multiply(ILInArray<complex> a, ILInArray<complex> b)
        {
            return a.Length == 1 || b.Length == 1 ? a * b : Rc(Mc(a) * Mc(b));
        }

        /// <summary>Solves A X = B: LU for a square A, least squares (SVD) otherwise.</summary>
        public static ILRetArray<double> linsolve(ILInArray<double> A, ILInArray<double> B) { return Rd(Solve(Md(A), Md(B))); }
        public static ILRetArray<complex> linsolve(ILInArray<complex> A, ILInArray<complex> B) { return Rc(Solve(Mc(A), Mc(B))); }

        /// <summary>Both LU factors (with row pivoting) in one matrix: L below, U on and above the diagonal.</summary>
        public static ILRetArray<double> lu(ILInArray<double> A) { return Rd(Lu(Md(A))); }
        public static ILRetArray<complex> lu(ILInArray<complex> A) { return Rc(Lu(Mc(A))); }

        public static ILRetArray<double> det(ILInArray<double> A) { return Md(A).Determinant(); }
        public static ILRetArray<complex> det(ILInArray<complex> A) { return complex.From(Mc(A).Determinant()); }
        public static ILRetArray<double> trace(ILInArray<double> A) { return Md(A).Diagonal().Sum(); }
        public static ILRetArray<complex> trace(ILInArray<complex> A) { return complex.From(Mc(A).Diagonal().Sum()); }

        /// <summary>Vector: a matrix with it on diagonal k. Matrix: its diagonal k as a column.</summary>
        public static ILRetArray<double> diag(ILInArray<double> x, int k) { return Diag(x, k); }
        public static ILRetArray<complex> diag(ILInArray<complex> x, int k) { return Diag(x, k); }

        private static ILRetArray<E> Diag<E>(ILDenseArray<E> x, int k)
        {
            int o = Math.Abs(k), r0 = k < 0 ? o : 0, c0 = k > 0 ? o : 0;
            if (x.IsRowVector || x.IsColumnVector)
            {
                int n = x.Length + o;
                var r = new E[n * n];
                for (int i = 0; i < x.Length; i++) r[r0 + i + n * (c0 + i)] = x.D[i];
                return ILRetArray<E>.Make(r, n, n);
            }
            Need2D(x);
            int m = x.Dims[0], cols = x.Dims[1];
            var d = new List<E>();
            for (int i = 0; r0 + i < m && c0 + i < cols; i++) d.Add(x.D[r0 + i + m * (c0 + i)]);
            return d.ToArray();
        }

        /// <summary>Eigenvalues as a complex column.</summary>
        public static ILRetArray<complex> eig(ILInArray<double> A) { return Col(Md(A).Evd().EigenValues); }
        public static ILRetArray<complex> eig(ILInArray<complex> A) { return Col(Mc(A).Evd().EigenValues); }
        /// <summary>Eigenvalues of a symmetric (Hermitian) matrix, ascending.</summary>
        public static ILRetArray<double> eigSymm(ILInArray<double> A) { return Col(Md(A).Evd(Symmetricity.Symmetric).EigenValues.Select(c => c.Real)); }
        public static ILRetArray<complex> eigSymm(ILInArray<complex> A) { return Col(Mc(A).Evd(Symmetricity.Hermitian).EigenValues.Select(c => new NC(c.Real, 0))); }
        /// <summary>Singular values, descending, as a column.</summary>
        public static ILRetArray<double> svd(ILInArray<double> A) { return Col(Md(A).Svd(false).S); }
        public static ILRetArray<double> svd(ILInArray<complex> A) { return Col(Mc(A).Svd(false).S.Select(c => c.Real)); }

        /// <summary>Cholesky factor: upper R with R'R = A (lower L with LL' = A when upper is false);
        /// throws when A is not positive definite.</summary>
        public static ILRetArray<double> chol(ILInArray<double> A, bool upper) { return Rd(Chol(Md(A), upper)); }
        public static ILRetArray<complex> chol(ILInArray<complex> A, bool upper) { return Rc(Chol(Mc(A), upper)); }

        /// <summary>Number of singular values above tol; a negative tol takes max(m,n)*max(s)*eps.</summary>
        public static ILRetArray<double> rank(ILInArray<double> A, double tol = -1)
        {
            return Rank(Md(A).Svd(false).S.ToArray(), A.S[0], A.S[1], tol);
        }

        public static ILRetArray<double> rank(ILInArray<complex> A, double tol = -1)
        {
            return Rank(Mc(A).Svd(false).S.Select(c => c.Real).ToArray(), A.S[0], A.S[1], tol);
        }

        /// <summary>p-norm of a vector; induced 1-, 2- (largest singular value) or infinity-norm of a matrix.</summary>
        public static ILRetArray<double> norm(ILInArray<double> x, double p = 2)
        {
            return x.IsRowVector || x.IsColumnVector ? VectorNorm(x.D.Select(Math.Abs).ToArray(), p) : MatrixNorm(Md(x), p);
        }

        public static ILRetArray<double> norm(ILInArray<complex> x, double p = 2)
        {
            return x.IsRowVector || x.IsColumnVector ? VectorNorm(x.D.Select(c => c.Abs()).ToArray(), p) : MatrixNorm(Mc(x), p);
        }
    }
}
