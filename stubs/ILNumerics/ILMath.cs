// Stand-in for the outside ILNumerics library (no registry serves it), written from its callers:
// ILMath creation, element-wise, reduction, Fourier and special functions. Callers derive from
// ILMath (ILBase) and call these unqualified. The computing is handed to MathNet.Numerics.
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics;
using MathNet.Numerics.Distributions;
using MathNet.Numerics.IntegralTransforms;
using NC = System.Numerics.Complex;

namespace ILNumerics
{
    public partial class ILMath
    {
        protected ILMath() { }

        /// <summary>As an index: the whole dimension, e.g. A[i, full] is row i.</summary>
        public static readonly ILBaseArray full = new ILBaseArray.Full();

        #region helpers

        internal static ILRetArray<R> Map<A, R>(ILDenseArray<A> x, Func<A, R> f)
        {
            return ILRetArray<R>.Make(x.D.Select(f).ToArray(), x.Dims);
        }

        /// <summary>Element-wise on two arrays of one size; a 1x1 operand broadcasts.</summary>
        internal static ILRetArray<R> Zip<A, B, R>(ILDenseArray<A> a, ILDenseArray<B> b, Func<A, B, R> f)
        {
            bool sa = a.Length == 1, sb = b.Length == 1;
            if (!sa && !sb && !a.Dims.SequenceEqual(b.Dims))
                throw new Exceptions.ILArgumentException("Array sizes " + a.S + " and " + b.S + " do not match.");
            int n = sa ? b.Length : a.Length;
            var r = new R[n];
            for (int i = 0; i < n; i++) r[i] = f(a.D[sa ? 0 : i], b.D[sb ? 0 : i]);
            return ILRetArray<R>.Make(r, sa ? b.Dims : a.Dims);
        }

        /// <summary>Applies f to every vector along dim (negative: the first non-singleton one).</summary>
        internal static ILRetArray<R> Along<A, R>(ILDenseArray<A> x, int dim, Func<A[], R[]> f)
        {
            int[] d = x.Dims;
            if (dim < 0) dim = Math.Max(0, Array.FindIndex(d, e => e != 1));
            int len = dim < d.Length ? d[dim] : 1, before = 1, after = 1, rl = 0;
            for (int i = 0; i < d.Length; i++)
            {
                if (i < dim) before *= d[i];
                else if (i > dim) after *= d[i];
            }
            R[] res = null;
            for (int a = 0; a < after; a++)
                for (int b = 0; b < before; b++)
                {
                    var v = new A[len];
                    for (int k = 0; k < len; k++) v[k] = x.D[b + before * (k + len * a)];
                    R[] o = f(v);
                    if (res == null) { rl = o.Length; res = new R[before * rl * after]; }
                    for (int k = 0; k < rl; k++) res[b + before * (k + rl * a)] = o[k];
                }
            if (res == null) { rl = f(new A[len]).Length; res = new R[0]; }
            var rd = new int[Math.Max(d.Length, dim + 1)];
            for (int i = 0; i < rd.Length; i++) rd[i] = i == dim ? rl : i < d.Length ? d[i] : 1;
            return ILRetArray<R>.Make(res, rd);
        }

        private static int[] Dims(int[] dims)
        {
            return dims.Length == 0 ? new[] { 1, 1 } : dims.Length == 1 ? new[] { dims[0], 1 } : dims;
        }

        /// <summary>Orders complex numbers by magnitude, then by angle.</summary>
        private static int Cmp(complex a, complex b)
        {
            int c = a.Abs().CompareTo(b.Abs());
            return c != 0 ? c : Math.Atan2(a.imag, a.real).CompareTo(Math.Atan2(b.imag, b.real));
        }

        #endregion

        #region creation and conversion

        /// <summary>An array filled with value; one size gives a column, none a 1 x 1.</summary>
        public static ILRetArray<E> array<E>(E value, params int[] dims)
        {
            int[] d = Dims(dims);
            return ILRetArray<E>.Make(Enumerable.Repeat(value, d.Aggregate(1, (p, e) => p * e)).ToArray(), d);
        }

        public static ILRetArray<double> zeros(params int[] dims) { return array(0.0, dims); }
        public static ILRetArray<double> ones(params int[] dims) { return array(1.0, dims); }
        /// <summary>
        /// In this stub, empty() with no sizes gives a 1x1 array holding 0, unlike ILNumerics,
        /// where empty() gives an array with no elements. With sizes given, every element here is
        /// 0, where ILNumerics leaves the new elements uninitialized.
        /// </summary>
        public static ILRetArray<double> empty(params int[] dims) { return array(0.0, dims); }

        public static ILRetArray<double> eye(int m, int n)
        {
            var r = new double[m * n];
            for (int i = 0; i < Math.Min(m, n); i++) r[i + i * m] = 1;
            return ILRetArray<double>.Make(r, m, n);
        }

