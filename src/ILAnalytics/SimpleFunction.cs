/*
 * Adapts ILNumerics delegates to the generic function kinds of the Analytics library. Four
 * abstract bases implement Func the same way: they fetch a create delegate and a computing
 * delegate, apply the computation to the raw ILArray data inside each ILTemplateArray argument,
 * and wrap the result with create. The real and complex bases fix create to the ILOperations
 * factories. The runtime classes take the name and both delegates in their constructors and return
 * them unchanged, which is how ILRegistrator builds functions without a dedicated subclass.
 */
using System;

using Analytics;
using Analytics.Variables;
using Analytics.Formulae;
using Analytics.Functions;

using ILNumerics;

namespace ILAnalytics
{
	
	public abstract class ILSimpleFunction<ET, RT> : GenericSimpleFunction<ILTemplateArray<ET>, ILTemplateArray<RT>>
	{

		protected abstract ILUnary<ET, RT> GetILFunc();
		protected abstract ILCreate<RT> GetILCreate();
		
		/// <summary>
		/// Both delegates are fetched on every call, so a subclass may return a different delegate
		/// each time; with ILCreateReal as create and a square-root delegate, an argument wrapping
		/// [4, 9] yields an ILRealArray of [2, 3].
		/// </summary>
		protected override ILTemplateArray<RT> Func(ILTemplateArray<ET> x)
		{
			var f = GetILCreate();
			var g = GetILFunc();
			
			return f(g(x.Data));
		}
		
	}// class
	
	public abstract class ILBinaryFunction<ET1, ET2, RT> : GenericBinaryFunction<ILTemplateArray<ET1>, ILTemplateArray<ET2>, ILTemplateArray<RT>>
	{

		protected abstract ILBinary<ET1, ET2, RT> GetILFunc();
		protected abstract ILCreate<RT> GetILCreate();
		
		/// <summary>
		/// The two arguments are unwrapped in order and passed as the first and second operands of
		/// the binary delegate.
		/// </summary>
		protected override ILTemplateArray<RT> Func(ILTemplateArray<ET1> x1, ILTemplateArray<ET2> x2)
		{
			var f = GetILCreate();
			var g = GetILFunc();
			
			return f(g(x1.Data, x2.Data));
		}
		
	}// class
	
	public abstract class ILParametricFunction<PET, AET, RT> : GenericParametricFunction <ILTemplateArray<PET>, ILTemplateArray<AET>, ILTemplateArray<RT>>
	{

		protected abstract ILBinary<PET, AET, RT> GetILFunc();
		protected abstract ILCreate<RT> GetILCreate();
		
		/// <summary>
		/// The parameter p is unwrapped just like the argument x, so both must be ILTemplateArray
		/// values.
		/// </summary>
		protected override ILTemplateArray<RT> Func(ILTemplateArray<PET> p, ILTemplateArray<AET> x)
		{
			var f = GetILCreate();
			var g = GetILFunc();
			
			return f(g(p.Data, x.Data));
		}
		
	}// class
	
	public abstract class ILScalarParametricFunction<PT, AET, RT> : GenericParametricFunction<PT, ILTemplateArray<AET>, ILTemplateArray<RT>>
	{

		protected abstract ILBinary1Scalar<PT, AET, RT> GetILFunc();
		protected abstract ILCreate<RT> GetILCreate();
		
		/// <summary>
		/// Here the parameter stays a plain PT value and reaches the delegate unchanged; only the
		/// argument is unwrapped.
		/// </summary>
		protected override ILTemplateArray<RT> Func(PT p, ILTemplateArray<AET> x)
		{
			var f = GetILCreate();
			var g = GetILFunc();
			
			return f(g(p, x.Data));
		}
		
	}// class
	
	
	/// <summary>
	/// Subclasses only supply GetILFunc, and results are wrapped as ILRealArray by
	/// ILOperations.ILCreateReal.
	/// </summary>
	public abstract class ILSimpleRealFunction : ILSimpleFunction<double, double>
	{
		
