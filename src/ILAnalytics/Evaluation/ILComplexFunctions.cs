/*
 * Provides complex-valued functions for the analytics expression engine and registers them into an
 * OperationSet. Each function class names itself through GetName and computes through Func, on top
 * of generic simple, binary, parametric or biparametric bases that take their input, parameter and
 * result types as type arguments. Scalar classes call the static complex math methods directly.
 * Array classes unwrap ILTemplateArray.Data, call an ILMath routine, and then either read element
 * 0 to get a scalar or cast the ILArray back to ILComplexArray. The registrator adds these classes
 * by type and also registers whole-array ILMath delegates, each paired with a factory that wraps
 * the result.
 */
using System;
using ILAnalytics;
using ILAnalytics.Evaluation;
using Analytics;
using Analytics.Functions;
using Analytics.Expressions;
using Analytics.DataStructures;
using Analytics.Exceptions;
using ILNumerics;

namespace ILAnalytics.Evaluation
{
    /// <summary>
    /// Scalar arcsine computed with complex.Asin; the registrator also adds an array-wise "arcsin"
    /// built on ILMath.asin, with a different signature.
    /// </summary>
    public class ILComplexArcsin : GenericSimpleFunction<complex, complex>
    {
        protected override complex Func(complex x)
        {
            return complex.Asin(x);
        }

        protected override string GetName()
        {
            return "arcsin";
        }
    }

    public class ILComplexArccos : GenericSimpleFunction<complex, complex>
    {
        protected override complex Func(complex x)
        {
            return complex.Acos(x);
        }

        protected override string GetName()
        {
            return "arccos";
        }
    }

    public class ILComplexArctan : GenericSimpleFunction<complex, complex>
    {
        protected override complex Func(complex x)
        {
            return complex.Atan(x);
        }

        protected override string GetName()
        {
            return "arctan";
        }
    }

    /// <summary>
    /// Base-10 logarithm computed with complex.Log10.
    /// </summary>
    public class ILComplexLg : GenericSimpleFunction<complex, complex>
    {
        protected override complex Func(complex x)
        {
            return complex.Log10(x);
        }

        protected override string GetName()
        {
            return "lg";
        }
    }

    /// <summary>
    /// Base-2 logarithm computed with complex.Log2; the array-wise "lb" registered below computes
    /// it with ILBase.Log(2.0, x) instead.
    /// </summary>
    public class ILComplexLb : GenericSimpleFunction<complex, complex>
    {
        protected override complex Func(complex x)
        {
            return complex.Log2(x);
        }

        protected override string GetName()
        {
            return "lb";
        }
    }

    public class ILComplexLn : GenericSimpleFunction<complex, complex>
    {
        protected override complex Func(complex x)
        {
            return complex.Log(x);
        }

        protected override string GetName()
        {
            return "ln";
        }
    }

    /// <summary>
    /// Logarithm of x to base p, obtained by change of base as ln(x)/ln(p). For example, p = 2 and
    /// x = 8 give 2.0794/0.6931 = 3. For p = 1 the denominator ln p is zero.
    /// </summary>
    public class ILComplexLog : GenericParametricFunction<complex, complex, complex>
    {
        protected override complex Func(complex p, complex x)
        {
            return complex.Log(x) / complex.Log(p);
        }

        protected override string GetName()
        {
            return "log";
        }
    }

    /// <summary>
    /// Same change-of-base formula as the complex "log", but with a real base; it shares the name
    /// "log" and differs only in that the parameter type is double.
    /// </summary>
    public class ILRealComplexLog : GenericParametricFunction<double, complex, complex>
    {
        protected override complex Func(double p, complex x)
        {
            return complex.Log(x) / complex.Log(p);
        }

        protected override string GetName()
        {
            return "log";
        }
    }

    /// <summary>
    /// Same formula with a complex base and a real argument, completing the three mixed-type "log"
    /// variants.
    /// </summary>
    public class ILComplexRealLog : GenericParametricFunction<complex, double, complex>
    {
        protected override complex Func(complex p, double x)
        {
            return complex.Log(x) / complex.Log(p);
        }