        public static ILRetArray<double> rand(int m, int n)
        {
            return ILRetArray<double>.Make(Enumerable.Range(0, m * n).Select(i => Random.Shared.NextDouble()).ToArray(), m, n);
        }

        public static ILRetArray<double> randn(int m, int n)
        {
            return ILRetArray<double>.Make(Enumerable.Range(0, m * n).Select(i => Normal.Sample(Random.Shared, 0, 1)).ToArray(), m, n);
        }

        public static complex tocomplex(double x) { return new complex(x, 0); }
        public static ILRetArray<complex> tocomplex(ILInArray<double> x) { return Map(x, v => new complex(v, 0)); }
        public static ILRetArray<complex> ccomplex(ILInArray<double> re, ILInArray<double> im) { return Zip(re, im, (a, b) => new complex(a, b)); }
        public static ILRetArray<int> toint32(ILInArray<double> x) { return Map(x, v => (int)Math.Round(v, MidpointRounding.AwayFromZero)); }
        public static ILRetArray<double> real(ILInArray<complex> x) { return Map(x, c => c.real); }
        public static ILRetArray<double> imag(ILInArray<complex> x) { return Map(x, c => c.imag); }
        public static ILRetArray<complex> conj(ILInArray<complex> x) { return Map(x, c => c.conj); }

        #endregion

        #region element-wise

        public static ILRetArray<double> abs(ILInArray<double> x) { return Map(x, Math.Abs); }
        public static ILRetArray<double> abs(ILInArray<complex> x) { return Map(x, c => c.Abs()); }
        public static ILRetArray<double> sqrt(ILInArray<double> x) { return Map(x, Math.Sqrt); }
        public static ILRetArray<complex> sqrt(ILInArray<complex> x) { return Map(x, complex.Sqrt); }
        public static ILRetArray<double> exp(ILInArray<double> x) { return Map(x, Math.Exp); }
        public static ILRetArray<complex> exp(ILInArray<complex> x) { return Map(x, complex.Exp); }
        public static ILRetArray<double> log(ILInArray<double> x) { return Map(x, v => Math.Log(v)); }
        public static ILRetArray<complex> log(ILInArray<complex> x) { return Map(x, complex.Log); }
        public static ILRetArray<double> log10(ILInArray<double> x) { return Map(x, Math.Log10); }
        public static ILRetArray<complex> log10(ILInArray<complex> x) { return Map(x, complex.Log10); }
        public static ILRetArray<double> sin(ILInArray<double> x) { return Map(x, Math.Sin); }
        public static ILRetArray<complex> sin(ILInArray<complex> x) { return Map(x, complex.Sin); }
        public static ILRetArray<double> cos(ILInArray<double> x) { return Map(x, Math.Cos); }
        public static ILRetArray<complex> cos(ILInArray<complex> x) { return Map(x, complex.Cos); }
        public static ILRetArray<double> tan(ILInArray<double> x) { return Map(x, Math.Tan); }
        public static ILRetArray<complex> tan(ILInArray<complex> x) { return Map(x, complex.Tan); }
        public static ILRetArray<double> sinh(ILInArray<double> x) { return Map(x, Math.Sinh); }
        public static ILRetArray<complex> sinh(ILInArray<complex> x) { return Map(x, complex.Sinh); }
        public static ILRetArray<double> cosh(ILInArray<double> x) { return Map(x, Math.Cosh); }
        public static ILRetArray<complex> cosh(ILInArray<complex> x) { return Map(x, complex.Cosh); }
        public static ILRetArray<double> tanh(ILInArray<double> x) { return Map(x, Math.Tanh); }
        public static ILRetArray<complex> tanh(ILInArray<complex> x) { return Map(x, complex.Tanh); }
        public static ILRetArray<double> asin(ILInArray<double> x) { return Map(x, Math.Asin); }
        public static ILRetArray<complex> asin(ILInArray<complex> x) { return Map(x, complex.Asin); }
        public static ILRetArray<double> acos(ILInArray<double> x) { return Map(x, Math.Acos); }
        public static ILRetArray<complex> acos(ILInArray<complex> x) { return Map(x, complex.Acos); }
        public static ILRetArray<double> atan(ILInArray<double> x) { return Map(x, Math.Atan); }
        public static ILRetArray<complex> atan(ILInArray<complex> x) { return Map(x, complex.Atan); }
        public static ILRetArray<double> sign(ILInArray<double> x) { return Map(x, v => v > 0 ? 1.0 : v < 0 ? -1.0 : v); }
        public static ILRetArray<complex> sign(ILInArray<complex> x) { return Map(x, complex.Sign); }
        public static ILRetArray<double> ceil(ILInArray<double> x) { return Map(x, v => Math.Ceiling(v)); }
        public static ILRetArray<complex> ceil(ILInArray<complex> x) { return Map(x, complex.Ceiling); }
        public static ILRetArray<double> floor(ILInArray<double> x) { return Map(x, v => Math.Floor(v)); }
        public static ILRetArray<complex> floor(ILInArray<complex> x) { return Map(x, complex.Floor); }
        public static ILRetArray<double> round(ILInArray<double> x) { return Map(x, v => Math.Round(v, MidpointRounding.AwayFromZero)); }
        public static ILRetArray<complex> round(ILInArray<complex> x) { return Map(x, complex.Round); }

