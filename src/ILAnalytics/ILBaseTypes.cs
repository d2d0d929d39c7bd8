/*
 * Provides ILNumerics-based math helpers and typed array wrappers. ILBase inherits ILMath so its
 * static helpers can call log, sumall, conj and linsolve directly. These helpers cover dot
 * products, base-changed logarithms over real and complex mixes, matrix inversion by solving
 * against the identity, and a normal-equation transform. ILTemplateArray holds an ILArray,
 * converts implicitly to and from it, and reports a type name plus a size string. ILTypes and the
 * delegates describe the scalar types, wrapper types and element-wise function shapes that work on
 * these arrays.
 */
using Analytics;
using System;
using ILNumerics;


namespace ILAnalytics {
    //Base class
    public abstract class ILBase: ILMath {


        // ========= DOT =========
        public static double Dot(ILArray<double> x1, ILArray<double> x2) {
            // Multiplies element-wise, then sums over every element and takes the single result,
            // so the shapes must suit element-wise multiplication; [1,2]·[3,4] gives 3+8 = 11.
            return sumall(x1 * x2).GetValue(0);
        }

        public static complex Dot(ILArray<complex> x1, ILArray<complex> x2) {
            // The second operand is conjugated, so Dot(x, x) sums |x|² and is real-valued: with x1
            // = x2 = [i], i·(−i) = 1.
            return sumall(x1 * conj(x2)).GetValue(0);
        }


        // ========= LOG =========
        public static ILRetArray<double> Log(ILInArray<double> Base, ILInArray<double> Argument) {
            // Change of base, log_b(a) = ln a / ln b, applied element-wise: Base 2 with Argument 8
            // gives ln 8 / ln 2 = 3. A base of 1 makes the denominator zero.
            return log(Argument) / log(Base);
        }
        public static ILRetArray<double> Log(double Base, ILInArray<double> Argument) {
            return log(Argument) / log(Base);
        }
        public static ILRetArray<complex> Log(ILInArray<complex> Base, ILInArray<complex> Argument) {
            return log(Argument) / log(Base);
        }
        public static ILRetArray<complex> Log(complex Base, ILInArray<complex> Argument) {
            return log(Argument) / log(Base);
        }
        /// <summary>
        /// In the mixed overloads the real logarithm is turned complex before dividing, so both
        /// operands share the complex element type.
        /// </summary>
        public static ILRetArray<complex> Log(ILInArray<double> Base, ILInArray<complex> Argument) {
            return log(Argument) / tocomplex(log(Base));
        }
        public static ILRetArray<complex> Log(double Base, ILInArray<complex> Argument) {
            return log(Argument) / tocomplex(log(Base));
        }
        public static ILRetArray<complex> Log(ILInArray<complex> Base, ILInArray<double> Argument) {
            return tocomplex(log(Argument)) / log(Base);
        }
        public static ILRetArray<complex> Log(complex Base, ILInArray<double> Argument) {
            return tocomplex(log(Argument)) / log(Base);
        }


        // ========= INVERSE =========
        public static ILRetArray<double> InverseMatrix(ILInArray<double> M) {
            // Check if M is square
            if (M.S[0] != M.S[1])
                throw new ArgumentException("Matrix must be square to be inversed.");

            ILArray<double> tempA = M.C;
            ILArray<double> tempB = eye(tempA.S[0], tempA.S[1]);
            return linsolve(tempA, tempB);
        }

        public static ILRetArray<complex> InverseMatrix(ILInArray<complex> M) {
            // Check if M is square
            if (M.S[0] != M.S[1])
                throw new ArgumentException("Matrix must be square to be inversed.");

            ILArray<complex> tempA = M.C;
            // The identity is made complex so both linsolve operands have the same element type.
            ILArray<complex> tempB = tocomplex(eye(tempA.S[0], tempA.S[1]));
            return linsolve(tempA, tempB);
        }
        // ========= OTHER =========
        public static void LLST(ref ILArray<double> mtx, ref ILArray<double> vec) {
            // Forms the normal equations by overwriting both by-ref arguments with Mᵀv and MᵀM.
            // Solving the new square system then gives the least-squares fit of the old one; a 3×2
            // mtx becomes 2×2 and a 3-element vec becomes 2 elements.
            ILArray<double> mtxt = mtx.T;
            vec = multiply(mtxt, vec);
            mtx = multiply(mtxt, mtx);
        }

    } // END OF CLASS ILBase

    public abstract class ILBaseType {
        protected ILBaseType() { }
    }

    public abstract class ILTemplateArray<T>: ILBaseType {

        /// <summary>
        /// Public and may be null; ArrayValue checks for that.
        /// </summary>
        public ILArray<T> Data;


        protected abstract string GetItemType();


