// Stands in for the outside Analytics library, which no registry serves; written from its callers
// in this project. Operators, functions and variables that formulas are built from.
using System;

namespace Analytics.Operators
{
    public delegate R GenericUnaryOperation<T, R>(T operand);

    public delegate R GenericBinaryOperation<T1, T2, R>(T1 operand1, T2 operand2);

    /// <summary>
    /// One operator for one OperatorType and fixed operand types; a formula takes the first
    /// registered operator whose operand types accept the operands' static types.
    /// </summary>
    public abstract class Operator
    {
        internal Operator() { }

        internal abstract OperatorType Kind { get; }

        internal abstract Type[] OperandTypes { get; }

        internal abstract object Apply(object[] operands);

        internal Type ResultType { get { return GetReturnType() ?? typeof(object); } }

        protected abstract Type GetReturnType();
    }

    public abstract class UnaryOperator : Operator
    {
        internal UnaryOperator() { }

        protected abstract Type GetOperandType();

        protected abstract object Operation(object operand);

        internal override Type[] OperandTypes { get { return new[] { GetOperandType() }; } }

        internal override object Apply(object[] operands) { return Operation(operands[0]); }
    }

    public abstract class BinaryOperator : Operator
    {
        internal BinaryOperator() { }

        protected abstract Type GetOperand1Type();

        protected abstract Type GetOperand2Type();

        protected abstract object Operation(object operand1, object operand2);

        internal override Type[] OperandTypes { get { return new[] { GetOperand1Type(), GetOperand2Type() }; } }

        internal override object Apply(object[] operands) { return Operation(operands[0], operands[1]); }
    }

    /// <summary>a^b on object-typed operands; subclasses give the types and the operation.</summary>
    public abstract class PowerOperator : BinaryOperator
    {
        internal override OperatorType Kind { get { return OperatorType.Power; } }
    }

    /// <summary>~a (conjugate).</summary>
    public abstract class TildeOperator : UnaryOperator
    {
        internal override OperatorType Kind { get { return OperatorType.Conjugate; } }
    }

    /// <summary>|a|.</summary>
    public abstract class AbsoluteOperator : UnaryOperator
    {
        internal override OperatorType Kind { get { return OperatorType.Absolute; } }
    }

    public abstract class GenericUnaryOperator<T, R> : UnaryOperator
    {
        internal GenericUnaryOperator() { }

        protected abstract R TypedOperation(T operand);

        protected override Type GetOperandType() { return typeof(T); }

        protected override Type GetReturnType() { return typeof(R); }

        protected override object Operation(object operand) { return TypedOperation((T)operand); }
    }

    public abstract class GenericBinaryOperator<T1, T2, R> : BinaryOperator
    {
        internal GenericBinaryOperator() { }

        protected abstract R TypedOperation(T1 operand1, T2 operand2);

        protected override Type GetOperand1Type() { return typeof(T1); }

        protected override Type GetOperand2Type() { return typeof(T2); }

        protected override Type GetReturnType() { return typeof(R); }

        protected override object Operation(object operand1, object operand2)
        {
            return TypedOperation((T1)operand1, (T2)operand2);
        }
    }

    public abstract class GenericDivideOperator<T1, T2, R> : GenericBinaryOperator<T1, T2, R>
    {
        internal override OperatorType Kind { get { return OperatorType.Division; } }
    }

    public abstract class GenericMultiplyOperator<T1, T2, R> : GenericBinaryOperator<T1, T2, R>
    {
        internal override OperatorType Kind { get { return OperatorType.Multiplication; } }
    }

    public abstract class GenericPowerOperator<T1, T2, R> : GenericBinaryOperator<T1, T2, R>
    {
        internal override OperatorType Kind { get { return OperatorType.Power; } }
    }

    public abstract class GenericDotOperator<T1, T2, R> : GenericBinaryOperator<T1, T2, R>
    {
        internal override OperatorType Kind { get { return OperatorType.Dot; } }
    }

    public abstract class GenericApproximatelyOperator<T1, T2> : GenericBinaryOperator<T1, T2, bool>
    {
        internal override OperatorType Kind { get { return OperatorType.Approximately; } }
    }