		protected override ILCreate<double> GetILCreate()
		{
			return ILOperations.ILCreateReal;
		}
		
	}// class
	
	public abstract class ILSimpleComplexFunction : ILSimpleFunction<ILNumerics.complex, ILNumerics.complex>
	{
		
		protected override ILCreate<ILNumerics.complex> GetILCreate()
		{
			return ILOperations.ILCreateComplex;
		}
		
	}// class
	
	
	public class ILRuntimeSimpleFunction<ET, RT> : ILSimpleFunction<ET, RT>
	{
		
		/// <summary>
		/// These fields are set only by the constructor, and the overridden getters return them
		/// unchanged; the same pattern repeats in the three runtime classes below.
		/// </summary>
		protected string name;
		protected ILUnary<ET, RT> ilfunc;
		protected ILCreate<RT> ilcreate;
		
		protected override string GetName()
		{
			return name;
		}
		
		protected override ILUnary<ET, RT> GetILFunc()
		{
			return ilfunc;
		}
		
		protected override ILCreate<RT> GetILCreate()
		{
			return ilcreate;
		}
		
		public ILRuntimeSimpleFunction(string aName, ILUnary<ET, RT> f, ILCreate<RT> create)
		{
			name = aName;
			ilfunc = f;
			ilcreate = create;
		}
		
	}// class
	
	
	public class ILRuntimeBinaryFunction<ET1, ET2, RT> : ILBinaryFunction<ET1, ET2, RT>
	{
		
		protected string name;
		protected ILBinary<ET1, ET2, RT> ilfunc;
		protected ILCreate<RT> ilcreate;
		
		protected override string GetName()
		{
			return name;
		}
		
		protected override ILBinary<ET1, ET2, RT> GetILFunc()
		{
			return ilfunc;
		}
		
		protected override ILCreate<RT> GetILCreate()
		{
			return ilcreate;
		}
		
		public ILRuntimeBinaryFunction(string aName, ILBinary<ET1, ET2, RT> f, ILCreate<RT> create)
		{
			name = aName;
			ilfunc = f;
			ilcreate = create;
		}
		
	}// class
	
	public class ILRuntimeParametricFunction<PET, AET, RT> : ILParametricFunction<PET, AET, RT>
	{
		
		protected string name;
		protected ILBinary<PET, AET, RT> ilfunc;
		protected ILCreate<RT> ilcreate;
		
		protected override string GetName()
		{
			return name;
		}
		
		protected override ILBinary<PET, AET, RT> GetILFunc()
		{
			return ilfunc;
		}
		
		protected override ILCreate<RT> GetILCreate()
		{
			return ilcreate;
		}
		
		public ILRuntimeParametricFunction(string aName, ILBinary<PET, AET, RT> f, ILCreate<RT> create)
		{
			name = aName;
			ilfunc = f;
			ilcreate = create;
		}
		
	}// class
	
	/// <summary>
	/// RegisterScalarParametric creates this class, so its parameter is a plain PT value rather
	/// than an array.
	/// </summary>
	public class ILRuntimeScalarParametricFunction<PT, AET, RT> : ILScalarParametricFunction<PT, AET, RT>
	{
		
		protected string name;
		protected ILBinary1Scalar<PT, AET, RT> ilfunc;
		protected ILCreate<RT> ilcreate;
		
		protected override string GetName()
		{
			return name;
		}
		
		protected override ILBinary1Scalar<PT, AET, RT> GetILFunc()
		{
			return ilfunc;
		}
		
		protected override ILCreate<RT> GetILCreate()
		{
			return ilcreate;
		}
		
		public ILRuntimeScalarParametricFunction(string aName, ILBinary1Scalar<PT, AET, RT> f, ILCreate<RT> create)
		{
			name = aName;
			ilfunc = f;
			ilcreate = create;
		}
		
	}// class
	
}// namespace
