/*
 * Fits basis-function models to sampled data and measures how well they fit. A basis stores the
 * names of its variables, coefficients and parameters and a list of function strings. It registers
 * all names in one shared translator, compiles each function into a Formula, then builds a
 * readable expression of the whole model. Evaluating a basis first writes the variable and
 * coefficient values into that translator and then calculates the formulas, so each evaluation
 * overwrites the values left by the previous one. The least-squares approximator builds a design
 * matrix from the basis functions at every data row and passes it with the data through
 * ILBase.LLST. It then solves with linsolve to get the coefficients. Error evaluates the fitted
 * model at each row and returns the 2-norm of the residuals.
 */
using System;
using System.Collections.Generic;
using Analytics;
using Analytics.Variables;
using Analytics.Syntactic;
using Analytics.Formulae;
using ILAnalytics.Evaluation;
using ILNumerics;
using ILAnalytics.Solution;

namespace ILAnalytics.Approximation
{
    /// <summary>
    /// Generic over the basis kind, so each approximator subclass only accepts the basis family it
    /// can fit.
    /// </summary>
    public abstract class ILApproximator<T> where T : ILBasis
    {
        #region Public Members

        /// <summary>
        /// Pairs row i of vData with entry i of fData (the same pairing Error uses) and returns the
        /// coefficient values for the basis.
        /// </summary>
        public abstract ILArray<double> Approximate(T basis, ILArray<double> vData, ILArray<double> fData);

        /// <summary>
        /// Builds the model value at every data row from cValues, stores fData minus model in
        /// errors and returns the Euclidean length of that residual vector. For example, fData [1,
        /// 2] and model values [1, 4] give residuals [0, -2] and an error of 2.
        /// </summary>
        public virtual double Error(T basis, ILArray<double> vData, ILArray<double> fData, ILArray<double> cValues,
            ILOutArray<double> errors)
        {
            // The row count comes from fData, so vData needs at least that many rows.
            int dataNum = fData.S[0];
            ILArray<double> bData = ILMath.zeros(dataNum);
            for (int i = 0; i < dataNum; i++)
            {
                ILArray<double> vi = vData[i, ILMath.full];
                bData[i] = basis.F(vi, cValues);
            }

            // errors is an out array, so Assign hands the per-point residuals back to the caller
            // as well as the norm.
            errors.Assign(fData - bData);
            // norm returns an array, and GetValue(0) unwraps its single scalar.
            double error = ILMath.norm(errors, 2.0).GetValue(0);
            return error;
        }

        #endregion

        #region Constructors/Destructors

        protected ILApproximator() { }

        #endregion
    }

    /// <summary>
    /// Splits fitting into two steps: subclasses build the linear system and pick the solver, and
    /// Approximate runs one after the other.
    /// </summary>
    public abstract class ILLinearApproximator : ILApproximator<ILLinearBasis>
    {
        #region Public Members

        public override ILArray<double> Approximate(ILLinearBasis basis, ILArray<double> vData, ILArray<double> fData)
        {
            ILArray<double> mtx, vec;
            // A false result becomes an ArgumentException, but a subclass may throw its own
            // exception before returning.
            if (!ConstructLinearSystem(basis, vData, fData, out mtx, out vec))
            {
                throw (new ArgumentException("Could not construct Linear Equation System for linear approximation."));
            }
            ILSolveLinear solver = GetSolver();
            ILArray<double> cValues = solver(mtx, vec);
            return cValues;
        }

        #endregion

        #region Protected Members

        protected abstract bool ConstructLinearSystem(ILLinearBasis basis, ILArray<double> vData, ILArray<double> fData, out ILArray<double> mtx, out ILArray<double> vec);
        protected abstract ILSolveLinear GetSolver();

        #endregion

        #region Constructors/Destructors

        protected ILLinearApproximator() : base() { }

        #endregion
    }

    /// <summary>
    /// Fits a linear basis by least squares, building one design-matrix row per data point.
    /// </summary>
    public class ILLinearLeastSquares : ILLinearApproximator
    {
        #region Protected Members

