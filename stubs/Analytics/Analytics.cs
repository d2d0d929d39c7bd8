// Stands in for the outside Analytics library, which no registry serves; written from its callers
// in this project. The translator (variables, operations, formulas, derivatives), the shared
// symbols and helpers, and the Expression text type.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Analytics.Formulae;
using Analytics.Functions;
using Analytics.Operators;
using Analytics.Syntactic;
using Analytics.Variables;

namespace Analytics
{
    public enum OperatorType
    {
        Addition, Subtraction, Multiplication, Division, Power, Dot, Approximately,
        Transpose, Derivative, Negation, SquareRoot, Summation, Product, Delta, Conjugate,
        Absolute, Factorial
    }

    /// <summary>The operators and functions a translator resolves formulas against, in order.</summary>
    public class OperationSet
    {
        private readonly List<Operator> operators = new List<Operator>();
        private readonly List<Function> functions = new List<Function>();

        public List<Operator> Operators { get { return operators; } }

        public List<Function> Functions { get { return functions; } }
    }

    public static class Symbols
    {
        public const string UnitString = "1";
        public const string EulerString = "e";
        public const string Exponent = "exp";
        public const char PowerOperator = '^';
        public const string NullValue = "null";
        public const string NotDefinedSign = "";
        public const string SubscriptDigits = "₀₁₂₃₄₅₆₇₈₉";
        /// <summary>The 24 capitals Α…Ω, then the 24 small letters α…ω (no final ς).</summary>
        public const string GreekLetterrs = "ΑΒΓΔΕΖΗΘΙΚΛΜΝΞΟΠΡΣΤΥΦΧΨΩαβγδεζηθικλμνξοπρστυφχψω";
    }

    public static class Constants
    {
        /// <summary>Largest difference at which two reals count as equal (≈).</summary>
        public const double RealEqualityPrecision = 1e-10;
    }

    public static class Utilities
    {
        // Indexed by OperatorType.
        private static readonly string[] signs =
            { "+", "-", "*", "/", "^", "·", "≈", "ᵀ", "′", "-", "√", "∑", "∏", "∆", "~", "|", "!" };

        public static int SafeArrayLength(Array array)
        {
            return array == null ? 0 : array.Length;
        }

        public static bool TypeCompatible(Type target, Type source)
        {
            return target != null && source != null && target.IsAssignableFrom(source);
        }

        public static void CheckIntegerArgument(double value, string name)
        {
            if (double.IsNaN(value) || double.IsInfinity(value) || Math.Floor(value) != value)
                throw new ArgumentException("'" + name + "' needs an integer argument, not "
                    + value.ToString(CultureInfo.InvariantCulture) + ".");
        }

        public static string GetOperatorSign(OperatorType type)
        {
            return signs[(int)type];
        }

        public static string SafeToString(object value)
        {
            return value == null ? Symbols.NullValue : value.ToString();
        }

        /// <summary>The OperatorType written with this sign, as a unary or as a binary operator.</summary>
        internal static OperatorType Kind(string sign, bool unary)
        {
            for (int i = 0; i < signs.Length; i++)
                if (signs[i] == sign && (i >= (int)OperatorType.Transpose) == unary) return (OperatorType)i;
            throw new ArgumentException("Unknown operator '" + sign + "'.");
        }
    }

    public class ArgumentCountException : ArgumentException
    {
        public ArgumentCountException(int expected, int actual)
            : base("Expected " + expected + " argument(s), got " + actual + ".") { }
    }

    public class ArgumentTypeException : ArgumentException
    {
        public ArgumentTypeException(Type expected, Type actual)
            : base("Expected type " + Name(expected) + ", got " + Name(actual) + ".") { }

        internal static string Name(Type t) { return t == null ? Symbols.NullValue : t.Name; }
    }

    public class VariableValueTypeException : ArgumentException
    {
        public VariableValueTypeException(Type variableType, Type valueType)
            : base("A variable of type " + ArgumentTypeException.Name(variableType) + " cannot hold a value of type "
                + ArgumentTypeException.Name(valueType) + ".") { }
    }

    /// <summary>
    /// Formula text that joins with + - * / ^ into new text, with only the parentheses needed.
    /// As in C#, ^ binds looser than * here: e ^ p * x is e^(p*x).
    /// </summary>
    public class Expression
    {
        private readonly string text;

