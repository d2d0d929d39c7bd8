// Stand-in for the outside ILNumerics library (no registry serves it), written from its callers:
// the double-precision complex number. The math is handed to System.Numerics.Complex.
using System;
using System.Globalization;
using NC = System.Numerics.Complex;

#pragma warning disable CS8981 // the callers spell the type in lower case
namespace ILNumerics
{
    public struct complex : IEquatable<complex>
    {
        public double real;
        public double imag;

        public static readonly complex Zero = new complex(0, 0);

        public complex(double real, double imag)
        {
            this.real = real;
            this.imag = imag;
        }

        internal NC N { get { return new NC(real, imag); } }
        internal static complex From(NC c) { return new complex(c.Real, c.Imaginary); }

        /// <summary>The complex conjugate.</summary>
        public complex conj { get { return new complex(real, -imag); } }
        public double Abs() { return NC.Abs(N); }

        public static double Abs(complex x) { return NC.Abs(x.N); }
        public static complex Pow(complex x, complex y) { return From(NC.Pow(x.N, y.N)); }
        public static complex Pow(complex x, double y) { return From(NC.Pow(x.N, y)); }
        public static complex Sqrt(complex x) { return From(NC.Sqrt(x.N)); }
        public static complex Exp(complex x) { return From(NC.Exp(x.N)); }
        public static complex Log(complex x) { return From(NC.Log(x.N)); }
        public static complex Log10(complex x) { return From(NC.Log10(x.N)); }
        public static complex Log2(complex x) { return From(NC.Log(x.N, 2.0)); }
        public static complex Sin(complex x) { return From(NC.Sin(x.N)); }
        public static complex Cos(complex x) { return From(NC.Cos(x.N)); }
        public static complex Tan(complex x) { return From(NC.Tan(x.N)); }
        public static complex Sinh(complex x) { return From(NC.Sinh(x.N)); }
        public static complex Cosh(complex x) { return From(NC.Cosh(x.N)); }
        public static complex Tanh(complex x) { return From(NC.Tanh(x.N)); }
        public static complex Asin(complex x) { return From(NC.Asin(x.N)); }
        public static complex Acos(complex x) { return From(NC.Acos(x.N)); }
        public static complex Atan(complex x) { return From(NC.Atan(x.N)); }

        /// <summary>x / |x|, and 0 for 0.</summary>
        public static complex Sign(complex x)
        {
            double a = x.Abs();
            return a == 0 ? Zero : new complex(x.real / a, x.imag / a);
        }

        public static complex Ceiling(complex x) { return new complex(Math.Ceiling(x.real), Math.Ceiling(x.imag)); }
        public static complex Floor(complex x) { return new complex(Math.Floor(x.real), Math.Floor(x.imag)); }
        public static complex Round(complex x)
        {
            return new complex(Math.Round(x.real, MidpointRounding.AwayFromZero), Math.Round(x.imag, MidpointRounding.AwayFromZero));
        }

        public static implicit operator complex(double x) { return new complex(x, 0); }

        public static complex operator -(complex x) { return new complex(-x.real, -x.imag); }
        public static complex operator +(complex a, complex b) { return new complex(a.real + b.real, a.imag + b.imag); }
        public static complex operator +(complex a, double b) { return new complex(a.real + b, a.imag); }
        public static complex operator +(double a, complex b) { return new complex(a + b.real, b.imag); }
        public static complex operator -(complex a, complex b) { return new complex(a.real - b.real, a.imag - b.imag); }
        public static complex operator -(complex a, double b) { return new complex(a.real - b, a.imag); }
        public static complex operator -(double a, complex b) { return new complex(a - b.real, -b.imag); }
        public static complex operator *(complex a, complex b) { return From(a.N * b.N); }
        public static complex operator *(complex a, double b) { return new complex(a.real * b, a.imag * b); }
        public static complex operator *(double a, complex b) { return new complex(a * b.real, a * b.imag); }
        public static complex operator /(complex a, complex b) { return From(a.N / b.N); }
        public static complex operator /(complex a, double b) { return new complex(a.real / b, a.imag / b); }
        public static complex operator /(double a, complex b) { return From(a / b.N); }
        public static bool operator ==(complex a, complex b) { return a.real == b.real && a.imag == b.imag; }
        public static bool operator !=(complex a, complex b) { return !(a == b); }

        public bool Equals(complex other) { return this == other; }
        public override bool Equals(object obj) { return obj is complex && this == (complex)obj; }
        public override int GetHashCode() { return real.GetHashCode() * 31 + imag.GetHashCode(); }

        /// <summary>Like "1.5+2i" or "-3-0.5i".</summary>
        public override string ToString()
        {
            return real.ToString(CultureInfo.InvariantCulture) + (imag < 0 ? "-" : "+")
                + Math.Abs(imag).ToString(CultureInfo.InvariantCulture) + "i";
        }
    }
}