    public abstract class GenericDeltaOperator<T, R> : GenericUnaryOperator<T, R>
    {
        internal override OperatorType Kind { get { return OperatorType.Delta; } }
    }

    public abstract class GenericDerivativeOperator<T, R> : GenericUnaryOperator<T, R>
    {
        internal override OperatorType Kind { get { return OperatorType.Derivative; } }
    }

    public abstract class GenericFactorialOperator<T, R> : GenericUnaryOperator<T, R>
    {
        internal override OperatorType Kind { get { return OperatorType.Factorial; } }
    }

    public abstract class GenericSquareRootOperator<T, R> : GenericUnaryOperator<T, R>
    {
        internal override OperatorType Kind { get { return OperatorType.SquareRoot; } }
    }

    /// <summary>A unary operator of any OperatorType whose operation is a delegate.</summary>
    public class GenericRuntimeUnaryOperator<T, R> : GenericUnaryOperator<T, R>
    {
        private readonly OperatorType kind;
        private readonly GenericUnaryOperation<T, R> operation;

        public GenericRuntimeUnaryOperator(OperatorType type, GenericUnaryOperation<T, R> operation)
        {
            if (operation == null) throw new ArgumentNullException("operation");
            kind = type;
            this.operation = operation;
        }

        internal override OperatorType Kind { get { return kind; } }

        protected override R TypedOperation(T operand) { return operation(operand); }
    }

    /// <summary>A binary operator of any OperatorType whose operation is a delegate.</summary>
    public class GenericRuntimeBinaryOperator<T1, T2, R> : GenericBinaryOperator<T1, T2, R>
    {
        private readonly OperatorType kind;
        private readonly GenericBinaryOperation<T1, T2, R> operation;

        public GenericRuntimeBinaryOperator(OperatorType type, GenericBinaryOperation<T1, T2, R> operation)
        {
            if (operation == null) throw new ArgumentNullException("operation");
            kind = type;
            this.operation = operation;
        }

        internal override OperatorType Kind { get { return kind; } }

        protected override R TypedOperation(T1 operand1, T2 operand2) { return operation(operand1, operand2); }
    }
}

namespace Analytics.Functions
{
    /// <summary>
    /// A named function, written name(args) or name{parameters}(args); a formula takes the first
    /// registered one with that name whose parameter and argument types fit.
    /// </summary>
    public abstract class Function
    {
        internal Function() { }

        public string Name { get { return GetName(); } }

        protected abstract string GetName();

        internal abstract Type[] ParameterTypes { get; }

        internal abstract Type[] ArgumentTypes { get; }

        internal abstract Type ResultType { get; }

        internal abstract object Apply(object[] parameters, object[] arguments);
    }

    /// <summary>f(x).</summary>
    public abstract class GenericSimpleFunction<T, R> : Function
    {
        protected abstract R Func(T x);

        internal override Type[] ParameterTypes { get { return Type.EmptyTypes; } }

        internal override Type[] ArgumentTypes { get { return new[] { typeof(T) }; } }

        internal override Type ResultType { get { return typeof(R); } }

        internal override object Apply(object[] parameters, object[] arguments) { return Func((T)arguments[0]); }
    }

    /// <summary>f(x1, x2).</summary>
    public abstract class GenericBinaryFunction<T1, T2, R> : Function
    {
        protected abstract R Func(T1 x1, T2 x2);

        internal override Type[] ParameterTypes { get { return Type.EmptyTypes; } }

        internal override Type[] ArgumentTypes { get { return new[] { typeof(T1), typeof(T2) }; } }

        internal override Type ResultType { get { return typeof(R); } }

        internal override object Apply(object[] parameters, object[] arguments)
        {
            return Func((T1)arguments[0], (T2)arguments[1]);
        }
    }

    /// <summary>f{p}(x).</summary>
    public abstract class GenericParametricFunction<P, T, R> : Function
    {
        protected abstract R Func(P p, T x);

        internal override Type[] ParameterTypes { get { return new[] { typeof(P) }; } }

        internal override Type[] ArgumentTypes { get { return new[] { typeof(T) }; } }