        private Expression(string text) { this.text = text; }

        public static implicit operator Expression(string text) { return text == null ? null : new Expression(text); }

        public static implicit operator string(Expression e) { return e == null ? null : e.text; }

        public static Expression operator +(Expression a, Expression b) { return Join(a, "+", b); }

        public static Expression operator -(Expression a, Expression b) { return Join(a, "-", b); }

        public static Expression operator *(Expression a, Expression b) { return Join(a, "*", b); }

        public static Expression operator /(Expression a, Expression b) { return Join(a, "/", b); }

        public static Expression operator ^(Expression a, Expression b) { return Join(a, "^", b); }

        public override string ToString() { return text; }

        private static Expression Join(Expression a, string sign, Expression b)
        {
            if (a == null || b == null) throw new ArgumentNullException(a == null ? "a" : "b");
            var items = new List<BaseExpression> { BaseExpression.Build(a.text), BaseExpression.Build(b.text) };
            return BaseExpression.CreateBinaryExpression(Symbols.NotDefinedSign, BinaryOperationType.NONI,
                new List<string> { sign }, items).Reconstruct();
        }
    }

    /// <summary>
    /// Holds the variables, the operation set and builds formulas from text. Names resolve to
    /// variables first, then to the constants true, false, Pi and e, then to the literal
    /// evaluators registered with Parser.
    /// </summary>
    public class Translator
    {
        protected OperationSet operations;
        private readonly Dictionary<string, Variable> variables = new Dictionary<string, Variable>();
        private readonly ReadOnlyDictionary<string, Variable> view;

        public Translator()
        {
            view = new ReadOnlyDictionary<string, Variable>(variables);
            RecreateOperations();
        }

        /// <summary>The variables by name; reading a missing name throws KeyNotFoundException.</summary>
        public IReadOnlyDictionary<string, Variable> Variables { get { return view; } }

        public void Add(Variable variable)
        {
            if (variable == null) throw new ArgumentNullException("variable");
            if (!Parser.IsName(variable.Name))
                throw new ArgumentException("'" + variable.Name + "' is not a valid variable name.");
            if (variables.ContainsKey(variable.Name))
                throw new ArgumentException("A variable named '" + variable.Name + "' exists already.");
            variables.Add(variable.Name, variable);
        }

        /// <summary>A double makes a RealVariable, any other value a ScalarVariable of its type.</summary>
        public void Add(string name, object value)
        {
            if (value == null) throw new ArgumentNullException("value");
            Add(value is double ? new RealVariable(name, (double)value) : new ScalarVariable(name, value));
        }

        public Formula BuildFormula(string text)
        {
            var node = Compile(BaseExpression.Build(text));
            return new Formula(text, node.Type, node.Eval);
        }

        /// <summary>The simplified derivative of the formula text by the named variable, as text.</summary>
        public string Derivative(string text, string variable)
        {
            if (!Parser.IsName(variable)) throw new ArgumentException("'" + variable + "' is not a valid variable name.");
            return BaseExpression.Build(text).D(variable, variables.ContainsKey).Simplify().Reconstruct();
        }

        /// <summary>Fills operations with the real scalar (double) operators and functions.</summary>
        protected virtual void RecreateOperations()
        {
            operations = new OperationSet();
            var ops = operations.Operators;
            Func<OperatorType, GenericBinaryOperation<double, double, double>, Operator> bin =
                (t, f) => new GenericRuntimeBinaryOperator<double, double, double>(t, f);
            Func<OperatorType, GenericUnaryOperation<double, double>, Operator> un =
                (t, f) => new GenericRuntimeUnaryOperator<double, double>(t, f);
            ops.Add(bin(OperatorType.Addition, (a, b) => a + b));
            ops.Add(bin(OperatorType.Subtraction, (a, b) => a - b));
            ops.Add(bin(OperatorType.Multiplication, (a, b) => a * b));
            ops.Add(bin(OperatorType.Division, (a, b) => a / b));
            ops.Add(bin(OperatorType.Power, Math.Pow));
            ops.Add(new GenericRuntimeBinaryOperator<double, double, bool>(OperatorType.Approximately,
                (a, b) => Math.Abs(a - b) <= Constants.RealEqualityPrecision));
            ops.Add(un(OperatorType.Negation, a => -a));
            ops.Add(un(OperatorType.SquareRoot, Math.Sqrt));
            ops.Add(un(OperatorType.Absolute, Math.Abs));
            ops.Add(un(OperatorType.Factorial, Factorial));

            var fs = operations.Functions;
            Action<string, Func<double, double>> fn = (n, f) => fs.Add(new RealFunction(n, f));
            fn("sin", Math.Sin); fn("cos", Math.Cos); fn("tan", Math.Tan);
            fn("sinh", Math.Sinh); fn("cosh", Math.Cosh); fn("tanh", Math.Tanh);
            fn("arcsin", Math.Asin); fn("arccos", Math.Acos); fn("arctan", Math.Atan);
            fn(Symbols.Exponent, Math.Exp); fn("ln", Math.Log); fn("lg", Math.Log10); fn("lb", Math.Log2);
            fn("sqrt", Math.Sqrt); fn("abs", Math.Abs);
            fn("sign", x => double.IsNaN(x) ? x : Math.Sign(x));
            fn("ceil", Math.Ceiling); fn("floor", Math.Floor);
            fn("round", x => Math.Round(x, MidpointRounding.AwayFromZero));
            fs.Add(new RealLogarithm());
        }