        protected override string GetName()
        {
            return "log";
        }
    }

    /// <summary>
    /// The parameter p is passed unchanged to ILMath.norm as the norm order, and the scalar norm is
    /// read as element 0 of the returned array.
    /// </summary>
    public class ILComplexNorm : GenericParametricFunction<double, ILTemplateArray<complex>, double>
    {
        protected override string GetName()
        {
            return "norm";
        }

        protected override double Func(double p, ILTemplateArray<complex> x)
        {
            ILArray<double> res = ILMath.norm(x.Data, p);
            return res.GetValue(0);
        }
    }

    /// <summary>
    /// ILMath.trace returns the sum of the diagonal inside an array, and element 0 is read out. For
    /// example, [[1+i, 2], [3, 4]] gives 5+i.
    /// </summary>
    public class ILComplexTrace : GenericSimpleFunction<ILTemplateArray<complex>, complex>
    {
        protected override string GetName()
        {
            return "trace";
        }

        protected override complex Func(ILTemplateArray<complex> x)
        {
            ILArray<complex> res = ILMath.trace(x.Data);
            return res.GetValue(0);
        }
    }
    
    /// <summary>
    /// The result is a double because ILMath.rank returns an ILArray&lt;double&gt;, even though the
    /// input is complex.
    /// </summary>
    public class ILComplexRank : GenericSimpleFunction<ILTemplateArray<complex>, double>
    {
        protected override string GetName()
        {
            return "rank";
        }

        protected override double Func(ILTemplateArray<complex> x)
        {
            ILArray<double> res = ILMath.rank(x.Data);
            return res.GetValue(0);
        }
    }
    
    /// <summary>
    /// Both operand arrays are passed to ILMath.max. The ILArray result is converted to the
    /// engine's array type through an explicit cast to ILComplexArray.
    /// </summary>
    public class ILComplexMax : GenericBinaryFunction<ILTemplateArray<complex>, ILTemplateArray<complex>, ILTemplateArray<complex>>
    {
        protected override ILTemplateArray<complex> Func(ILTemplateArray<complex> x1, ILTemplateArray<complex> x2)
        {
            ILArray<complex> val = ILMath.max(x1.Data, x2.Data);
            return (ILComplexArray)val;
        }

        protected override string GetName()
        {
            return "max";
        }
        
    }
    
    /// <summary>
    /// Mirrors the max class, using ILMath.min and the same cast back to ILComplexArray.
    /// </summary>
    public class ILComplexMin : GenericBinaryFunction<ILTemplateArray<complex>, ILTemplateArray<complex>, ILTemplateArray<complex>>
    {
        protected override ILTemplateArray<complex> Func(ILTemplateArray<complex> x1, ILTemplateArray<complex> x2)
        {
            ILArray<complex> val = ILMath.min(x1.Data, x2.Data);
            return (ILComplexArray)val;
        }

        protected override string GetName()
        {
            return "min";
        }
        
    }
    
    /// <summary>
    /// ILMath.mean is called without a dimension argument, and only element 0 of its result is
    /// returned as the scalar. For the vector 1, 2+2i, 3 that element is (6+2i)/3 = 2+0.667i.
    /// </summary>
    public class ILComplexMean : GenericSimpleFunction<ILTemplateArray<complex>, complex>
    {
        protected override string GetName()
        {
            return "mean";
        }

        protected override complex Func(ILTemplateArray<complex> x)
        {
            ILArray<complex> res = ILMath.mean(x.Data);
            return res.GetValue(0);
        }
    }

    /// <summary>
    /// The boolean parameter p is forwarded unchanged as ILMath.sort's flag. The sorted array is
    /// cast back to ILComplexArray.
    /// </summary>
    public class ILComplexSort : GenericParametricFunction<bool, ILTemplateArray<complex>, ILTemplateArray<complex>>
    {
        protected override ILTemplateArray<complex> Func(bool p, ILTemplateArray<complex> x)
        {
            ILArray<complex> val = ILMath.sort(x.Data, p);
            return (ILComplexArray)val;
        }

