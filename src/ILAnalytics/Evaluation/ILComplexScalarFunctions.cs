/*
 * Defines one-argument scalar functions on ILNumerics complex values. Each class derives from
 * GenericSimpleFunction, overrides Func to map a single complex value, and overrides GetName to
 * give the name it is known by. Re, Im and abs return double. The sign, rounding, exponential,
 * trigonometric and hyperbolic functions return complex.
 */
using System;
using Analytics;
using Analytics.Functions;
using ILNumerics;

namespace ILAnalytics.Evaluation
{
    /// <summary>
    /// Keeps only the real part: Re(3+4i) = 3, and the Im class below gives Im(3+4i) = 4.
    /// </summary>
    public class ILComplexRe : GenericSimpleFunction<complex, double>
    {
        protected override double Func(complex x) { return x.real; }
        protected override string GetName() { return "Re"; }
    }

    public class ILComplexIm : GenericSimpleFunction<complex, double>
    {
        protected override double Func(complex x) { return x.imag; }
        protected override string GetName() { return "Im"; }
    }

    /// <summary>
    /// Takes the magnitude through complex.Abs, so abs(3+4i) = 5. The result type is double, not
    /// complex.
    /// </summary>
    public class ILComplexAbs : GenericSimpleFunction<complex, double>
    {
        protected override double Func(complex x) { return complex.Abs(x); }
        protected override string GetName() { return "abs"; }
    }

    public class ILComplexSign : GenericSimpleFunction<complex, complex>
    {
        protected override complex Func(complex x) { return complex.Sign(x); }
        protected override string GetName() { return "sign"; }
    }

    public class ILComplexCeil : GenericSimpleFunction<complex, complex>
    {
        protected override complex Func(complex x) { return complex.Ceiling(x); }
        protected override string GetName() { return "ceil"; }
    }

    public class ILComplexFloor : GenericSimpleFunction<complex, complex>
    {
        protected override complex Func(complex x) { return complex.Floor(x); }
        protected override string GetName() { return "floor"; }
    }

    public class ILComplexRound : GenericSimpleFunction<complex, complex>
    {
        protected override complex Func(complex x) { return complex.Round(x); }
        protected override string GetName() { return "round"; }
    }

    /// <summary>
    /// Takes its name from Symbols.Exponent, while every other class here returns a literal string.
    /// </summary>
    public class ILComplexExp : GenericSimpleFunction<complex, complex>
    {
        protected override complex Func(complex x) { return complex.Exp(x); }
        protected override string GetName() { return Symbols.Exponent; }
    }

    public class ILComplexSin : GenericSimpleFunction<complex, complex>
    {
        protected override complex Func(complex x) { return complex.Sin(x); }
        protected override string GetName() { return "sin"; }
    }

    public class ILComplexCos : GenericSimpleFunction<complex, complex>
    {
        protected override complex Func(complex x) { return complex.Cos(x); }
        protected override string GetName() { return "cos"; }
    }

    public class ILComplexTan : GenericSimpleFunction<complex, complex>
    {
        protected override complex Func(complex x) { return complex.Tan(x); }
        protected override string GetName() { return "tan"; }
    }


    /// <summary>
    /// The hyperbolic functions follow the same pattern, each delegating to the matching static
    /// method of complex.
    /// </summary>
    public class ILComplexSinH : GenericSimpleFunction<complex, complex>
    {
        protected override complex Func(complex x) { return complex.Sinh(x); }
        protected override string GetName() { return "sinh"; }
    }

    public class ILComplexCosH : GenericSimpleFunction<complex, complex>
    {
        protected override complex Func(complex x) { return complex.Cosh(x); }
        protected override string GetName() { return "cosh"; }
    }

    public class ILComplexTanH : GenericSimpleFunction<complex, complex>
    {
        protected override complex Func(complex x) { return complex.Tanh(x); }
        protected override string GetName() { return "tanh"; }
    }

}