        protected override bool ConstructLinearSystem(ILLinearBasis basis, ILArray<double> vData, ILArray<double> fData, out ILArray<double> mtx, out ILArray<double> vec)
        {
            bool success = false;
            // Only Scalar bases get a matrix. Vector throws NotImplementedException from
            // ConstructVectorMatrix, and any other type throws ArgumentException.
            switch (basis.VariableType)
            {
                case ILValueType.Scalar:
                    success = ConstructScalarMatrix(basis, vData, out mtx);
                    break;
                case ILValueType.Vector:
                    success = ConstructVectorMatrix(basis, vData, out mtx);
                    break;
                default:
                    throw (new ArgumentException("Unsupported basis varible type '" + basis.VariableType + "' for linear Least Squares approximator."));
            }
            // vec starts as the caller's fData. Because LLST takes both arguments by ref, the
            // solver receives whatever LLST leaves in mtx and vec.
            vec = fData;
            if(success)
            {
                // Skipped when no matrix was built, so the arrays go back unchanged.
                ILBase.LLST(ref mtx, ref vec);
            }
            return (success);
        }

        /// <summary>
        /// Entry (i, j) is basis function j evaluated at data row i, giving a dataNum by Order
        /// matrix. For example, functions {1, x, x^2} at x = 2 give the row [1, 2, 4].
        /// </summary>
        protected virtual bool ConstructScalarMatrix(ILLinearBasis basis, ILArray<double> vData, out ILArray<double> mtx)
        {
            int dataNum = vData.S[0];
            int basisOrder = basis.Order;
            mtx = ILMath.zeros(dataNum, basisOrder);

            for (int i = 0; i < dataNum; i++)
            {
                ILArray<double> vi = vData[i, ILMath.full];
                for (int j = 0; j < basisOrder; j++)
                {
                    // The indexer assigns only the variable values, so the coefficients in the
                    // translator play no part here.
                    mtx[i, j] = basis[j, vi];
                }
            }

            return (true);
        }

        protected virtual bool ConstructVectorMatrix(ILLinearBasis basis, ILArray<double> vData, out ILArray<double> mtx)
        {
            throw (new NotImplementedException("Linear Least Squares approximator does not support Vector basis."));
        }

        /// <summary>
        /// Wraps linsolve in an ILSolveLinear delegate so Approximate can call it without knowing
        /// which solver is used.
        /// </summary>
        protected override ILSolveLinear GetSolver()
        {
            ILSolveLinear solver = delegate(ILArray<double> mtx, ILArray<double> vec)
            {
                return (ILMath.linsolve(mtx, vec));
            };

            return (solver);
        }
        #endregion

        #region Constructors/Destructors
        
        public ILLinearLeastSquares() : base() { }
        #endregion
    }

    /// <summary>
    /// Holds the names and compiled formulas that define a model. Every formula reads its values
    /// from the one translator created in the constructor.
    /// </summary>
    public abstract class ILBasis
    {
        #region Public Members

        /// <summary>
        /// Each of these properties forwards to an abstract getter, so its meaning depends on the
        /// subclass. Order is the function count for linear scalar bases and the coefficient count
        /// for nonlinear ones.
        /// </summary>
        public int Order { get { return (GetOrder()); } }
        public int Dimension { get { return (GetDimension()); } }
        public int Count { get { return (GetCount()); } }
        public ILValueType VariableType { get { return (GetVariableType()); } }
        public ILValueType CoefficientType { get { return (GetCoefficientType()); } }
        public ILLinearityType Linearity { get { return (GetLinearity()); } }

        /// <summary>
        /// Returns the compiled formula at the same index as Basis(index). The slot is null when
        /// that function string was empty.
        /// </summary>
        public Formula this[int index] { get { return (fformula[index]); } }
        public string Basis(int index) { return (fbasis[index]); }
        public string[] Variables { get { return (variables); } }
        public string[] Coefficients { get { return (coefficients); } }
        public string[] Parameters { get { return (parameters); } }
        /// <summary>
        /// Returns null when no parameters were added; otherwise the name is looked up among the
        /// translator's variables.
        /// </summary>
        public Variable Parameter(string pName) { return (parameters == null ? null : translator.Variables[pName]); }
        public string Expression { get { return (expression); } }

        public abstract double F(ILArray<double> vValues, ILArray<double> cValues);