        protected override string GetName()
        {
            return "sort";
        }
    }

    /// <summary>
    /// Builds a size-by-1 array in which every element equals x. For example, p = 3 and x = 1+i
    /// give a 3×1 column of 1+i.
    /// </summary>
    public class ILCreateComplexColumn : GenericParametricFunction<double, complex, ILTemplateArray<complex>>
    {
        protected override ILTemplateArray<complex> Func(double p, complex x)
        {
            // Utilities.CheckIntegerArgument receives p and the function's Name before the (int)
            // cast runs. The cast itself truncates toward zero, so 2.5 would become 2.
            Utilities.CheckIntegerArgument(p, Name);
            int size = (int) p;
            ILArray<complex> val = ILMath.array<complex>(x, size, 1);
            return (ILComplexArray)val;
        }

        protected override string GetName()
        {
            return "Column";
        }
    }

    /// <summary>
    /// Same as the column builder, but with dimensions 1-by-size, giving a single row filled with
    /// x.
    /// </summary>
    public class ILCreateComplexRow : GenericParametricFunction<double, complex, ILTemplateArray<complex>>
    {
        protected override ILTemplateArray<complex> Func(double p, complex x)
        {
            Utilities.CheckIntegerArgument(p, Name);
            int size = (int)p;
            ILArray<complex> val = ILMath.array<complex>(x, 1, size);
            return (ILComplexArray)val;
        }

        protected override string GetName()
        {
            return "Row";
        }
    }

    /// <summary>
    /// Builds an M-by-N array filled with x. p1 gives the row count and p2 the column count, and
    /// each is checked separately before its cast.
    /// </summary>
    public class ILCreateComplexMatrix : GenericBiparametricFunction<double, double, complex, ILTemplateArray<complex>>
    {
        protected override ILTemplateArray<complex> Func(double p1, double p2, complex x)
        {
            Utilities.CheckIntegerArgument(p1, Name);
            Utilities.CheckIntegerArgument(p2, Name);
            int M = (int)p1;
            int N = (int)p2;
            ILArray<complex> val = ILMath.array<complex>(x, M, N);
            return (ILComplexArray)val;
        }

        protected override string GetName()
        {
            return "Matrix";
        }
    }

    /// <summary>
    /// Joins two real arrays into one complex array with ILMath.ccomplex, x1 supplying the real
    /// parts and x2 the imaginary parts.
    /// </summary>
    public class ILCreateComplex : GenericBinaryFunction<ILTemplateArray<double>, ILTemplateArray<double>, ILTemplateArray<complex>>
    {
        protected override ILTemplateArray<complex> Func(ILTemplateArray<double> x1, ILTemplateArray<double> x2)
        {
            ILArray<complex> val = ILMath.ccomplex(x1.Data, x2.Data);
            return (ILComplexArray)val;
        }

        protected override string GetName()
        {
            return "Complex";
        }
    }