        public static ILRetArray<double> pow(ILInArray<double> x, ILInArray<double> p) { return Zip(x, p, Math.Pow); }
        public static ILRetArray<complex> pow(ILInArray<complex> x, ILInArray<complex> p) { return Zip(x, p, (a, b) => complex.Pow(a, b)); }
        public static ILRetArray<double> max(ILInArray<double> a, ILInArray<double> b) { return Zip(a, b, Math.Max); }
        public static ILRetArray<complex> max(ILInArray<complex> a, ILInArray<complex> b) { return Zip(a, b, (u, v) => Cmp(v, u) > 0 ? v : u); }
        public static ILRetArray<double> min(ILInArray<double> a, ILInArray<double> b) { return Zip(a, b, Math.Min); }
        public static ILRetArray<complex> min(ILInArray<complex> a, ILInArray<complex> b) { return Zip(a, b, (u, v) => Cmp(v, u) < 0 ? v : u); }

        /// <summary>a - floor(a/b)*b (the sign of b); b = 0 gives a.</summary>
        public static ILRetArray<double> mod(ILInArray<double> a, ILInArray<double> b)
        {
            return Zip(a, b, (u, v) => v == 0 ? u : u - Math.Floor(u / v) * v);
        }

        #endregion

        #region reductions (along the first non-singleton dimension)

        public static ILRetArray<double> sum(ILInArray<double> x) { return Along(x, -1, v => new[] { v.Sum() }); }
        public static ILRetArray<complex> sum(ILInArray<complex> x) { return Along(x, -1, v => new[] { v.Aggregate(complex.Zero, (s, c) => s + c) }); }
        public static ILRetArray<double> prod(ILInArray<double> x) { return Along(x, -1, v => new[] { v.Aggregate(1.0, (s, c) => s * c) }); }
        public static ILRetArray<complex> prod(ILInArray<complex> x) { return Along(x, -1, v => new[] { v.Aggregate((complex)1.0, (s, c) => s * c) }); }
        public static ILRetArray<double> mean(ILInArray<double> x, int dim = -1) { return Along(x, dim, v => new[] { v.Sum() / v.Length }); }
        public static ILRetArray<complex> mean(ILInArray<complex> x, int dim = -1) { return Along(x, dim, v => new[] { v.Aggregate(complex.Zero, (s, c) => s + c) / v.Length }); }
        public static ILRetArray<double> sumall(ILInArray<double> x) { return x.D.Sum(); }
        public static ILRetArray<complex> sumall(ILInArray<complex> x) { return x.D.Aggregate(complex.Zero, (s, c) => s + c); }
        public static ILRetArray<double> maxall(ILInArray<double> x) { return x.D.Max(); }
        public static ILRetArray<double> minall(ILInArray<double> x) { return x.D.Min(); }

        /// <summary>The n-th difference along dim (negative: the first non-singleton one).</summary>
        public static ILRetArray<double> diff(ILInArray<double> x, int n, int dim) { return Along(x, dim, v => Diff(v, n, (a, b) => b - a)); }
        public static ILRetArray<complex> diff(ILInArray<complex> x, int n, int dim) { return Along(x, dim, v => Diff(v, n, (a, b) => b - a)); }

        private static T[] Diff<T>(T[] v, int n, Func<T, T, T> step)
        {
            for (int r = 0; r < n; r++)
            {
                var w = new T[Math.Max(0, v.Length - 1)];
                for (int i = 0; i < w.Length; i++) w[i] = step(v[i], v[i + 1]);
                v = w;
            }
            return v;
        }

        public static ILRetArray<double> sort(ILInArray<double> x, bool descending)
        {
            return Along(x, -1, v => (descending ? v.OrderByDescending(e => e) : v.OrderBy(e => e)).ToArray());
        }

        /// <summary>Complex elements sort by magnitude, then by angle.</summary>
        public static ILRetArray<complex> sort(ILInArray<complex> x, bool descending)
        {
            var by = Comparer<complex>.Create(Cmp);
            return Along(x, -1, v => (descending ? v.OrderByDescending(e => e, by) : v.OrderBy(e => e, by)).ToArray());
        }

        #endregion

        #region Fourier transforms (MathNet, Matlab scaling: 1/N on the inverse)