        /// <summary>
        /// Adds each section only when it has content. Parameters are printed from their translator
        /// variables and functions one per line, while the expression is always appended, even when
        /// it is null or empty.
        /// </summary>
        public virtual string Print()
        {
            string info = "Basis (" + Linearity + ", " + VariableType + ")" + Environment.NewLine +
                "Order: " + Order + Environment.NewLine + 
                "Dimension: " + Dimension;
            string cInfo = string.Empty;
            int vnum = Utilities.SafeArrayLength(variables);
            for (int i = 0; i < vnum; i++) cInfo += variables[i] + " ";
            if (!string.IsNullOrEmpty(cInfo)) info += Environment.NewLine + "Variables: " + cInfo;
            cInfo = string.Empty;
            vnum = Utilities.SafeArrayLength(coefficients);
            for (int i = 0; i < vnum; i++) cInfo += coefficients[i] + " ";
            if (!string.IsNullOrEmpty(cInfo)) info += Environment.NewLine + "Coefficients: " + cInfo;
            cInfo = string.Empty;
            vnum = Utilities.SafeArrayLength(parameters);
            for (int i = 0; i < vnum; i++)
            {
                Variable parameter = translator.Variables[parameters[i]];
                cInfo += Environment.NewLine + parameter.ToString();
            }
            if (!string.IsNullOrEmpty(cInfo)) info += Environment.NewLine + "Parameters: " + cInfo;
            cInfo = string.Empty;
            vnum = Utilities.SafeArrayLength(fbasis);
            for (int i = 0; i < vnum; i++) cInfo += Environment.NewLine + fbasis[i];
            if (!string.IsNullOrEmpty(cInfo)) info += Environment.NewLine + "Functions: " + cInfo;
            info += Environment.NewLine + "Expression: " + expression;
            return (info);
        }

        #endregion

        #region Protected Members

        /// <summary>
        /// fbasis and fformula are parallel arrays: index i in both refers to the same function.
        /// </summary>
        protected string[] fbasis;
        protected string[] variables;
        protected string[] coefficients;
        protected string[] parameters;

        /// <summary>
        /// Shared by every formula of this basis, so it holds the current values of variables,
        /// coefficients and parameters between calls.
        /// </summary>
        protected ILBaseTranslator translator;

        /// <summary>
        /// Stays null until BuildExpression runs.
        /// </summary>
        protected string expression = null;

        protected Formula[] fformula;


        protected abstract int GetOrder();
        protected abstract int GetDimension();
        protected abstract ILValueType GetVariableType();
        protected abstract ILValueType GetCoefficientType();
        protected abstract ILLinearityType GetLinearity();

        protected abstract void BuildExpression();

        #endregion

        #region Constructors/Destructors

        /// <summary>
        /// Creates only the translator and leaves all name arrays and formulas null.
        /// </summary>
        protected ILBasis() { translator = new ILTranslator(); }
        protected ILBasis(string[] variables, string[] coefficients, Variable[] parameters, string[] functions)
            : this() { BuildData(variables, coefficients, parameters, functions); }

        /// <summary>
        /// The order matters. Variables, coefficients and parameters are registered before
        /// CreateBasis, so the translator already holds every name when BuildFormula runs.
        /// BuildExpression comes last because it reads fbasis and coefficients. These are virtual
        /// calls made from a constructor, so subclass overrides run before the subclass constructor
        /// bodies.
        /// </summary>
        protected virtual void BuildData(string[] variables, string[] coefficients, Variable[] parameters, string[] functions)
        {
            CreateVariables(variables);
            CreateCoefficients(coefficients);
            AddParameters(parameters);
            CreateBasis(functions);
            BuildExpression();
        }

        #endregion

        #region Private/Internal Members

        /// <summary>
        /// Counts the function strings, giving 0 when there are none.
        /// </summary>
        protected virtual int GetCount()
        {
            return (Utilities.SafeArrayLength(fbasis));
        }

        /// <summary>
        /// With no parameters, this.parameters stays null and Parameter() returns null. Otherwise
        /// each parameter is added to the translator and its name recorded at the same index.
        /// </summary>
        protected virtual void AddParameters(Variable[] parameters)
        {
            if (parameters == null || parameters.Length == 0) return;
            int numParams = parameters.Length;
            this.parameters = new string[numParams];
            for (int i = 0; i < numParams; i++)
            {
                translator.Add(parameters[i]);
                this.parameters[i] = parameters[i].Name;
            }
        }

        /// <summary>
        /// Both arrays are reset first, so calling this again replaces the earlier functions
        /// instead of adding to them. An empty string keeps a null formula slot, so indices still
        /// match fbasis.
        /// </summary>
        protected virtual void CreateBasis(string[] functions)
        {
            fbasis = null;
            fformula = null;
            if (functions == null || functions.Length == 0)return;
            int count = functions.Length;
            fbasis = new string[count];
            fformula = new Formula[count];
            for (int i = 0; i < count; i++)
            {
                fbasis[i] = functions[i];
                if(string.IsNullOrEmpty(fbasis[i]))
                {
                    fformula[i] = null;
                    continue;
                }
                fformula[i] = translator.BuildFormula(fbasis[i]);
                CheckFunctionReturn(fformula[i]);
            }
        }