        private static double Factorial(double x)
        {
            Utilities.CheckIntegerArgument(x, "!");
            if (x < 0) throw new ArgumentException("'!' needs a non-negative argument, not " + x + ".");
            double r = 1;
            for (int i = 2; i <= x && !double.IsInfinity(r); i++) r *= i;
            return r;
        }

        // ---- formula compilation: each tree node becomes a typed closure ----

        private sealed class Node
        {
            internal readonly Type Type;
            internal readonly Func<object> Eval;

            internal Node(Type type, Func<object> eval)
            {
                Type = type ?? typeof(object);
                Eval = eval;
            }
        }

        private Node Compile(BaseExpression e)
        {
            var lit = e as LiteralExpression;
            if (lit != null) return Atom(lit.Text);
            var u = e as UnaryExpression;
            if (u != null)
            {
                var a = Compile(u.Operand);
                return u.Sign == "+" ? a : Apply(Utilities.Kind(u.Sign, true), u.Sign, a);
            }
            var f = e as FunctionExpression;
            if (f != null) return Call(f);
            var it = e as ItemExpression;
            if (it != null) return Item(it);
            var b = (BinaryOperationsExpression)e;
            var acc = Compile(b.Items[0]);
            for (int k = 0; k < b.Signs.Count; k++)
                acc = Apply(Utilities.Kind(b.Signs[k], false), b.Signs[k], acc, Compile(b.Items[k + 1]));
            return acc;
        }

        private Node Atom(string text)
        {
            double d;
            Variable v;
            object value;
            Type t;
            if (Parser.TryNumber(text, out d)) return Constant(d, typeof(double));
            if (variables.TryGetValue(text, out v)) return new Node(v.StaticType, () => v.Value);
            switch (text)
            {
                case "true": return Constant(true, typeof(bool));
                case "false": return Constant(false, typeof(bool));
                case "Pi": return Constant(Math.PI, typeof(double));
                case Symbols.EulerString: return Constant(Math.E, typeof(double));
            }
            if (Parser.TryLiteral(text, out value, out t)) return Constant(value, t);
            throw new ArgumentException("Unknown name or literal '" + text + "'.");
        }

        private static Node Constant(object value, Type type)
        {
            return new Node(type, () => value);
        }

        private Node Apply(OperatorType kind, string sign, params Node[] args)
        {
            foreach (var op in operations.Operators)
            {
                if (op == null || op.Kind != kind || !Fits(op.OperandTypes, args)) continue;
                var found = op;
                return new Node(found.ResultType, () => found.Apply(Values(args)));
            }
            var node = Reflected(kind, args);
            if (node != null) return node;
            throw new ArgumentException("No operator '" + sign + "' (" + kind + ") for " + Describe(args) + ".");
        }

        private Node Call(FunctionExpression f)
        {
            var ps = f.Parameters.Select(Compile).ToArray();
            var xs = f.Arguments.Select(Compile).ToArray();
            foreach (var fn in operations.Functions)
            {
                if (fn == null || fn.Name != f.Name || !Fits(fn.ParameterTypes, ps) || !Fits(fn.ArgumentTypes, xs)) continue;
                var found = fn;
                return new Node(found.ResultType, () => found.Apply(Values(ps), Values(xs)));
            }
            throw new ArgumentException("No function '" + f.Name + "' for parameters " + Describe(ps)
                + " and arguments " + Describe(xs) + ".");
        }

