// Stand-in for the outside ILNumerics library (no registry serves it), written from its callers:
// the array types. Four sibling wrappers share one storage object, so a result written through
// ILOutArray.Assign is seen by every wrapper of that storage.
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace ILNumerics
{
    /// <summary>Any array, and an index: a double converts to a one-element index, ILMath.full
    /// stands for the whole dimension.</summary>
    public abstract class ILBaseArray
    {
        internal ILBaseArray() { }

        /// <summary>The positions this index selects along a dimension of the given extent.</summary>
        internal abstract int[] Positions(int extent);

        public static implicit operator ILBaseArray(double index)
        {
            return new ILArray<double>(new ILStore<double>(new[] { index }, 1, 1));
        }

        internal sealed class Full : ILBaseArray
        {
            internal override int[] Positions(int extent) { return Enumerable.Range(0, extent).ToArray(); }
        }
    }

    /// <summary>The dimensions of an array: S[i] (1 past the last dimension), "[2,3]".</summary>
    public sealed class ILSize
    {
        private readonly int[] dims;
        internal ILSize(int[] dims) { this.dims = dims; }
        public int this[int i] { get { return i < dims.Length ? dims[i] : 1; } }
        public int NumberOfDimensions { get { return dims.Length; } }
        public override string ToString() { return "[" + string.Join(",", dims) + "]"; }
    }

    /// <summary>Column-major elements plus dimensions (at least two, no trailing ones past two).</summary>
    internal sealed class ILStore<E>
    {
        internal E[] Data;
        internal int[] Dims;

        internal ILStore(E[] data, params int[] dims) { Set(data, dims); }

        internal void Set(E[] data, int[] dims)
        {
            int n = dims.Length;
            while (n > 2 && dims[n - 1] == 1) n--;
            var d = new int[Math.Max(n, 2)];
            for (int i = 0; i < d.Length; i++) d[i] = i < dims.Length ? dims[i] : 1;
            if (d.Aggregate(1L, (p, x) => p * x) != data.Length)
                throw new ArgumentException("Element count does not match the dimensions.");
            Data = data;
            Dims = d;
        }

        internal static ILStore<E> Of(E[,] a)
        {
            int m = a.GetLength(0), n = a.GetLength(1);
            var d = new E[m * n];
            for (int j = 0; j < n; j++)
                for (int i = 0; i < m; i++) d[i + j * m] = a[i, j];
            return new ILStore<E>(d, m, n);
        }
    }

    /// <summary>Members and element-wise operators shared by the four array wrappers.</summary>
    public abstract class ILDenseArray<E> : ILBaseArray
    {
        internal readonly ILStore<E> St;
        internal ILDenseArray(ILStore<E> st) { St = st; }
        internal E[] D { get { return St.Data; } }
        internal int[] Dims { get { return St.Dims; } }

        public ILSize S { get { return new ILSize(St.Dims); } }
        public ILSize Size { get { return S; } }
        public int Length { get { return St.Data.Length; } }
        public bool IsRowVector { get { return Dims.Length == 2 && Dims[0] == 1; } }
        public bool IsColumnVector { get { return Dims.Length == 2 && Dims[1] == 1; } }
        public bool IsMatrix { get { return Dims.Length == 2; } }

        /// <summary>Transpose (without conjugation) of a matrix.</summary>
        public ILRetArray<E> T
        {
            get
            {
                if (!IsMatrix) throw new InvalidOperationException("Transpose needs a matrix.");
                int m = Dims[0], n = Dims[1];
                var r = new E[m * n];
                for (int j = 0; j < n; j++)
                    for (int i = 0; i < m; i++) r[j + i * n] = D[i + j * m];
                return ILRetArray<E>.Make(r, n, m);
            }
        }

        /// <summary>A copy with its own storage.</summary>
        public ILRetArray<E> C { get { return ILRetArray<E>.Make((E[])D.Clone(), Dims); } }

        public E GetValue(int index) { return D[index]; }
        public E GetValue(int[] indexes) { return D[Linear(indexes)]; }

        public ILRetArray<E> this[int index]
        {
            get { return ILRetArray<E>.Make(new[] { D[index] }, 1, 1); }
            set { D[index] = Single(value); }
        }

        public ILRetArray<E> this[int i, int j]
        {
            get { return ILRetArray<E>.Make(new[] { D[Linear(new[] { i, j })] }, 1, 1); }
            set { D[Linear(new[] { i, j })] = Single(value); }
        }

        /// <summary>One index: linear; several: one per dimension, the last covering the rest.</summary>
        public ILRetArray<E> this[params ILBaseArray[] indexes]
        {
            get
            {
                int[] dims;
                int[] lin = Targets(indexes, out dims);
                return ILRetArray<E>.Make(lin.Select(l => D[l]).ToArray(), dims);
            }
            set
            {
                int[] dims;
                int[] lin = Targets(indexes, out dims);
                if (value.Length != 1 && value.Length != lin.Length)
                    throw new ArgumentException("Assigned array has " + value.Length + " elements, the range " + lin.Length + ".");
                for (int t = 0; t < lin.Length; t++) D[lin[t]] = value.D[value.Length == 1 ? 0 : t];
            }
        }

        /// <summary>Replaces the contents (a copy of x) seen by every wrapper of this storage.</summary>
        public void Assign(ILDenseArray<E> x)
        {
            if (x == null) throw new ArgumentNullException("x");
            if (x.St != St) St.Set((E[])x.D.Clone(), x.Dims);
        }

        public override string ToString()
        {
            var sb = new StringBuilder(S.ToString());
            int m = Dims[0], n = m == 0 ? 0 : Length / m;
            for (int i = 0; i < m; i++)
            {
                sb.Append(Environment.NewLine);
                for (int j = 0; j < n; j++) sb.Append(j == 0 ? "  " : " ").Append(Format(D[i + j * m]));
            }
            return sb.ToString();
        }

        private static string Format(E v)
        {
            if (v is double) return ((double)(object)v).ToString("R", CultureInfo.InvariantCulture);
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        internal override int[] Positions(int extent)
        {
            if (this is ILDenseArray<bool>)
                return Enumerable.Range(0, Length).Where(i => (bool)(object)D[i]).ToArray();
            return D.Select(v => (int)Convert.ToDouble(v, CultureInfo.InvariantCulture)).ToArray();
        }

        private int Extent(int k, int count)
        {
            // the last of count indexes covers the remaining dimensions
            if (count == 1) return Length;
            int e = 1;
            for (int j = k; j < (k == count - 1 ? Dims.Length : k + 1); j++) e *= j < Dims.Length ? Dims[j] : 1;
            return e;
        }

        private int Linear(int[] idx)
        {
            int lin = 0, stride = 1;
            for (int k = 0; k < idx.Length; k++)
            {
                int e = Extent(k, idx.Length);
                if (idx[k] < 0 || idx[k] >= e) throw new IndexOutOfRangeException("Index " + idx[k] + " is outside 0.." + (e - 1) + ".");
                lin += idx[k] * stride;
                stride *= e;
            }
            return lin;
        }

        private int[] Targets(ILBaseArray[] idx, out int[] dims)
        {
            int k = idx.Length;
            if (k == 0) throw new ArgumentException("No index given.");
            var pos = new int[k][];
            var stride = new int[k];
            int s = 1, n = 1;
            for (int j = 0; j < k; j++)
            {
                int e = Extent(j, k);
                pos[j] = idx[j].Positions(e);
                if (pos[j].Any(p => p < 0 || p >= e)) throw new IndexOutOfRangeException("Index outside 0.." + (e - 1) + ".");
                stride[j] = s;
                s *= e;
                n *= pos[j].Length;
            }
            var lin = new int[n];
            var c = new int[k];
            for (int t = 0; t < n; t++)
            {
                for (int j = 0; j < k; j++) lin[t] += pos[j][c[j]] * stride[j];
                for (int j = 0; j < k && ++c[j] == pos[j].Length; j++) c[j] = 0;
            }
            dims = k > 1 ? pos.Select(p => p.Length).ToArray() : IsRowVector ? new[] { 1, n } : new[] { n, 1 };
            return lin;
        }

        private static E Single(ILDenseArray<E> v)
        {
            if (v == null || v.Length != 1) throw new ArgumentException("A single element is expected.");
            return v.D[0];
        }

        // Element-wise arithmetic for double and complex elements; a 1x1 operand broadcasts.
        private static ILRetArray<E> Op(ILDenseArray<E> a, ILDenseArray<E> b, char op)
        {
            object r;
            // Only double and complex elements are computed here, and any other element type
            // throws NotSupportedException, whereas ILNumerics also does element-wise arithmetic
            // on other element types such as float and integer arrays.
            if (a is ILDenseArray<double> && b is ILDenseArray<double>)
                r = ILMath.Zip((ILDenseArray<double>)(object)a, (ILDenseArray<double>)(object)b,
                    op == '+' ? (x, y) => x + y : op == '-' ? (x, y) => x - y : op == '*' ? (x, y) => x * y : (Func<double, double, double>)((x, y) => x / y));
            else if (a is ILDenseArray<complex> && b is ILDenseArray<complex>)
                r = ILMath.Zip((ILDenseArray<complex>)(object)a, (ILDenseArray<complex>)(object)b,
                    op == '+' ? (x, y) => x + y : op == '-' ? (x, y) => x - y : op == '*' ? (x, y) => x * y : (Func<complex, complex, complex>)((x, y) => x / y));
            else throw new NotSupportedException("Arithmetic needs double or complex elements.");
            return (ILRetArray<E>)r;
        }

        private static ILDenseArray<E> One(E v) { return ILRetArray<E>.Make(new[] { v }, 1, 1); }

        public static ILRetArray<E> operator +(ILDenseArray<E> a, ILDenseArray<E> b) { return Op(a, b, '+'); }
        public static ILRetArray<E> operator +(ILDenseArray<E> a, E b) { return Op(a, One(b), '+'); }
        public static ILRetArray<E> operator +(E a, ILDenseArray<E> b) { return Op(One(a), b, '+'); }
        public static ILRetArray<E> operator -(ILDenseArray<E> a, ILDenseArray<E> b) { return Op(a, b, '-'); }
        public static ILRetArray<E> operator -(ILDenseArray<E> a, E b) { return Op(a, One(b), '-'); }
        public static ILRetArray<E> operator -(E a, ILDenseArray<E> b) { return Op(One(a), b, '-'); }
        public static ILRetArray<E> operator *(ILDenseArray<E> a, ILDenseArray<E> b) { return Op(a, b, '*'); }
        public static ILRetArray<E> operator *(ILDenseArray<E> a, E b) { return Op(a, One(b), '*'); }
        public static ILRetArray<E> operator *(E a, ILDenseArray<E> b) { return Op(One(a), b, '*'); }
        public static ILRetArray<E> operator /(ILDenseArray<E> a, ILDenseArray<E> b) { return Op(a, b, '/'); }
        public static ILRetArray<E> operator /(ILDenseArray<E> a, E b) { return Op(a, One(b), '/'); }
        public static ILRetArray<E> operator /(E a, ILDenseArray<E> b) { return Op(One(a), b, '/'); }
        public static ILRetArray<E> operator -(ILDenseArray<E> a) { return Op(One(default(E)), a, '-'); }
    }

    // The four wrappers. Each conversion is declared once, in its target class; converting a
    // wrapper shares its storage, converting a scalar or a C# array copies it into a new one.

    public sealed class ILArray<E> : ILDenseArray<E>
    {
        internal ILArray(ILStore<E> st) : base(st) { }
        public static implicit operator ILArray<E>(E v) { return new ILArray<E>(new ILStore<E>(new[] { v }, 1, 1)); }
        public static implicit operator ILArray<E>(E[] v) { return v == null ? null : new ILArray<E>(new ILStore<E>((E[])v.Clone(), v.Length, 1)); }
        public static implicit operator ILArray<E>(E[,] v) { return v == null ? null : new ILArray<E>(ILStore<E>.Of(v)); }
        public static implicit operator ILArray<E>(ILInArray<E> a) { return (object)a == null ? null : new ILArray<E>(a.St); }
        public static implicit operator ILArray<E>(ILOutArray<E> a) { return (object)a == null ? null : new ILArray<E>(a.St); }
        public static implicit operator ILArray<E>(ILRetArray<E> a) { return (object)a == null ? null : new ILArray<E>(a.St); }
    }

    public sealed class ILInArray<E> : ILDenseArray<E>
    {
        internal ILInArray(ILStore<E> st) : base(st) { }
        public static implicit operator ILInArray<E>(E v) { return new ILInArray<E>(new ILStore<E>(new[] { v }, 1, 1)); }
        public static implicit operator ILInArray<E>(E[] v) { return v == null ? null : new ILInArray<E>(new ILStore<E>((E[])v.Clone(), v.Length, 1)); }
        public static implicit operator ILInArray<E>(E[,] v) { return v == null ? null : new ILInArray<E>(ILStore<E>.Of(v)); }
        public static implicit operator ILInArray<E>(ILArray<E> a) { return (object)a == null ? null : new ILInArray<E>(a.St); }
        public static implicit operator ILInArray<E>(ILOutArray<E> a) { return (object)a == null ? null : new ILInArray<E>(a.St); }
        public static implicit operator ILInArray<E>(ILRetArray<E> a) { return (object)a == null ? null : new ILInArray<E>(a.St); }
    }

    public sealed class ILOutArray<E> : ILDenseArray<E>
    {
        internal ILOutArray(ILStore<E> st) : base(st) { }
        public static implicit operator ILOutArray<E>(E v) { return new ILOutArray<E>(new ILStore<E>(new[] { v }, 1, 1)); }
        public static implicit operator ILOutArray<E>(E[] v) { return v == null ? null : new ILOutArray<E>(new ILStore<E>((E[])v.Clone(), v.Length, 1)); }
        public static implicit operator ILOutArray<E>(E[,] v) { return v == null ? null : new ILOutArray<E>(ILStore<E>.Of(v)); }
        public static implicit operator ILOutArray<E>(ILArray<E> a) { return (object)a == null ? null : new ILOutArray<E>(a.St); }
        public static implicit operator ILOutArray<E>(ILInArray<E> a) { return (object)a == null ? null : new ILOutArray<E>(a.St); }
        public static implicit operator ILOutArray<E>(ILRetArray<E> a) { return (object)a == null ? null : new ILOutArray<E>(a.St); }
    }

    public sealed class ILRetArray<E> : ILDenseArray<E>
    {
        internal ILRetArray(ILStore<E> st) : base(st) { }
        internal static ILRetArray<E> Make(E[] data, params int[] dims) { return new ILRetArray<E>(new ILStore<E>(data, dims)); }
        public static implicit operator ILRetArray<E>(E v) { return Make(new[] { v }, 1, 1); }
        public static implicit operator ILRetArray<E>(E[] v) { return v == null ? null : Make((E[])v.Clone(), v.Length, 1); }
        public static implicit operator ILRetArray<E>(E[,] v) { return v == null ? null : new ILRetArray<E>(ILStore<E>.Of(v)); }
        public static implicit operator ILRetArray<E>(ILArray<E> a) { return (object)a == null ? null : new ILRetArray<E>(a.St); }
        public static implicit operator ILRetArray<E>(ILInArray<E> a) { return (object)a == null ? null : new ILRetArray<E>(a.St); }
        public static implicit operator ILRetArray<E>(ILOutArray<E> a) { return (object)a == null ? null : new ILRetArray<E>(a.St); }
    }
}