        /// <summary>
        /// Virtual so a subclass can accept other formula result types.
        /// </summary>
        protected virtual void CheckFunctionReturn(Formula f)
        {
            ILBaseTranslator.CheckScalarFunctionReturn(f);
        }
        /// <summary>
        /// Registers each name with the type given by GetVariableType and keeps the caller's array
        /// rather than a copy.
        /// </summary>
        protected virtual void CreateVariables(string[] variables)
        {
            ILBaseTranslator.CreateVariables(translator, variables, GetVariableType());
            this.variables = variables;
        }

        protected virtual void CreateCoefficients(string[] coefficients)
        {
            ILBaseTranslator.CreateVariables(translator, coefficients, GetCoefficientType());
            this.coefficients = coefficients;
        }

        /// <summary>
        /// How vValues is spread over the variable names depends on GetVariableType.
        /// </summary>
        protected virtual void AssignVariableValues(ILArray<double> vValues)
        {
            ILBaseTranslator.AssignVariableValues(translator, vValues, variables, GetVariableType());
        }

        protected virtual void AssignCoefficientValues(ILArray<double> cValues)
        {
            ILBaseTranslator.AssignVariableValues(translator, cValues, coefficients, GetCoefficientType());
        }

        #endregion
    }

    /// <summary>
    /// Linear in its coefficients, which form a single vector-valued name.
    /// </summary>
    public abstract class ILLinearBasis : ILBasis
    {
        #region Public Members

        /// <summary>
        /// Evaluates one basis function at vValues. It writes only the variables, so any
        /// coefficient values already in the translator stay as they were.
        /// </summary>
        public double this[int index, ILArray<double> vValues]
        {
            get
            {
                AssignVariableValues(vValues);
                // The double cast only works when the formula yields a double,
                // which is the result type that CheckFunctionReturn requires.
                double val = (double)fformula[index].Calculate();
                return (val);        
            }
        }
        #endregion

        #region Protected Members
        protected sealed override ILLinearityType GetLinearity()
        {
            return (ILLinearityType.Linear);
        }

        protected override ILValueType GetCoefficientType()
        {
            return (ILValueType.Vector);
        }

        #endregion

        #region Constructors/Destructors

        protected ILLinearBasis() : base() { }
        /// <summary>
        /// The single coefficient name is wrapped into the one-element array the base constructor
        /// expects.
        /// </summary>
        protected ILLinearBasis(string[] variables, string coefficient, Variable[] parameters, string[] functions)
            : base(variables, new string[] { coefficient }, parameters, functions) { }


        #endregion
    }

    /// <summary>
    /// Holds one formula per basis function and evaluates the model as the sum of coefficient times
    /// function value.
    /// </summary>
    public class ILLinearScalarBasis : ILLinearBasis
    {
        #region Public Members

        /// <summary>
        /// Evaluates every function at vValues and takes the dot product with cValues. For
        /// functions {1, x}, cValues [3, 2] and x = 5, the function values are [1, 5] and the
        /// result is 13.
        /// </summary>
        public override double F(ILArray<double> vValues, ILArray<double> cValues)
        {
            AssignVariableValues(vValues);
            AssignCoefficientValues(cValues);
            int bN = Utilities.SafeArrayLength(fformula);
            ILArray<double> pValues = ILMath.zeros(bN);
            for (int i = 0; i < bN; i++)
            {
                pValues[i] = (double)fformula[i].Calculate();
            }

            double result = ILBase.Dot(cValues, pValues);

            return (result);
        }

        #endregion

        #region Protected Members

        protected override int GetOrder()
        {
            return (Utilities.SafeArrayLength(fbasis));
        }

        protected override int GetDimension()
        {
            return (Utilities.SafeArrayLength(variables));
        }

        protected override ILValueType GetVariableType()
        {
            return (ILValueType.Scalar);
        }