        private Node Item(ItemExpression it)
        {
            Variable v;
            if (!variables.TryGetValue(it.Name, out v)) throw new ArgumentException("Unknown variable '" + it.Name + "'.");
            var iv = v as IndexedVariable;
            if (iv == null) throw new ArgumentException("'" + it.Name + "' is not an indexed variable.");
            var xs = it.Items.Select(Compile).ToArray();
            return new Node(iv.GetItemType(Indexes(xs)), () => iv.GetItemValue(Indexes(xs)));
        }

        private static int[] Indexes(Node[] nodes)
        {
            var r = new int[nodes.Length];
            for (int i = 0; i < r.Length; i++)
            {
                double d = Convert.ToDouble(nodes[i].Eval(), CultureInfo.InvariantCulture);
                Utilities.CheckIntegerArgument(d, "[]");
                r[i] = (int)d;
            }
            return r;
        }

        private static bool Fits(Type[] types, Node[] args)
        {
            if (types == null || types.Length != args.Length) return false;
            for (int i = 0; i < args.Length; i++)
                if (!Utilities.TypeCompatible(types[i], args[i].Type)) return false;
            return true;
        }

        private static object[] Values(Node[] args)
        {
            var r = new object[args.Length];
            for (int i = 0; i < r.Length; i++) r[i] = args[i].Eval();
            return r;
        }

        private static string Describe(Node[] args)
        {
            return "(" + string.Join(", ", args.Select(a => a.Type.Name)) + ")";
        }

        /// <summary>The operands' own C# operator (op_Addition …).</summary>
        private static Node Reflected(OperatorType kind, Node[] args)
        {
            string name;
            switch (kind)
            {
                case OperatorType.Addition: name = "op_Addition"; break;
                case OperatorType.Subtraction: name = "op_Subtraction"; break;
                case OperatorType.Multiplication: name = "op_Multiply"; break;
                case OperatorType.Division: name = "op_Division"; break;
                case OperatorType.Negation: name = "op_UnaryNegation"; break;
                default: return null;
            }
            foreach (var t in args.Select(a => a.Type).Distinct())
                foreach (var m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                {
                    var ps = m.GetParameters();
                    if (m.Name != name || ps.Length != args.Length) continue;
                    bool ok = true;
                    for (int i = 0; i < args.Length && ok; i++)
                        ok = ps[i].ParameterType.IsAssignableFrom(args[i].Type);
                    if (!ok) continue;
                    var method = m;
                    return new Node(m.ReturnType, () => Invoke(method, Values(args)));
                }
            return null;
        }

        private static object Invoke(MethodInfo m, object[] args)
        {
            return m.Invoke(null, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}

namespace Analytics.Formulae
{
    /// <summary>A built formula; Calculate reads the variables' current values.</summary>
    public class Formula
    {
        private readonly string text;
        private readonly Type type;
        private readonly Func<object> eval;

        internal Formula(string text, Type type, Func<object> eval)
        {
            this.text = text;
            this.type = type;
            this.eval = eval;
        }

        public Type ResultType { get { return type; } }

        public object Calculate() { return eval(); }

        public override string ToString() { return text; }
    }
}

namespace NRTE
{
    public static class ClassFinder
    {
        /// <summary>A new instance through the public parameterless constructor.</summary>
        public static object InstantiateClass(Type type)
        {
            if (type == null) throw new ArgumentNullException("type");
            var ctor = type.IsAbstract ? null : type.GetConstructor(Type.EmptyTypes);
            if (ctor == null) throw new ArgumentException("Cannot instantiate " + type.FullName + ".");
            return ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}

// Namespaces the callers import; a namespace reaches other assemblies only through a type in it.
namespace Analytics.Symbolics { internal static class Anchor { } }
namespace Analytics.Symbolics.Rules { internal static class Anchor { } }
namespace Analytics.Symbolics.Values { internal static class Anchor { } }
namespace Analytics.Expressions { internal static class Anchor { } }
namespace Analytics.DataStructures { internal static class Anchor { } }
namespace Analytics.Exceptions { internal static class Anchor { } }
