// Stands in for the outside Analytics library, which no registry serves; written from its callers
// in this project. One expression tree for parsing, printing, simplifying and differentiating
// formula text, with the parser and the text builders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Analytics.Syntactic
{
    public delegate bool LiteralChecker(string literal);

    public delegate object LiteralEvaluator(string literal, out Type type);

    /// <summary>The kind of a chain of binary operations; NONI takes it from the signs.</summary>
    public enum BinaryOperationType { NONI, Additive, Multiplicative, Power, Relational }

    /// <summary>
    /// Formula syntax, loosest first: a≈b; a+b a-b; a*b a/b a·b; prefix -a √a ∑a ∏a ∆a ~a;
    /// a^b (right-associative, its right operand may carry a prefix); postfix a′ aᵀ a!; then
    /// (a), |a|, numbers, names, f(a,b), f{p}(x), f{p1,p2}(x) and A[i,j].
    /// </summary>
    public static class Parser
    {
        private static readonly List<Tuple<LiteralChecker, LiteralEvaluator>> evaluators =
            new List<Tuple<LiteralChecker, LiteralEvaluator>>();

        /// <summary>Literals that are neither numbers nor variables go to these, in order.</summary>
        public static void RegisterLiteralEvaluator(LiteralChecker checker, LiteralEvaluator evaluator)
        {
            if (checker == null || evaluator == null) throw new ArgumentNullException(checker == null ? "checker" : "evaluator");
            lock (evaluators)
                if (!evaluators.Exists(p => p.Item1.Equals(checker) && p.Item2.Equals(evaluator)))
                    evaluators.Add(Tuple.Create(checker, evaluator));
        }

        public static bool IsReal(string value, CultureInfo culture, ref double x)
        {
            double d;
            if (string.IsNullOrWhiteSpace(value)
                || !double.TryParse(value, NumberStyles.Float, culture ?? CultureInfo.InvariantCulture, out d)) return false;
            x = d;
            return true;
        }

        /// <summary>Whether the + or - at index is the sign of an exponent, as in 1e+5.</summary>
        public static bool IsExponentSign(string value, int index)
        {
            if (value == null || index < 2 || index >= value.Length || (value[index] != '+' && value[index] != '-')) return false;
            char e = value[index - 1], d = value[index - 2];
            return (e == 'e' || e == 'E') && (IsDigit(d) || d == '.');
        }

        internal static bool TryLiteral(string text, out object value, out Type type)
        {
            Tuple<LiteralChecker, LiteralEvaluator>[] list;
            lock (evaluators) list = evaluators.ToArray();
            foreach (var p in list)
                if (p.Item1(text))
                {
                    value = p.Item2(text, out type);
                    if (type != null) return true;
                }
            value = null;
            type = null;
            return false;
        }

        internal static bool TryNumber(string text, out double v)
        {
            v = 0;
            if (string.IsNullOrEmpty(text)) return false;
            int i = text[0] == '-' || text[0] == '+' ? 1 : 0;
            return i < text.Length && (IsDigit(text[i]) || text[i] == '.')
                && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
        }

        internal static bool IsName(string s)
        {
            return !string.IsNullOrEmpty(s) && IsNameStart(s[0]) && s.All(IsNameChar);
        }

        private static bool IsDigit(char c) { return c >= '0' && c <= '9'; }

        private static bool IsNameStart(char c) { return char.IsLetter(c) && c != 'ᵀ'; }

        private static bool IsNameChar(char c)
        {
            return IsNameStart(c) || char.IsDigit(c) || (c >= '₀' && c <= '₉') || c == '_';
        }

        internal static BaseExpression Parse(string text)
        {
            if (text == null) throw new ArgumentNullException("text");
            var r = new Reader(text);
            var e = r.Relational();
            if (r.More) throw r.Error("unexpected '" + r.Current + "'");
            return e;
        }

        private sealed class Reader
        {
            private readonly string s;
            private int p;

            internal Reader(string text) { s = text; }

            internal bool More { get { return At(null); } }

            internal char Current { get { return s[p]; } }

            internal ArgumentException Error(string what)
            {
                return new ArgumentException("Syntax error at position " + p + " in '" + s + "': " + what + ".");
            }

            // Skips blanks; then whether a character is left (chars null) or it is one of chars.
            private bool At(string chars)
            {
                while (p < s.Length && char.IsWhiteSpace(s[p])) p++;
                return p < s.Length && (chars == null || chars.IndexOf(s[p]) >= 0);
            }

            private string Take() { return s[p++].ToString(); }

            private void Expect(char c)
            {
                if (!At(c.ToString())) throw Error("'" + c + "' expected");
                p++;
            }

            internal BaseExpression Relational() { return Chain("≈", Additive); }

            private BaseExpression Additive() { return Chain("+-", Multiplicative); }

            private BaseExpression Multiplicative() { return Chain("*/·", Prefix); }

            private BaseExpression Chain(string ops, Func<BaseExpression> next)
            {
                var items = new List<BaseExpression> { next() };
                var signs = new List<string>();
                while (At(ops))
                {
                    signs.Add(Take());
                    items.Add(next());
                }
                return BaseExpression.CreateBinaryExpression("", BinaryOperationType.NONI, signs, items);
            }

            private BaseExpression Prefix()
            {
                if (At("+")) { p++; return Prefix(); }
                if (At("-√∑∏∆~")) return new UnaryExpression(Take(), Prefix(), false);
                var b = Postfix();
                if (!At("^")) return b;
                p++;
                return BaseExpression.Chain("^", b, Prefix());
            }

            private BaseExpression Postfix()
            {
                var e = Primary();
                while (At("′ᵀ!")) e = new UnaryExpression(Take(), e, true);
                return e;
            }

            private BaseExpression Primary()
            {
                if (!At(null)) throw Error("operand expected");
                char c = s[p];
                BaseExpression e;
                if (c == '(' || c == '|')
                {
                    p++;
                    e = Relational();
                    Expect(c == '(' ? ')' : '|');
                    return c == '(' ? e : new UnaryExpression("|", e, false);
                }
                int start = p;
                if (IsDigit(c) || (c == '.' && p + 1 < s.Length && IsDigit(s[p + 1])))
                {
                    while (p < s.Length && IsDigit(s[p])) p++;
                    if (p < s.Length && s[p] == '.') for (p++; p < s.Length && IsDigit(s[p]); p++) { }
                    if (p < s.Length && (s[p] == 'e' || s[p] == 'E'))
                    {
                        int q = p + 1;
                        if (q < s.Length && (s[q] == '+' || s[q] == '-')) q++;
                        if (q < s.Length && IsDigit(s[q])) for (p = q; p < s.Length && IsDigit(s[p]); p++) { }
                    }
                    // A number run on into letters, as 3i, is a literal for the registered evaluators.
                    while (p < s.Length && IsNameChar(s[p])) p++;
                    return new LiteralExpression(s.Substring(start, p - start));
                }
                if (!IsNameStart(c)) throw Error("unexpected '" + c + "'");
                while (p < s.Length && IsNameChar(s[p])) p++;
                string name = s.Substring(start, p - start);
                if (At("{"))
                {
                    p++;
                    var pars = List('}');
                    Expect('(');
                    return new FunctionExpression(name, pars.Count, pars.Concat(List(')')));
                }
                if (At("(")) { p++; return new FunctionExpression(name, 0, List(')')); }
                if (At("[")) { p++; return new ItemExpression(name, List(']')); }
                return new LiteralExpression(name);
            }

            private List<BaseExpression> List(char close)
            {
                var list = new List<BaseExpression>();
                if (!At(close.ToString()))
                    while (true)
                    {
                        list.Add(Relational());
                        if (!At(",")) break;
                        p++;
                    }
                Expect(close);
                return list;
            }
        }
    }

    public static class Builder
    {
        /// <summary>name[i,j].</summary>
        public static string BuildArrayItem(string name, List<string> indexes)
        {
            return name + "[" + string.Join(",", indexes ?? new List<string>()) + "]";
        }

        /// <summary>name(args), or name{parameters}(args) when there are parameters.</summary>
        public static string BuildFunction(string name, List<string> parameters, List<string> arguments)
        {
            string ps = parameters == null || parameters.Count == 0 ? "" : "{" + string.Join(",", parameters) + "}";
            return name + ps + "(" + string.Join(",", arguments ?? new List<string>()) + ")";
        }
    }

    /// <summary>A node of a formula tree. Trees print back to text that parses to the same tree.</summary>
    public abstract class BaseExpression
    {
        // Binding strength, loosest first; printing wraps an operand weaker than its place needs.
        internal const int PRel = 1, PSum = 2, PProd = 3, PPre = 4, PPow = 5, PPost = 6, PAtom = 7;

        internal BaseExpression() { }

        internal abstract int Precedence { get; }

        /// <summary>Formula text with only the parentheses needed.</summary>
        public abstract string Reconstruct();

        /// <summary>
        /// A simplified copy: constants folded, *1, +0 and ^1 dropped, x*0 and 0/x to 0, x^0 to 1,
        /// unary minus pulled into products and sums.
        /// </summary>
        public virtual BaseExpression Simplify() { return this; }

        internal abstract BaseExpression Clone();

        internal virtual bool DependsOn(string v) { return false; }

        // Only called when the node depends on v.
        internal abstract BaseExpression Derive(string v, Func<string, bool> isVariable);

        /// <summary>The derivative by v, unsimplified; isVariable tells variables from constants such as e.</summary>
        internal BaseExpression D(string v, Func<string, bool> isVariable)
        {
            return DependsOn(v) ? Derive(v, isVariable) : Number(0);
        }

        public override string ToString() { return Reconstruct(); }

        public static BaseExpression Build(string text) { return Parser.Parse(text); }

        /// <summary>
        /// items joined by signs (signs[k] between items[k] and items[k+1]), all of one kind; a
        /// leading sign "-" negates the whole, "" or "+" leaves it.
        /// </summary>
        public static BaseExpression CreateBinaryExpression(string sign, BinaryOperationType type, List<string> signs,
            List<BaseExpression> items)
        {
            if (items == null || items.Count == 0 || items.Contains(null))
                throw new ArgumentException("A binary expression needs operands.");
            signs = signs ?? new List<string>();
            if (signs.Count != items.Count - 1)
                throw new ArgumentException("Each pair of neighbouring operands needs one sign.",
                    new ArgumentCountException(items.Count - 1, signs.Count));
            foreach (var s in signs)
            {
                var k = s == "+" || s == "-" ? BinaryOperationType.Additive
                    : s == "*" || s == "/" || s == "·" ? BinaryOperationType.Multiplicative
                    : s == "^" ? BinaryOperationType.Power
                    : s == "≈" ? BinaryOperationType.Relational
                    : throw new ArgumentException("Unknown binary operator '" + s + "'.");
                if (type == BinaryOperationType.NONI) type = k;
                else if (type != k) throw new ArgumentException("'" + s + "' does not belong in a " + type + " expression.");
            }
            var e = items[items.Count - 1];
            if (type == BinaryOperationType.Power)
                for (int i = items.Count - 2; i >= 0; i--)
                    e = new BinaryOperationsExpression(type, new[] { "^" }, new[] { items[i], e });
            else if (items.Count > 1) e = BinaryOperationsExpression.Make(type, signs, items);
            if (sign == "-") return new UnaryExpression("-", e, false);
            if (string.IsNullOrEmpty(sign) || sign == "+") return e;
            throw new ArgumentException("Unknown leading sign '" + sign + "'.");
        }

        internal static string Wrap(BaseExpression e, int min)
        {
            return e.Precedence < min ? "(" + e.Reconstruct() + ")" : e.Reconstruct();
        }

        internal static LiteralExpression Number(double v)
        {
            return new LiteralExpression((v + 0.0).ToString("R", CultureInfo.InvariantCulture));
        }

        internal static bool IsNumber(BaseExpression e, out double v)
        {
            var u = e as UnaryExpression;
            if (u != null && u.Sign == "-" && IsNumber(u.Operand, out v)) { v = -v; return true; }
            var l = e as LiteralExpression;
            v = 0;
            return l != null && Parser.TryNumber(l.Text, out v);
        }

        internal static bool IsNumber(BaseExpression e, double value)
        {
            double v;
            return IsNumber(e, out v) && v == value;
        }

        internal static BaseExpression Chain(string sign, params BaseExpression[] items)
        {
            return CreateBinaryExpression("", BinaryOperationType.NONI,
                Enumerable.Repeat(sign, items.Length - 1).ToList(), items.ToList());
        }

        internal static BaseExpression Neg(BaseExpression e) { return new UnaryExpression("-", e, false); }

        internal static bool IsNegation(BaseExpression e)
        {
            var u = e as UnaryExpression;
            return u != null && u.Sign == "-";
        }

        internal static BaseExpression Call(string name, params BaseExpression[] args)
        {
            return new FunctionExpression(name, 0, args);
        }
    }

    /// <summary>A number, a name or another literal token (such as 3i), kept as written.</summary>
    public class LiteralExpression : BaseExpression
    {
        internal readonly string Text;

        public LiteralExpression(string literal)
        {
            if (string.IsNullOrWhiteSpace(literal)) throw new ArgumentException("Empty literal.");
            Text = literal.Trim();
        }

        internal override int Precedence { get { return Text[0] == '-' || Text[0] == '+' ? PPre : PAtom; } }

        public override string Reconstruct() { return Text; }

        internal override BaseExpression Clone() { return new LiteralExpression(Text); }

        internal override bool DependsOn(string v) { return Text == v; }

        internal override BaseExpression Derive(string v, Func<string, bool> isVariable) { return Number(1); }
    }

    /// <summary>A node with sub-expressions.</summary>
    public abstract class StructuredExpression : BaseExpression
    {
        internal readonly List<BaseExpression> Items;

        internal StructuredExpression(IEnumerable<BaseExpression> items) { Items = items.ToList(); }

        internal override bool DependsOn(string v) { return Items.Exists(e => e.DependsOn(v)); }

        /// <summary>
        /// Replaces, in place, every occurrence of the plain name in the list and in the items'
        /// sub-expressions with a copy of replacement; returns how many it replaced.
        /// </summary>
        public static int ReplaceInList(List<BaseExpression> list, string name, BaseExpression replacement)
        {
            if (list == null) return 0;
            int count = 0;
            for (int i = 0; i < list.Count; i++)
            {
                var lit = list[i] as LiteralExpression;
                var s = list[i] as StructuredExpression;
                if (lit != null && lit.Text == name)
                {
                    list[i] = replacement.Clone();
                    count++;
                }
                else if (s != null) count += ReplaceInList(s.Items, name, replacement);
            }
            return count;
        }

        internal List<BaseExpression> Simplified() { return Items.Select(e => e.Simplify()).ToList(); }
    }

    /// <summary>Prefix -a √a ∑a ∏a ∆a ~a, postfix a′ aᵀ a!, and |a|.</summary>
    internal sealed class UnaryExpression : StructuredExpression
    {
        internal readonly string Sign;
        internal readonly bool Postfix;

        internal UnaryExpression(string sign, BaseExpression operand, bool postfix) : base(new[] { operand })
        {
            Sign = sign;
            Postfix = postfix;
        }

        internal BaseExpression Operand { get { return Items[0]; } }

        internal override int Precedence { get { return Sign == "|" ? PAtom : Postfix ? PPost : PPre; } }

        public override string Reconstruct()
        {
            if (Sign == "|") return "|" + Operand.Reconstruct() + "|";
            return Postfix ? Wrap(Operand, PPost) + Sign : Sign + Wrap(Operand, PPre);
        }

        internal override BaseExpression Clone() { return new UnaryExpression(Sign, Operand.Clone(), Postfix); }

        public override BaseExpression Simplify()
        {
            var a = Operand.Simplify();
            double v;
            if (Sign != "-") return new UnaryExpression(Sign, a, Postfix);
            if (IsNumber(a, out v)) return Number(-v);
            var u = a as UnaryExpression;
            if (u != null && u.Sign == "-") return u.Operand;
            var p = a as ProductExpression;
            if (p != null && p.IsPlain)
                return new ProductExpression(new[] { "*" }.Concat(p.Signs), new[] { Number(-1) }.Concat(p.Items)).Simplify();
            return Neg(a);
        }

        internal override BaseExpression Derive(string v, Func<string, bool> isVariable)
        {
            var d = Operand.D(v, isVariable);
            switch (Sign)
            {
                case "-": return Neg(d);
                case "|": return Chain("*", Call("sign", Operand), d);
                case "√": return Chain("/", d, Chain("*", Number(2), this));
            }
            throw new NotSupportedException("No derivative rule for the operator '" + Sign + "'.");
        }
    }

    /// <summary>name(args) or name{parameters}(args); Items holds the parameters, then the arguments.</summary>
    internal sealed class FunctionExpression : StructuredExpression
    {
        internal readonly string Name;
        internal readonly int ParameterCount;

        internal FunctionExpression(string name, int parameterCount, IEnumerable<BaseExpression> items) : base(items)
        {
            Name = name;
            ParameterCount = parameterCount;
        }

        internal IEnumerable<BaseExpression> Parameters { get { return Items.Take(ParameterCount); } }

        internal IEnumerable<BaseExpression> Arguments { get { return Items.Skip(ParameterCount); } }

        internal override int Precedence { get { return PAtom; } }

        public override string Reconstruct()
        {
            return Builder.BuildFunction(Name, Parameters.Select(e => e.Reconstruct()).ToList(),
                Arguments.Select(e => e.Reconstruct()).ToList());
        }

        internal override BaseExpression Clone()
        {
            return new FunctionExpression(Name, ParameterCount, Items.Select(e => e.Clone()));
        }

        public override BaseExpression Simplify() { return new FunctionExpression(Name, ParameterCount, Simplified()); }

        internal override BaseExpression Derive(string v, Func<string, bool> isVariable)
        {
            bool log = Items.Count == 2 && ParameterCount == 1 && Name == "log";
            if (!log && (Items.Count != 1 || ParameterCount != 0))
                throw new NotSupportedException("No derivative rule for the function '" + Name + "'.");
            var u = Items[Items.Count - 1];
            var du = u.D(v, isVariable);
            if (log)
            {
                var b = Items[0];
                if (!b.DependsOn(v)) return Chain("/", du, Chain("*", u, Call("ln", b)));
                return Chain("/", Call("ln", u), Call("ln", b)).D(v, isVariable);
            }
            BaseExpression one = Number(1), two = Number(2);
            switch (Name)
            {
                case "sin": return Chain("*", Call("cos", u), du);
                case "cos": return Neg(Chain("*", Call("sin", u), du));
                case "tan": return Chain("/", du, Chain("^", Call("cos", u), two));
                case "sinh": return Chain("*", Call("cosh", u), du);
                case "cosh": return Chain("*", Call("sinh", u), du);
                case "tanh": return Chain("/", du, Chain("^", Call("cosh", u), two));
                case "arcsin": return Chain("/", du, Call("sqrt", Chain("-", one, Chain("^", u, two))));
                case "arccos": return Neg(Chain("/", du, Call("sqrt", Chain("-", one, Chain("^", u, two)))));
                case "arctan": return Chain("/", du, Chain("+", one, Chain("^", u, two)));
                case Symbols.Exponent: return Chain("*", this, du);
                case "ln": return Chain("/", du, u);
                case "lg": return Chain("/", du, Chain("*", u, Call("ln", Number(10))));
                case "lb": return Chain("/", du, Chain("*", u, Call("ln", two)));
                case "sqrt": return Chain("/", du, Chain("*", two, this));
                case "abs": return Chain("*", Call("sign", u), du);
            }
            throw new NotSupportedException("No derivative rule for the function '" + Name + "'.");
        }
    }

    /// <summary>name[i] or name[i,j]; Items holds the index expressions.</summary>
    internal sealed class ItemExpression : StructuredExpression
    {
        internal readonly string Name;

        internal ItemExpression(string name, IEnumerable<BaseExpression> indexes) : base(indexes) { Name = name; }

        internal override int Precedence { get { return PAtom; } }

        public override string Reconstruct()
        {
            return Builder.BuildArrayItem(Name, Items.Select(e => e.Reconstruct()).ToList());
        }

        internal override BaseExpression Clone() { return new ItemExpression(Name, Items.Select(e => e.Clone())); }

        public override BaseExpression Simplify() { return new ItemExpression(Name, Simplified()); }

        internal override bool DependsOn(string v) { return Name == v || base.DependsOn(v); }

        internal override BaseExpression Derive(string v, Func<string, bool> isVariable)
        {
            throw new NotSupportedException("Cannot differentiate the item " + Reconstruct() + " by '" + v + "'.");
        }
    }

    /// <summary>Operands of one kind joined by signs: a+b-c, a≈b, or a^b (always two operands).</summary>
    public class BinaryOperationsExpression : StructuredExpression
    {
        internal readonly BinaryOperationType Type;
        internal readonly List<string> Signs;

        internal BinaryOperationsExpression(BinaryOperationType type, IEnumerable<string> signs, IEnumerable<BaseExpression> items)
            : base(items)
        {
            Type = type;
            Signs = signs.ToList();
        }

        internal static BinaryOperationsExpression Make(BinaryOperationType type, IEnumerable<string> signs,
            IEnumerable<BaseExpression> items)
        {
            return type == BinaryOperationType.Multiplicative
                ? new ProductExpression(signs, items) : new BinaryOperationsExpression(type, signs, items);
        }

        /// <summary>The items joined by the binary operator sign.</summary>
        public static BaseExpression MakeBinary(List<BaseExpression> items, string sign)
        {
            var signs = Enumerable.Repeat(sign, items == null ? 0 : Math.Max(0, items.Count - 1)).ToList();
            return CreateBinaryExpression(Symbols.NotDefinedSign, BinaryOperationType.NONI, signs, items);
        }

        internal override int Precedence
        {
            get
            {
                switch (Type)
                {
                    case BinaryOperationType.Relational: return PRel;
                    case BinaryOperationType.Additive: return PSum;
                    case BinaryOperationType.Multiplicative: return PProd;
                    default: return PPow;
                }
            }
        }

        public override string Reconstruct()
        {
            bool power = Type == BinaryOperationType.Power;
            var sb = new StringBuilder(Wrap(Items[0], power ? PPost : Precedence));
            for (int k = 0; k < Signs.Count; k++)
            {
                var next = Items[k + 1];
                var chain = next as BinaryOperationsExpression;
                int min = power ? PPow : Precedence + 1;
                // a+(b-c) and a*(b*c) need no parentheses.
                if (chain != null && chain.Type == Type
                    && ((Signs[k] == "+" && Type == BinaryOperationType.Additive) || (Signs[k] == "*" && chain.Signs.All(s => s == "*"))))
                    min = Precedence;
                sb.Append(Signs[k]).Append(Wrap(next, min));
            }
            return sb.ToString();
        }

        internal override BaseExpression Clone() { return Make(Type, Signs, Items.Select(e => e.Clone())); }

        public override BaseExpression Simplify()
        {
            if (Type == BinaryOperationType.Additive) return SimplifySum();
            var items = Simplified();
            if (Type != BinaryOperationType.Power) return Make(Type, Signs, items);
            BaseExpression b = items[0], x = items[1];
            double bv, xv;
            bool bn = IsNumber(b, out bv), xn = IsNumber(x, out xv);
            if (xn && xv == 0) return Number(1);
            if (xn && xv == 1) return b;
            if (bn && bv == 1) return Number(1);
            if (bn && xn)
            {
                double r = Math.Pow(bv, xv);
                if (!double.IsNaN(r) && !double.IsInfinity(r)) return Number(r);
            }
            return Chain("^", b, x);
        }

        private BaseExpression SimplifySum()
        {
            var terms = new List<BaseExpression>();
            var plus = new List<bool>();
            double c = 0;
            for (int i = 0; i < Items.Count; i++) AddTerm(Items[i].Simplify(), i == 0 || Signs[i - 1] == "+", terms, plus, ref c);
            if (c != 0) { terms.Add(Number(Math.Abs(c))); plus.Add(c > 0); }
            if (terms.Count == 0) return Number(0);
            if (!plus[0]) terms[0] = Neg(terms[0]).Simplify();
            if (terms.Count == 1) return terms[0];
            return new BinaryOperationsExpression(BinaryOperationType.Additive, plus.Skip(1).Select(b => b ? "+" : "-"), terms);
        }

        // Adds e (already simplified) with its sign: flattens sums, folds numbers, turns + -x into - x.
        private static void AddTerm(BaseExpression e, bool plus, List<BaseExpression> terms, List<bool> signs, ref double c)
        {
            double v;
            var u = e as UnaryExpression;
            var sum = e as BinaryOperationsExpression;
            var p = e as ProductExpression;
            if (u != null && u.Sign == "-") AddTerm(u.Operand, !plus, terms, signs, ref c);
            else if (sum != null && sum.Type == BinaryOperationType.Additive)
                for (int j = 0; j < sum.Items.Count; j++)
                    AddTerm(sum.Items[j], plus == (j == 0 || sum.Signs[j - 1] == "+"), terms, signs, ref c);
            else if (IsNumber(e, out v)) c += plus ? v : -v;
            else if (p != null && p.IsPlain && (IsNegation(p.Items[0]) || (IsNumber(p.Items[0], out v) && v < 0)))
                AddTerm(Neg(p).Simplify(), !plus, terms, signs, ref c);
            else
            {
                terms.Add(e);
                signs.Add(plus);
            }
        }

        internal override BaseExpression Derive(string v, Func<string, bool> isVariable)
        {
            if (Type == BinaryOperationType.Additive) return Make(Type, Signs, Items.Select(e => e.D(v, isVariable)));
            if (Type != BinaryOperationType.Power) throw new NotSupportedException("No derivative rule for '" + Signs[0] + "'.");
            BaseExpression b = Items[0], x = Items[1];
            if (!x.DependsOn(v)) return Chain("*", x, Chain("^", b, Chain("-", x, Number(1))), b.D(v, isVariable));
            var dx = x.D(v, isVariable);
            var lit = b as LiteralExpression;
            if (lit != null && lit.Text == Symbols.EulerString && !isVariable(lit.Text)) return Chain("*", this, dx);
            if (!b.DependsOn(v)) return Chain("*", this, Call("ln", b), dx);
            return Chain("*", this, Chain("+", Chain("*", dx, Call("ln", b)), Chain("/", Chain("*", x, b.D(v, isVariable)), b)));
        }
    }

    /// <summary>Operands joined by *, / or · .</summary>
    public class ProductExpression : BinaryOperationsExpression
    {
        internal ProductExpression(IEnumerable<string> signs, IEnumerable<BaseExpression> items)
            : base(BinaryOperationType.Multiplicative, signs, items) { }

        public static ProductExpression MakeProduct(BaseExpression a, BaseExpression b)
        {
            if (a == null || b == null) throw new ArgumentNullException(a == null ? "a" : "b");
            return new ProductExpression(new[] { "*" }, new[] { a, b });
        }

        // Only * and /, so scalar factors may move.
        internal bool IsPlain { get { return !Signs.Contains("·"); } }

        public override BaseExpression Simplify()
        {
            var items = Simplified();
            if (!IsPlain) return new ProductExpression(Signs, items);
            var factors = new List<BaseExpression>();
            var signs = new List<string>();
            for (int i = 0; i < items.Count; i++)
            {
                var s = i == 0 ? "*" : Signs[i - 1];
                var p = items[i] as ProductExpression;
                if (p != null && p.IsPlain && s == "*")
                    for (int j = 0; j < p.Items.Count; j++)
                    {
                        factors.Add(p.Items[j]);
                        signs.Add(j == 0 ? "*" : p.Signs[j - 1]);
                    }
                else
                {
                    factors.Add(items[i]);
                    signs.Add(s);
                }
            }
            double c = 1, cd = 1, v;
            var rest = new List<BaseExpression>();
            var rs = new List<string>();
            for (int i = 0; i < factors.Count; i++)
            {
                var e = factors[i];
                var u = e as UnaryExpression;
                for (; u != null && u.Sign == "-"; u = e as UnaryExpression)
                {
                    e = u.Operand;
                    c = -c;
                }
                if (!IsNumber(e, out v) || (signs[i] == "/" && v == 0))
                {
                    rest.Add(e);
                    rs.Add(signs[i]);
                }
                else if (signs[i] == "*") c *= v;
                else cd *= v;
            }
            if (double.IsNaN(c / cd) || double.IsInfinity(c / cd)) return new ProductExpression(Signs, items);
            // A constant divisor stays one unless the quotient is a short decimal: x/3, but x/4 -> 0.25*x.
            if (cd < 0) { c = -c; cd = -cd; }
            if (cd != 1 && (c % cd == 0 || (c / cd).ToString("R", CultureInfo.InvariantCulture).Length <= 8)) { c /= cd; cd = 1; }
            if (c == 0) return Number(0);
            if (rest.Count == 0 && cd == 1) return Number(c);
            if (rest.Count == 0 || rs[0] == "/" || (c != 1 && c != -1))
            {
                rest.Insert(0, Number(c));
                rs.Insert(0, "*");
            }
            else if (c == -1) rest[0] = Neg(rest[0]);
            if (cd != 1)
            {
                rest.Add(Number(cd));
                rs.Add("/");
            }
            return rest.Count == 1 ? rest[0] : new ProductExpression(rs.Skip(1), rest);
        }

        /// <summary>The product rule, term by term; a divisor g gives -(…/g^2*g′).</summary>
        internal override BaseExpression Derive(string v, Func<string, bool> isVariable)
        {
            var terms = new List<BaseExpression>();
            for (int i = 0; i < Items.Count; i++)
            {
                if (!Items[i].DependsOn(v)) continue;
                var items = new List<BaseExpression>(Items);
                var signs = new List<string>(Signs);
                var d = Items[i].D(v, isVariable);
                if (i > 0 && Signs[i - 1] == "/")
                {
                    items[i] = Chain("^", Items[i], Number(2));
                    items.Add(d);
                    signs.Add("*");
                    terms.Add(Neg(new ProductExpression(signs, items)));
                }
                else
                {
                    items[i] = d;
                    terms.Add(new ProductExpression(signs, items));
                }
            }
            return terms.Count == 0 ? Number(0) : Chain("+", terms.ToArray());
        }
    }
}