        /// <summary>
        /// Pairs item i of the coefficient array with function i as a product and joins all
        /// products with addition. With no functions, the expression stays an empty string.
        /// </summary>
        protected override void BuildExpression()
        {
            expression = string.Empty;
            int count = Utilities.SafeArrayLength(fbasis);
            if (count == 0) return;
            string coefArray = coefficients[0];
            List<BaseExpression> items = new List<BaseExpression>();
            for (int i = 0; i < count; i++)
            {
                BaseExpression bExp = BaseExpression.Build(fbasis[i]);
                string coefItem = Builder.BuildArrayItem(coefArray, new List<string>(new string[] { i.ToString() }));
                BaseExpression coefExp = BaseExpression.Build(coefItem);
                items.Add(ProductExpression.MakeProduct(coefExp, bExp));
            }
            BaseExpression model = BinaryOperationsExpression.MakeBinary(items, Utilities.GetOperatorSign(OperatorType.Addition));
            expression = model.Reconstruct();
        }

        #endregion

        #region Constructors/Destructors

        protected ILLinearScalarBasis() : base() { }
        public ILLinearScalarBasis(string[] variables, string coefficient, Variable[] parameters, string[] functions)
            : base(variables, coefficient, parameters, functions) { }

        #endregion
    }

    /// <summary>
    /// Uses one formula that returns the whole vector of basis values at once.
    /// </summary>
    public class ILLinearVectorBasis : ILLinearBasis
    {
        #region Public Members

        public override double F(ILArray<double> vValues, ILArray<double> cValues)
        {
            AssignVariableValues(vValues);
            AssignCoefficientValues(cValues);

            // The first formula must yield an ILRealArray. Its data is dotted with cValues.
            ILRealArray value = (ILRealArray)fformula[0].Calculate();
            ILArray<double> pValues = value.Data;
            double result = ILBase.Dot(cValues, pValues);

            return (result);
        }

        #endregion

        #region Protected Members

        /// <summary>
        /// No constructor here assigns these fields, so they read 0 unless a subclass sets them.
        /// </summary>
        protected int order;
        protected int dimension;

        protected override int GetOrder()
        {
            return (order);
        }

        protected override int GetDimension()
        {
            return (dimension);
        }

        protected override ILValueType GetVariableType()
        {
            return (ILValueType.Vector);
        }

        /// <summary>
        /// Simplifies the coefficient and the basis expressions, then joins them with the dot
        /// operator into one binary expression.
        /// </summary>
        protected override void BuildExpression()
        {
            BaseExpression coefExp = BaseExpression.Build(coefficients[0]);
            BaseExpression basisExp = BaseExpression.Build(fbasis[0]);
            coefExp.Simplify();
            basisExp.Simplify();
            List<BaseExpression> subExps = new List<BaseExpression>(new BaseExpression[] {coefExp, basisExp });
            List<string> signs = new List<string>(new string[] { Utilities.GetOperatorSign(OperatorType.Dot) });
            BaseExpression model = BaseExpression.CreateBinaryExpression(Symbols.NotDefinedSign, BinaryOperationType.NONI, signs, subExps);
            expression = model.Reconstruct();
        }

        #endregion

        #region Constructors/Destructors
        protected ILLinearVectorBasis() : base() { }
        #endregion
    }

    /// <summary>
    /// One formula holds the whole model with scalar coefficients inside it, so no dot product is
    /// taken.
    /// </summary>
    public abstract class ILNonlinearBasis : ILBasis
    {

        #region Public Members

        public override double F(ILArray<double> vValues, ILArray<double> cValues)
        {
            AssignVariableValues(vValues);
            AssignCoefficientValues(cValues);
            // The formula value is the model value itself.
            double value = (double)fformula[0].Calculate();
            return (value);
        }

        #endregion

        #region Protected Members

        protected sealed override ILLinearityType GetLinearity()
        {
            return (ILLinearityType.Nonlinear);
        }

        /// <summary>
        /// Order here means the number of scalar coefficients, not the number of functions.
        /// </summary>
        protected override int GetOrder()
        {
            return (Utilities.SafeArrayLength(coefficients));
        }

        protected override ILValueType GetCoefficientType()
        {
            return (ILValueType.Scalar);
        }

        /// <summary>
        /// The model expression is just the single function string.
        /// </summary>
        protected override void BuildExpression()
        {
            expression = fbasis[0];
        }
        #endregion

        #region Constructors/Destructors

        protected ILNonlinearBasis() : base() { }
        protected ILNonlinearBasis(string[] variables, string[] coefficients, Variable[] parameters, string function)
            : base(variables, coefficients, parameters, new string[] { function }) { }

        #endregion
    }

    public class ILNonlinearScalarBasis : ILNonlinearBasis
    {
        #region Protected Members

