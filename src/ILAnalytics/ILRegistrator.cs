/*
 * Adds operators and functions to an OperationSet, either by instantiating a given class or by
 * wrapping ILNumerics delegates in generic runtime operator and function types. Each wrapper
 * unwraps its ILTemplateArray operands through Data, calls the delegate on the raw arrays and
 * passes the raw result to the create delegate, which wraps it again. The operation set therefore
 * sees only ILTemplateArray values or plain scalar operands. Subclasses implement Register to make
 * their own series of these calls on the target.
 */
using System;

using Analytics;
using Analytics.Symbolics;
using Analytics.Symbolics.Rules;
using Analytics.Operators;
using Analytics.Functions;
using Analytics.Formulae;

using NRTE;

namespace ILAnalytics
{
	
	public abstract class ILRegistrator
	{
		
		public abstract void Register(OperationSet target);
		
		
		/// <summary>
		/// ClassFinder instantiates the class and the instance is added to the operator list;
		/// RegisterFunction does the same for the function list.
		/// </summary>
		public static void RegisterOperator(Type oClass, OperationSet target)
		{
			var op = ClassFinder.InstantiateClass(oClass) as Operator;
			target.Operators.Add(op);
		}
		
		public static void RegisterFunction(Type fClass, OperationSet target)
		{
			var f = ClassFinder.InstantiateClass(fClass) as Function;
			target.Functions.Add(f);
		}
		
		/// <summary>
		/// With ILOperations.ILCreateReal as create, for example, the registered operator computes
		/// x =&gt; new ILRealArray(operation(x.Data)).
		/// </summary>
		public static void RegisterUnary<ET, RT>(OperatorType t, ILUnary<ET, RT> operation, ILCreate<RT> create, OperationSet target)
		{
			var opFunc = new GenericUnaryOperation<ILTemplateArray<ET>, ILTemplateArray<RT>>(
				(x) => { 
					return create(operation(x.Data));
				}
			);
			
			var op = new GenericRuntimeUnaryOperator<ILTemplateArray<ET>, ILTemplateArray<RT>> (t, opFunc);
			target.Operators.Add(op);
		}
		
		public static void RegisterBinary<ET1, ET2, RT>(OperatorType t, ILBinary<ET1, ET2, RT> operation, ILCreate<RT> create, OperationSet target)
		{
			var opFunc = new GenericBinaryOperation<ILTemplateArray<ET1>, ILTemplateArray<ET2>, ILTemplateArray<RT>>(
				(x, y) => { 
					return create(operation(x.Data, y.Data));
				}
			);
			
			var op = new GenericRuntimeBinaryOperator<ILTemplateArray<ET1>, ILTemplateArray<ET2>, ILTemplateArray<RT>> (t, opFunc);
			target.Operators.Add(op);
		}
		
		/// <summary>
		/// In the 1Scalar variant the first operand is a plain ET1 passed through as it is and only
		/// the second is unwrapped; RegisterBinary2Scalar mirrors this with the scalar in second
		/// place.
		/// </summary>
		public static void RegisterBinary1Scalar<ET1, ET2, RT>(OperatorType t, ILBinary1Scalar<ET1, ET2, RT> operation, ILCreate<RT> create, OperationSet target)
		{
			var opFunc = new GenericBinaryOperation<ET1, ILTemplateArray<ET2>, ILTemplateArray<RT>>(
				(x, y) => { 
					return create(operation(x, y.Data));
				}
			);
			
			var op = new GenericRuntimeBinaryOperator<ET1, ILTemplateArray<ET2>, ILTemplateArray<RT>> (t, opFunc);
			target.Operators.Add(op);
		}
		
		public static void RegisterBinary2Scalar<ET1, ET2, RT>(OperatorType t, ILBinary2Scalar<ET1, ET2, RT> operation, ILCreate<RT> create, OperationSet target)
		{
			var opFunc = new GenericBinaryOperation<ILTemplateArray<ET1>, ET2, ILTemplateArray<RT>>(
				(x, y) => { 
					return create(operation(x.Data, y));
				}
			);
			
			var op = new GenericRuntimeBinaryOperator<ILTemplateArray<ET1>, ET2, ILTemplateArray<RT>> (t, opFunc);
			target.Operators.Add(op);
		}
		
		/// <summary>
		/// The overloads that take a name register functions rather than operators, building the
		/// runtime function classes that store the name and both delegates.
		/// </summary>
		public static void RegisterSimple<ET, RT>(string aName, ILUnary<ET, RT> func, ILCreate<RT> create, OperationSet target)
		{
			var f = new ILRuntimeSimpleFunction<ET, RT>(aName, func, create);
			target.Functions.Add(f);
		}
		
		public static void RegisterBinary<ET1, ET2, RT>(string aName, ILBinary<ET1, ET2, RT> func, ILCreate<RT> create, OperationSet target)
		{
			var f = new ILRuntimeBinaryFunction<ET1, ET2, RT>(aName, func, create);
			target.Functions.Add(f);
		}
		
		public static void RegisterParametric<PET, AET, RT>(string aName, ILBinary<PET, AET, RT> func, ILCreate<RT> create, OperationSet target)
		{
			var f = new ILRuntimeParametricFunction<PET, AET, RT>(aName, func, create);
			target.Functions.Add(f);
		}
		
		public static void RegisterScalarParametric<PT, AET, RT>(string aName, ILBinary1Scalar<PT, AET, RT> func, ILCreate<RT> create, OperationSet target)
		{
			var f = new ILRuntimeScalarParametricFunction<PT, AET, RT>(aName, func, create);
			target.Functions.Add(f);
		}
		
		
	}// class
}
