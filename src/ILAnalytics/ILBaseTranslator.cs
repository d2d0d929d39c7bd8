/*
 * Static helpers that an ILNumerics-based translator uses to create its variables, load values
 * into them and check what a formula returns. Each of the three public entry points switches on
 * ILValueType: Scalar goes to a path with one variable per name, Vector to a path with a single
 * array variable, and any other value throws ArgumentException. Creation must come first, because
 * the assign methods look variables up by the same names in translator.Variables.
 */
using System;

using Analytics;
using Analytics.Variables;
using Analytics.Formulae;
using Analytics.Functions;

namespace ILAnalytics
{
	/// <summary>
	/// ILNumerics runtime translator for Analytics library
	/// </summary>
	public abstract class ILBaseTranslator : Analytics.Translator
	{
		
		/// <summary>
		/// Scalar mode makes one RealVariable per name, so the names {"x","y"} give two variables
		/// on the translator.
		/// </summary>
		public static void CreateScalarVariables(ILBaseTranslator translator, string[] vNames)
		{

			int length = Analytics.Utilities.SafeArrayLength(vNames);
			if (length == 0) {
				// no variable
				throw new ArgumentException("Empty variable names.");
			}
			
			for (int i  = 0; i < length; i++) {
				// create variables for each variable
				var variable = new RealVariable(vNames[i]);
				translator.Add(variable);
			}
			
		}

		/// <summary>
		/// Vector mode takes exactly one name; the variable starts as an empty real array and gets
		/// its data later through AssignVectorVariableValues.
		/// </summary>
		public static void CreateVectorVariable(ILBaseTranslator translator, string[] vNames)
		{
			int length = Analytics.Utilities.SafeArrayLength(vNames);
			// Any count but one, such as zero or two names, is rejected, and the inner exception
			// records the expected and actual counts.
			if (length != 1) {
				// vector variable has only one name
				throw new ArgumentException("Vector variable names", new ArgumentCountException(1, length));
			}
			
			// create the variable
			var variable = new ILRealArrayVariable(vNames[0], (ILNumerics.ILArray<double>)ILNumerics.ILMath.empty(new int[1]));
			translator.Add(variable);
			
		}
		

		public static void CreateVariables(ILBaseTranslator translator, string[] vNames, ILValueType vType)
		{
			switch (vType) {
				case ILValueType.Scalar:
					
					CreateScalarVariables(translator, vNames);
					break;
					
				case ILValueType.Vector:
				
					CreateVectorVariable(translator, vNames);
					break;

				default:
					throw new ArgumentException("Unsupported variable value type " + vType.ToString());
			}
			
		}

		/// <summary>
		/// The whole array is wrapped in an ILRealArray and stored in the one variable named by
		/// vNames[0]; any further names are ignored.
		/// </summary>
		public static void AssignVectorVariableValues(ILBaseTranslator translator, ILNumerics.ILArray<double> vValues, string[] vNames)
		{
			var variable = translator.Variables[vNames[0]];
			variable.Value = new ILRealArray(vValues);
		}
		
		/// <summary>
		/// Element i of vValues goes to the variable named vNames[i], so vValues needs at least as
		/// many elements as there are names; for names {"x","y"} and values [3, 5], x becomes 3 and
		/// y becomes 5.
		/// </summary>
		public static void AssignScalarVariableValues(ILBaseTranslator translator, ILNumerics.ILArray<double> vValues, string[] vNames)
		{
			int length = vNames.Length;
			for (int i = 0; i < length; i++) {
				var variable = translator.Variables[vNames[i]];
				variable.Value =vValues.GetValue(i);
			}
		}

		public static void AssignVariableValues(ILBaseTranslator translator, ILNumerics.ILArray<double> vValues, string[] vNames, ILValueType vType)
		{
			switch (vType) {
				case ILValueType.Scalar:
					
					AssignScalarVariableValues(translator, vValues, vNames);
					break;
					
				case ILValueType.Vector:
				
					AssignVectorVariableValues(translator, vValues, vNames);
					break;
					

				default:
					throw new ArgumentException("Unsupported variable value type " + vType.ToString());
			}
		}
		
		public static void CheckScalarFunctionReturn(Formula formula)
		{
			var functionReturnType = formula.ResultType;
			if (!Utilities.TypeCompatible(ILTypes.RealType, functionReturnType)) {
				throw new ArgumentException("Function must return Real type.", new ArgumentTypeException(ILTypes.RealType, functionReturnType));
			}
		}
		
		public static void CheckVectorFunctionReturn(Formula f)
		{
			var functionReturnType = f.ResultType;
			if (!Utilities.TypeCompatible(typeof(ILTemplateArray<double>), functionReturnType)) {
				throw new ArgumentException("Function must return Real Array type.", new ArgumentTypeException(ILTypes.RealArrayType, functionReturnType));
			}
		}
		
		public static void CheckFunctionReturn(Analytics.Formulae.Formula f, ILValueType rType)
		{
			switch (rType) {
				case ILValueType.Scalar:
					CheckScalarFunctionReturn(f);
					break;
					
				case ILValueType.Vector:
					CheckVectorFunctionReturn(f);
					break;
					

				default:
					throw new ArgumentException("Unsupported function return type " + rType.ToString());
			}
		}
		
		
	}// class
	
	
}// namespace