        protected override int GetDimension()
        {
            return (Utilities.SafeArrayLength(variables));
        }

        protected override ILValueType GetVariableType()
        {
            return (ILValueType.Scalar);
        }

        #endregion

        #region Constructors/Destructors

        protected ILNonlinearScalarBasis() : base() { }
        public ILNonlinearScalarBasis(string[] variables, string[] coefficients, Variable[] parameters, string function)
            : base(variables, coefficients, parameters, function) { }

        #endregion
    }

    public class ILNonlinearVectorBasis : ILNonlinearBasis
    {
        #region Protected Members

        protected int dimension;

        protected override int GetDimension()
        {
            return (dimension);
        }

        protected override ILValueType GetVariableType()
        {
            return (ILValueType.Vector);
        }
        #endregion


        #region Constructors/Destructors

        protected ILNonlinearVectorBasis() : base() { }
        /// <summary>
        /// dimension is set after the base constructor, so it reads 0 while BuildData runs.
        /// </summary>
        public ILNonlinearVectorBasis(string variable, int dimension, string[] coefficients, Variable[] parameters, string function)
            : base(new string[] { variable }, coefficients, parameters, function) { this.dimension = dimension;  }

        #endregion
    }

    /// <summary>
    /// Generates its function strings from an order instead of taking them from the caller.
    /// </summary>
    public abstract class ILLinearConstructedBasis : ILLinearScalarBasis
    {
        #region Protected Members

        protected abstract string[] Construct(int order);
        #endregion

        #region Constructors/Destructors

        protected ILLinearConstructedBasis() : base() { }
        /// <summary>
        /// The base constructor gets null functions, so BuildData leaves the formulas null and the
        /// expression empty. This body then generates the functions, compiles them and rebuilds the
        /// expression. Construct runs before any further-derived constructor body.
        /// </summary>
        protected ILLinearConstructedBasis(string[] variables, string coefficient, int order)
            : base(variables, coefficient, null, null)
        {
            string[] basis = Construct(order);
            CreateBasis(basis);
            BuildExpression();
        }

        #endregion
    }

    public abstract class ILLinearConstructed1DBasis : ILLinearConstructedBasis
    {
        #region Constructors/Destructors

        protected ILLinearConstructed1DBasis() : base() { }
        protected ILLinearConstructed1DBasis(string v, string coefficient, int order)
            : base(new string[] { v }, coefficient, order) { }

        #endregion
    }

    public abstract class ILLinearConstructed2DBasis : ILLinearConstructedBasis
    {
        #region Constructors/Destructors

        protected ILLinearConstructed2DBasis() : base() { }
        protected ILLinearConstructed2DBasis(string v1, string v2, string coefficient, int order)
            : base(new string[] { v1, v2 }, coefficient, order) { }

        #endregion
    }

    /// <summary>
    /// Generates its single function string instead of taking it from the caller.
    /// </summary>
    public abstract class ILNonlinearConstructedBasis : ILNonlinearScalarBasis
    {
        #region Protected Members

        protected abstract string Construct();

        #endregion

        #region Constructors/Destructors

        protected ILNonlinearConstructedBasis() : base() { }
        /// <summary>
        /// The null function becomes a one-element array holding null, so the base leaves a null
        /// formula and a null expression. This body then replaces both.
        /// </summary>
        protected ILNonlinearConstructedBasis(string[] variables, string[] coefficients)
            : base(variables, coefficients, null, null)
        {
            string[] basis = new string[] { Construct() };
            CreateBasis(basis);
            BuildExpression();
        }

        #endregion
    }

    public abstract class ILNonlinearConstructed1DBasis : ILNonlinearConstructedBasis
    {
        #region Constructors/Destructors

        protected ILNonlinearConstructed1DBasis() : base() { }
        /// <summary>
        /// The single variable name is wrapped into the array the base constructor expects.
        /// </summary>
        protected ILNonlinearConstructed1DBasis(string v, string[] coefficients)
            : base(new string[]{v}, coefficients) { }

        #endregion
    }

    public abstract class ILNonlinearConstructed2DBasis : ILNonlinearConstructedBasis
    {
        #region Constructors/Destructors

        protected ILNonlinearConstructed2DBasis() : base() { }
        /// <summary>
        /// The two variable names become the two-element variables array.
        /// </summary>
        protected ILNonlinearConstructed2DBasis(string v1, string v2, string[] coefficients)
            : base(new string[] { v1, v2 }, coefficients) { }

        #endregion
    }
}