        internal override Type ResultType { get { return typeof(R); } }

        internal override object Apply(object[] parameters, object[] arguments)
        {
            return Func((P)parameters[0], (T)arguments[0]);
        }
    }

    /// <summary>f{p1,p2}(x).</summary>
    public abstract class GenericBiparametricFunction<P1, P2, T, R> : Function
    {
        protected abstract R Func(P1 p1, P2 p2, T x);

        internal override Type[] ParameterTypes { get { return new[] { typeof(P1), typeof(P2) }; } }

        internal override Type[] ArgumentTypes { get { return new[] { typeof(T) }; } }

        internal override Type ResultType { get { return typeof(R); } }

        internal override object Apply(object[] parameters, object[] arguments)
        {
            return Func((P1)parameters[0], (P2)parameters[1], (T)arguments[0]);
        }
    }

    /// <summary>The base real functions of every translator.</summary>
    internal sealed class RealFunction : GenericSimpleFunction<double, double>
    {
        private readonly string name;
        private readonly Func<double, double> f;

        internal RealFunction(string name, Func<double, double> f)
        {
            this.name = name;
            this.f = f;
        }

        protected override string GetName() { return name; }

        protected override double Func(double x) { return f(x); }
    }

    /// <summary>log{b}(x), the logarithm of x to the base b.</summary>
    internal sealed class RealLogarithm : GenericParametricFunction<double, double, double>
    {
        protected override string GetName() { return "log"; }

        protected override double Func(double p, double x) { return Math.Log(x) / Math.Log(p); }
    }
}

namespace Analytics.Variables
{
    /// <summary>A named value that formulas read each time they are calculated.</summary>
    public abstract class Variable
    {
        private readonly string name;
        private object stored;

        protected Variable(string aName, object value)
        {
            name = aName;
            SetValue(value);
        }

        public string Name { get { return name; } }

        public object Value
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }

        public abstract object Default();

        /// <summary>The static type that formulas see for this variable.</summary>
        protected abstract Type GetValueType();

        internal Type StaticType { get { return GetValueType() ?? typeof(object); } }

        protected virtual object GetValue() { return stored; }

        protected virtual void SetValue(object value) { stored = value; }

        protected virtual string TypeToString()
        {
            var t = GetValueType();
            return t == null ? Symbols.NullValue : t.Name;
        }

        protected virtual string ValueToString() { return Utilities.SafeToString(GetValue()); }

        public override string ToString() { return Name + " = " + ValueToString(); }
    }

    /// <summary>
    /// Holds one value of one type: the type that GetValueType gives, or else the type of the
    /// first value stored. Null stores Default(); a value of another type throws.
    /// </summary>
    public class ScalarVariable : Variable
    {
        public ScalarVariable(string aName, object value) : base(aName, value) { }

        public override object Default() { return null; }

        protected override Type GetValueType()
        {
            var v = base.GetValue();
            return v == null ? typeof(object) : v.GetType();
        }

        protected override void SetValue(object value)
        {
            var varType = GetValueType();
            if (value == null) value = Default();
            if (value != null && varType != typeof(object) && !Utilities.TypeCompatible(varType, value.GetType()))
                throw new VariableValueTypeException(varType, value.GetType());
            base.SetValue(value);
        }
    }

    /// <summary>A real (double) scalar, 0 unless given.</summary>
    public class RealVariable : ScalarVariable
    {
        public RealVariable(string aName) : this(aName, 0.0) { }

        public RealVariable(string aName, double value) : base(aName, value) { }

        public override object Default() { return 0.0; }

        protected override Type GetValueType() { return typeof(double); }
    }

    /// <summary>
    /// A variable whose items a formula reads as name[i] or name[i,j]; a negative index asks for
    /// a slice where GetSlicingImplemented says so.
    /// </summary>
    public abstract class IndexedVariable : Variable
    {
        protected IndexedVariable(string aName, object value) : base(aName, value) { }

        protected abstract Type GetBaseType();

        protected abstract int GetIndexCount();

        protected abstract bool GetSlicingImplemented();

        public abstract Type GetItemType(int[] indexes);

        public abstract object GetItemValue(int[] indexes);
    }
}