        /// <summary>
        /// A null wrapper converts to a null array instead of throwing.
        /// </summary>
        public static implicit operator ILArray<T>(ILTemplateArray<T> value) {
            if (value == null) return null;
            else return value.Data;
        }

        public ILTemplateArray(ILArray<T> value) {
            Data = value;
        }
    

        public string ItemType {
            get {
                return GetItemType();
            }
        }

        /// <summary>
        /// A Real wrapper returns "Real" followed by the text of Data.Size; a null Data returns
        /// Symbols.NullValue instead.
        /// </summary>
        public string ArrayValue {
            get {
                if (Data == null)
                    return Symbols.NullValue;
                else
                    return ItemType + Data.Size.ToString();
            }
        }
    
    } // END OF CLASS ILTemplateArray<T>

    public class ILRealArray: ILTemplateArray<double> {

        
        /// <summary>
        /// Null maps to null, so a wrapper made through this conversion never holds null Data.
        /// </summary>
        public static implicit operator ILRealArray(ILArray<double> value) {
            if (value == null) return null;
            else return new ILRealArray(value);
        }

        public ILRealArray(ILArray<double> value): base(value) { }


        protected override string GetItemType() {
            return "Real";
        }
    } // END OF CLASS RealArray

    public class ILComplexArray: ILTemplateArray<complex> {

        
        public static implicit operator ILComplexArray(ILArray<complex> value) {
            if (value == null) return null ;
            else return new ILComplexArray(value);
        }

        public ILComplexArray(ILArray<complex> value): base(value) { }


        protected override string GetItemType() {
            return "Complex";
        }    
    } // END OF CLASS ComplexArray

    public class ILBooleanArray: ILTemplateArray<bool> {

        public static implicit operator ILBooleanArray(ILArray<bool> value) {
            if (value == null) return null;
            else return new ILBooleanArray(value);
        }

        public ILBooleanArray(ILArray<bool> value): base(value) { }


        protected override string GetItemType() {
            return "Boolean";
        }
    } // END OF CLASS BooleanArray

    public class ILStringArray: ILTemplateArray<string> {

        public static implicit operator ILStringArray(ILArray<string> value) {
            if (value == null) return null;
            else return new ILStringArray(value);
        }

        public ILStringArray(ILArray<string> value): base(value) { }


        protected override string GetItemType() {
            return "String";
        }
    } // END OF CLASS StringArray

    /// <summary>
    /// Pairs each scalar element type with the wrapper type that holds arrays of it.
    /// </summary>
    public static class ILTypes {
        public static readonly Type RealType            = typeof(double);
        public static readonly Type RealArrayType       = typeof(ILRealArray);
        public static readonly Type ComplexType         = typeof(complex);
        public static readonly Type ComplexArrayType    = typeof(ILComplexArray);
        public static readonly Type BooleanType         = typeof(bool);
        public static readonly Type BooleanArrayType    = typeof(ILBooleanArray);
        public static readonly Type StringType          = typeof(string);
        public static readonly Type StringArrayType     = typeof(ILStringArray);
    } // END OF CLASS ILTypes


    public enum ILValueType { Scalar, Vector }

    public enum ILLinearityType { Linear, Nonlinear }

    public enum ILEvenness { General, Even, Odd }

    public enum ILIndexing { Positive, Negative, Mixed }


    /// <summary>
    /// RT may differ from the element type, as when a complex input gives a real result.
    /// </summary>
    public delegate ILRetArray<RT> ILUnary<ET, RT>(ILInArray<ET> x);

    public delegate ILRetArray<RT> ILBinary<ET1, ET2, RT>(ILInArray<ET1> x1, ILInArray<ET2> x2);

    /// <summary>
    /// The Scalar variants take one operand as a bare element rather than an array; the first or
    /// second position is named in the delegate.
    /// </summary>
    public delegate ILRetArray<RT> ILBinary1Scalar<ET1, ET2, RT>(ET1 x1, ILInArray<ET2> x2);

    public delegate ILRetArray<RT> ILBinary2Scalar<ET1, ET2, RT>(ILInArray<ET1> x1, ET2 x2);

    /// <summary>
    /// The Mono forms keep the input element type in the result.
    /// </summary>
    public delegate ILRetArray<ET> ILUnaryMono<ET>(ILInArray<ET> x);

    public delegate ILRetArray<ET> ILBinaryMono<ET>(ILInArray<ET> x1, ILInArray<ET> x2);

    /// <summary>
    /// Matches the wrapper constructors, building a typed wrapper from a raw array.
    /// </summary>
    public delegate ILTemplateArray<ET> ILCreate<ET>(ILArray<ET> a);

} // END OF NAMESPACE ILAnalytics