        private static ILRetArray<complex> Fft(ILDenseArray<complex> x, int dim, bool inverse)
        {
            return Along(x, dim, v =>
            {
                NC[] c = v.Select(e => e.N).ToArray();
                if (c.Length > 1)
                {
                    if (inverse) Fourier.Inverse(c, FourierOptions.Matlab);
                    else Fourier.Forward(c, FourierOptions.Matlab);
                }
                return c.Select(complex.From).ToArray();
            });
        }

        public static ILRetArray<complex> fft(ILInArray<double> x) { return Fft(tocomplex(x), -1, false); }
        public static ILRetArray<complex> fft(ILInArray<complex> x) { return Fft(x, -1, false); }
        public static ILRetArray<complex> fft2(ILInArray<double> x) { return Fft(Fft(tocomplex(x), 0, false), 1, false); }
        public static ILRetArray<complex> fft2(ILInArray<complex> x) { return Fft(Fft(x, 0, false), 1, false); }
        public static ILRetArray<complex> ifft(ILInArray<complex> x) { return Fft(x, -1, true); }
        public static ILRetArray<complex> ifft2(ILInArray<complex> x) { return Fft(Fft(x, 0, true), 1, true); }
        /// <summary>Real part of the inverse, for a conjugate-symmetric spectrum.</summary>
        public static ILRetArray<double> ifftsym(ILInArray<complex> x) { return real(ifft(x)); }
        public static ILRetArray<double> ifft2sym(ILInArray<complex> x) { return real(ifft2(x)); }

        #endregion

        #region special functions (MathNet SpecialFunctions)

        public static ILRetArray<double> factorial(ILInArray<int> x) { return Map(x, n => SpecialFunctions.Factorial(n)); }
        public static ILRetArray<double> gamma(ILInArray<double> x) { return Map(x, SpecialFunctions.Gamma); }
        public static ILRetArray<double> gammaLog(ILInArray<double> x) { return Map(x, SpecialFunctions.GammaLn); }
        /// <summary>Regularized lower incomplete gamma P(a, x).</summary>
        public static ILRetArray<double> gammaIncomplete(ILInArray<double> a, ILInArray<double> x) { return Zip(a, x, SpecialFunctions.GammaLowerRegularized); }
        public static ILRetArray<double> diGamma(ILInArray<double> x) { return Map(x, SpecialFunctions.DiGamma); }
        public static ILRetArray<double> beta(ILInArray<double> a, ILInArray<double> b) { return Zip(a, b, SpecialFunctions.Beta); }
        /// <summary>Regularized incomplete beta I_x(a, b).</summary>
        public static ILRetArray<double> betaIncomplete(double a, double b, ILInArray<double> x) { return Map(x, v => SpecialFunctions.BetaRegularized(a, b, v)); }
        public static ILRetArray<double> errorFunction(ILInArray<double> x) { return Map(x, SpecialFunctions.Erf); }
        public static ILRetArray<double> errorFunctionComplement(ILInArray<double> x) { return Map(x, SpecialFunctions.Erfc); }
        public static ILRetArray<double> errorFunctionInverse(ILInArray<double> x) { return Map(x, SpecialFunctions.ErfInv); }
        public static ILRetArray<double> besselJ0(ILInArray<double> x) { return besselJn(x, 0); }
        public static ILRetArray<double> besselJ1(ILInArray<double> x) { return besselJn(x, 1); }
        public static ILRetArray<double> besselJn(ILInArray<double> x, int n) { return Map(x, v => SpecialFunctions.BesselJ(n, v)); }
        public static ILRetArray<double> besselY0(ILInArray<double> x) { return besselYn(x, 0); }
        public static ILRetArray<double> besselY1(ILInArray<double> x) { return besselYn(x, 1); }
        public static ILRetArray<double> besselYn(ILInArray<double> x, int n) { return Map(x, v => SpecialFunctions.BesselY(n, v)); }
        public static ILRetArray<double> besselModifiedI0(ILInArray<double> x) { return Map(x, SpecialFunctions.BesselI0); }
        public static ILRetArray<double> besselModifiedI1(ILInArray<double> x) { return Map(x, SpecialFunctions.BesselI1); }
        public static ILRetArray<double> besselModifiedIn(ILInArray<double> x, int n) { return Map(x, v => SpecialFunctions.BesselI(n, v)); }
        public static ILRetArray<double> besselModifiedK0(ILInArray<double> x) { return Map(x, SpecialFunctions.BesselK0); }
        public static ILRetArray<double> besselModifiedK1(ILInArray<double> x) { return Map(x, SpecialFunctions.BesselK1); }
        public static ILRetArray<double> besselModifiedKn(ILInArray<double> x, int n) { return Map(x, v => SpecialFunctions.BesselK(n, v)); }

        #endregion
    }
}
