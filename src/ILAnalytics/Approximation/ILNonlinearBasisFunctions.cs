/*
 * Defines concrete nonlinear bases whose Construct overrides build an expression from the stored
 * variable and coefficient names by combining Expression objects with *, + and ^, then return it
 * as a string. The 1D bases take one variable and two coefficients and the 2D basis takes two
 * variables and four coefficients. Each constructor passes the names to its base in the index
 * order that Construct reads them.
 */
using System;
using System.Collections.Generic;

using Analytics;
using Analytics.Syntactic;

namespace ILAnalytics.Approximation
{
    /// <summary>
    /// Represents a nonlinear approximation basis, of form: c1*exp(c2*x)
    /// </summary>
    public sealed class ILNonlinearExponent : ILNonlinearConstructed1DBasis
    {
        /// <summary>
        /// Combines the first variable with coefficients 0 and 1 into the form c1*e^(c2*x); for
        /// names x, a and b this yields a*e^(b*x).
        /// </summary>
        protected override System.String Construct()
        {
            // With no variable or coefficient names there is nothing to combine, so an empty
            // string is returned instead of an expression.
            if (variables == null || variables.Length == 0 || coefficients == null || coefficients.Length == 0)
            {
                return string.Empty;
            }
            Expression var = variables[0];
            Expression c1 = coefficients[0];
            Expression exp = coefficients[1] * var;
            Expression f = c1 * (Symbols.EulerString ^ exp);

            return f;
        }

        /// <summary>
        /// Names are stored in argument order: c1 at index 0 as the scale factor and c2 at index 1
        /// as the rate in the exponent.
        /// </summary>
        public ILNonlinearExponent(string v, string c1, string c2)
            : base(v, new string[] { c1, c2 })
        {}
    }
    /// <summary>
    /// Represents a nonlinear approximation basis, of form: c1*x^c2
    /// </summary>
    public sealed class ILNonlinearPower : ILNonlinearConstructed1DBasis
    {
        /// <summary>
        /// Raises the variable to coefficient 1 and scales by coefficient 0, so names x, a and b
        /// give a*x^b.
        /// </summary>
        protected override System.String Construct()
        {
            if (variables == null || variables.Length == 0 || coefficients == null || coefficients.Length == 0)
            {
                return string.Empty;
            }
            Expression var = variables[0];
            Expression c1 = coefficients[0];
            Expression exp = coefficients[1];
            Expression f = c1 * (var ^ exp);

            return f;
        }

        public ILNonlinearPower(string v, string c1, string c2)
            : base(v, new string[] { c1, c2 })
        { }
    }
    /// <summary>
    /// Represents a nonlinear approximation basis, of form: c1*exp(c2*x1) + c3*exp(c4*x2)
    /// </summary>
    public sealed class ILNonlinear2DExponent : ILNonlinearConstructed2DBasis
    {
        /// <summary>
        /// Coefficients 0 and 1 pair with variables[0], and coefficients 2 and 3 pair with
        /// variables[1]; the two exponential terms are added.
        /// </summary>
        protected override System.String Construct()
        {
            if (variables == null || variables.Length == 0 || coefficients == null || coefficients.Length == 0)
            {
                return string.Empty;
            }
            Expression var1 = variables[0];
            Expression c1 = coefficients[0];
            Expression exp1 = coefficients[1] * var1;
            Expression var2 = variables[1];
            Expression c2 = coefficients[2];
            Expression exp2 = coefficients[3] * var2;
            
            Expression f1 = c1 * (Symbols.EulerString ^ exp1);
            Expression f2 = c2 * (Symbols.EulerString ^ exp2);

            return f1 + f2;
        }

        /// <summary>
        /// Both variable names and all four coefficient names go to the base in the order Construct
        /// indexes them.
        /// </summary>
        public ILNonlinear2DExponent(string v1, string v2, string c1, string c2, string c3, string c4)
            : base(v1, v2, new string[] { c1, c2, c3, c4 })
        { }
    }

    /// <summary>
    /// an implementation of a sin*exp basis expression.
    /// </summary>
    public sealed class ILSinExp : ILNonlinearConstructed1DBasis
    {
        protected override System.String Construct()
        {
            if (variables == null || variables.Length == 0 || coefficients == null || coefficients.Length == 0)
            {
                return string.Empty;
            }
            // this code explicitly uses objects instead of strings: there is no performance difference
            // using the more readable strings. The objects version is shown for demonstrational purposes
            Expression var = variables[0];
            // Coefficient 0 scales x inside the sine and coefficient 1 scales x in the exponent,
            // giving sin(c1*x)*e^(c2*x).
            Expression arg = coefficients[0] * var;
            Expression exp = coefficients[1] * var;
            // The argument expression is placed in a one-element string list so that the sine call
            // gets exactly one parameter.
            Expression t = Builder.BuildFunction("sin", null,new List<string>( new string[] { arg }));
            Expression f = t  * (Symbols.EulerString ^ exp);


            return f;
        }

        public ILSinExp(string v, string c1, string c2)
            : base(v, new string[] { c1, c2 })
        { }
    }
}