    public class ILComplexFunctionRegistrator : ILRegistrator
    {
        /// <summary>
        /// Adds every complex operation to target, first the Func-based classes by type, then
        /// array-wise ILMath delegates.
        /// </summary>
        public override void Register(OperationSet target)
        {
            // Each RegisterFunction call takes a function class by Type rather than an instance.
            RegisterFunction(typeof(ILComplexRe), target);
            RegisterFunction(typeof(ILComplexIm), target);
            RegisterFunction(typeof(ILComplexAbs), target);
            RegisterFunction(typeof(ILComplexSign), target);
            RegisterFunction(typeof(ILComplexCeil), target);
            RegisterFunction(typeof(ILComplexFloor), target);
            RegisterFunction(typeof(ILComplexRound), target);
            RegisterFunction(typeof(ILComplexExp), target);

            RegisterFunction(typeof(ILComplexSin), target);
            RegisterFunction(typeof(ILComplexCos), target);
            RegisterFunction(typeof(ILComplexTan), target);
            RegisterFunction(typeof(ILComplexSinH), target);
            RegisterFunction(typeof(ILComplexCosH), target);
            RegisterFunction(typeof(ILComplexTanH), target);
            RegisterFunction(typeof(ILComplexArcsin), target);
            RegisterFunction(typeof(ILComplexArccos), target);
            RegisterFunction(typeof(ILComplexArctan), target);
            
            RegisterFunction(typeof(ILComplexLg), target);
            RegisterFunction(typeof(ILComplexLb), target);
            RegisterFunction(typeof(ILComplexLn), target);             
            RegisterFunction(typeof(ILComplexLog), target);
            RegisterFunction(typeof(ILRealComplexLog), target);
            RegisterFunction(typeof(ILComplexRealLog), target);

            // The two type arguments of RegisterSimple are the input and output element types. The
            // last argument before target wraps the ILMath result, so real outputs such as Re, Im
            // and abs use ILCreateReal and complex outputs use ILCreateComplex.
            RegisterSimple<complex, double>("Re", ILMath.real, ILOperations.ILCreateReal, target);
            RegisterSimple<complex, double>("Im", ILMath.imag, ILOperations.ILCreateReal, target);
            RegisterSimple<complex, double>("abs", ILMath.abs, ILOperations.ILCreateReal, target);
            RegisterSimple<complex, complex>("sin", ILMath.sin, ILOperations.ILCreateComplex, target);
            RegisterSimple<complex, complex>("cos", ILMath.cos, ILOperations.ILCreateComplex, target);
            RegisterSimple<complex, complex>("tan", ILMath.tan, ILOperations.ILCreateComplex, target);
            RegisterSimple<complex, complex>("sinh", ILMath.sinh, ILOperations.ILCreateComplex, target);
            RegisterSimple<complex, complex>("cosh", ILMath.cosh, ILOperations.ILCreateComplex, target);
            RegisterSimple<complex, complex>("tanh", ILMath.tanh, ILOperations.ILCreateComplex, target);
            RegisterSimple<complex, complex>("arcsin", ILMath.asin, ILOperations.ILCreateComplex, target);
            RegisterSimple<complex, complex>("arccos", ILMath.acos, ILOperations.ILCreateComplex, target);
            RegisterSimple<complex, complex>("arctan", ILMath.atan, ILOperations.ILCreateComplex, target);
            // The exponential is registered under Symbols.Exponent instead of a string literal.
            RegisterSimple<complex, complex>(Symbols.Exponent, ILMath.exp, ILOperations.ILCreateComplex, target);
            // "log" is registered six times: the three base/argument type pairs, each through both
            // RegisterParametric and RegisterScalarParametric, all delegating to ILBase.Log.
            RegisterParametric<complex, complex, complex>("log", ILBase.Log, ILOperations.ILCreateComplex, target);
            RegisterScalarParametric<complex, complex, complex>("log", ILBase.Log, ILOperations.ILCreateComplex, target);
            RegisterParametric<double, complex, complex>("log", ILBase.Log, ILOperations.ILCreateComplex, target);
            RegisterScalarParametric<double, complex, complex>("log", ILBase.Log, ILOperations.ILCreateComplex, target);
            RegisterParametric<complex, double, complex>("log", ILBase.Log, ILOperations.ILCreateComplex, target);
            RegisterScalarParametric<complex, double, complex>("log", ILBase.Log, ILOperations.ILCreateComplex, target);
            RegisterSimple<complex, complex>("lg", ILMath.log10, ILOperations.ILCreateComplex, target);
            // The delegate fixes the base at 2.0, turning the two-argument ILBase.Log into a
            // one-argument function.
            RegisterSimple<complex, complex>("lb", delegate(ILInArray<complex> x) { return ILBase.Log(2.0, x); }, ILOperations.ILCreateComplex, target);
            RegisterSimple<complex, complex>("ln", ILMath.log, ILOperations.ILCreateComplex, target);
            RegisterSimple<complex, complex>("sign", ILMath.sign, ILOperations.ILCreateComplex, target);
            RegisterSimple<complex, complex>("ceil", ILMath.ceil, ILOperations.ILCreateComplex, target);
            RegisterSimple<complex, complex>("floor", ILMath.floor, ILOperations.ILCreateComplex, target);
            RegisterSimple<complex, complex>("round", ILMath.round, ILOperations.ILCreateComplex, target);
        
            // The delegate passes 0 as ILMath.diag's second argument so that the function takes
            // one argument.
            RegisterSimple<complex, complex>("diag", delegate(ILInArray<complex> x) { return ILMath.diag(x, 0); }, ILOperations.ILCreateComplex, target);

            RegisterFunction(typeof(ILComplexSort), target);
            RegisterFunction(typeof(ILComplexNorm), target);
            RegisterFunction(typeof(ILComplexTrace), target);
            RegisterFunction(typeof(ILComplexRank), target);
   
            RegisterFunction(typeof(ILComplexMax), target);
            RegisterFunction(typeof(ILComplexMin), target);
            RegisterFunction(typeof(ILComplexMean), target);
            
            // For decompositions, the output type follows the results: Eigen is registered for
            // both double and complex input with complex output, because eigenvalues of a real
            // matrix can be complex. SVD produces real output because singular values are real.
            RegisterSimple<complex, complex>("LU", ILMath.lu, ILOperations.ILCreateComplex, target);
            RegisterSimple<double, complex>("Eigen", ILMath.eig, ILOperations.ILCreateComplex, target);
            RegisterSimple<complex, complex>("Eigen", ILMath.eig, ILOperations.ILCreateComplex, target);
            RegisterSimple<complex, complex>("EigenSymm", ILMath.eigSymm, ILOperations.ILCreateComplex, target);
            RegisterSimple<complex, double>("SVD", ILMath.svd, ILOperations.ILCreateReal, target);
            // The delegate fixes ILMath.chol's boolean argument to true, so the registered
            // function takes one argument.
            RegisterSimple<complex, complex>("Cholesky", delegate(ILInArray<complex> x) { return ILMath.chol(x, true); }, ILOperations.ILCreateComplex, target);
            // LinSolve is the only binary delegate; it passes both complex arrays to
            // ILMath.linsolve in their given order.
            RegisterBinary<complex, complex, complex>("LinSolve", delegate(ILInArray<complex> x, ILInArray<complex> y) { return ILMath.linsolve(x, y); }, ILOperations.ILCreateComplex, target);
            
            // Forward transforms accept real or complex input and always yield complex arrays.
            // Among the inverses, the "sym" variants are wrapped with ILCreateReal and the plain
            // ones with ILCreateComplex.
            RegisterSimple<double, complex>("FFT", ILMath.fft, ILOperations.ILCreateComplex, target);
            RegisterSimple<complex, complex>("FFT", ILMath.fft, ILOperations.ILCreateComplex, target);
            RegisterSimple<double, complex>("FFT2", ILMath.fft2, ILOperations.ILCreateComplex, target);
            RegisterSimple<complex, complex>("FFT2", ILMath.fft2, ILOperations.ILCreateComplex, target);
            RegisterSimple<complex, double>("IFFTsym", ILMath.ifftsym, ILOperations.ILCreateReal, target);
            RegisterSimple<complex, complex>("IFFT", ILMath.ifft, ILOperations.ILCreateComplex, target);
            RegisterSimple<complex, double>("IFFT2sym", ILMath.ifft2sym, ILOperations.ILCreateReal, target);
            RegisterSimple<complex, complex>("IFFT2", ILMath.ifft2, ILOperations.ILCreateComplex, target);

            // The builder functions for columns, rows, matrices and complex arrays are registered
            // last, by type.
            RegisterFunction(typeof(ILCreateComplexColumn), target);
            RegisterFunction(typeof(ILCreateComplexRow), target);
            RegisterFunction(typeof(ILCreateComplexMatrix), target);
            RegisterFunction(typeof(ILCreateComplex), target);
        }
    }
}
