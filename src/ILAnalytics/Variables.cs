/*
 * Wraps ILNumerics values as Analytics variables: a complex scalar, plus indexed variables that
 * hold real or complex arrays. The generic array base keeps its value in the data field, which
 * SetValue fills after a type check, and the indexing, typing and text members all read the shape
 * of that array. Row and column vectors take one index and matrices take two. In a matrix a
 * negative index selects a whole row or column, returned as a wrapper made by the subclass's
 * CreateSlicedData.
 */
using System;

using Analytics;
using Analytics.Symbolics;
using Analytics.Variables;

using ILNumerics;

namespace ILAnalytics
{
	public class ILComplexVariable : ScalarVariable
	{
		
		public override object Default()
		{
			return ILNumerics.complex.Zero;
		}
		
		protected override Type GetValueType()
		{
			return typeof(ILNumerics.complex);
		}
		
		public ILComplexVariable(string aName, ILNumerics.complex aValue) : base(aName, aValue)
		{
		}
		
	}// class
	
	
	public abstract class ILTemplateArrayVariable<T> : IndexedVariable
	{
		
		protected ILTemplateArray<T> data;
		
		protected abstract Type GetSlicedType();
		
		protected abstract ILTemplateArray<T> CreateSlicedData(ILArray<T> a);
		
		protected override Type GetBaseType()
		{
			return typeof(T);
		}

		/// <summary>
		/// Vectors are tested before matrices, so a row or column vector reports one index; shapes
		/// that are neither report their dimension count.
		/// </summary>
		protected override  int GetIndexCount()
		{
			// default to one dimensional in cases of vectors
			if (data.Data.IsRowVector || data.Data.IsColumnVector) {
				return 1;
			}

			if (data.Data.IsMatrix) {
				return 2;
			}
			
			return data.Data.Size.NumberOfDimensions;
		}
		
		protected override bool GetSlicingImplemented()
		{
			// Slicing is offered only for matrices; vectors and any other shape return false.
			if (data.Data.IsRowVector || data.Data.IsColumnVector) {
				return false;
			}

			if (data.Data.IsMatrix) {
				return true;
			}
			
			return false;
		}
		
		public override Type GetItemType(int[] indexes)
		{
			if (data == null) {
				return typeof(T);
			}
			
			if (data.Data.IsRowVector || data.Data.IsColumnVector) {
				return typeof(T);
			}
			
			if (data.Data.IsMatrix) {
				// A negative index stands for a whole dimension: [2, -1] or the single index [2]
				// gives row 2 as the sliced type, [-1, 3] gives column 3, and [2, 3] falls through
				// to the element type T.
				if (indexes.Length == 1 || indexes[1] < 0) {
					// data[index, *]
					return GetSlicedType();
				}

				if (indexes[0] < 0) {
					// data[*, index]
					return GetSlicedType();
				}
				
			}
			
			return typeof(T);
			
		}
		
		public override object GetItemValue(int[] indexes)
		{
			
			if (data == null || data.Data == null) {
				return null;
			}
			
			// A vector is read with one index placed on its free axis: index 4 reads (0, 4) of a
			// row vector and (4, 0) of a column vector.
			if (data.Data.IsRowVector) {
				return data.Data.GetValue(new int[]{0, indexes[0]});
			}

			if (data.Data.IsColumnVector) {
				return data.Data.GetValue(new int[]{indexes[0], 0});
			}

			
			if (data.Data.IsMatrix) {
				
				// a slice of ILArray
				ILArray<T> a = null;
				
				if (indexes.Length == 1 || indexes[1] < 0) {
					// data[index, *]
					a = data.Data[new ILNumerics.ILBaseArray[]{(double)(indexes[0]), ILMath.full}];
				}

				if (indexes[0] < 0) {
					// data[*, index]
					a = data.Data[new ILNumerics.ILBaseArray[]{ILMath.full, (double)(indexes[1])}];
				}

				
				// The slice is wrapped by the subclass, so ILRealArrayVariable returns an
				// ILRealArray and ILComplexArrayVariable returns an ILComplexArray.
				if (a != null) {
					// return a wrapping slice
					return CreateSlicedData(a);
				}
				
				
			}
			
			// Indexes that pick a single matrix element, and any index list on other shapes, go
			// straight to GetValue on the raw array.
			return data.Data.GetValue(indexes);
		}
		
		public override object Default()
		{
			return null;
		}
		
		protected override object GetValue()
		{
			return data;
		}
		
		protected override void SetValue(object value)
		{
			// Null is accepted and clears the variable; any other value must be type compatible
			// with ILTemplateArray<T>, or VariableValueTypeException is thrown before data
			// changes.
			if (value != null) {
				var varType = typeof(ILTemplateArray<T>);
				var valueType = value.GetType();
				if (!Utilities.TypeCompatible(varType, valueType)) {
					throw new VariableValueTypeException(varType, valueType);
				}
			}
			
			data = value as ILTemplateArray<T>;
		}
		
		// ToString related methods

		protected virtual string DataTypeToString()
		{
			if (data == null) {
				return Symbols.NullValue;
			}
			
			return data.ItemType;

		}

		protected override string TypeToString()
		{
			
			var dString = DataTypeToString();
			
			if (data == null) {
				return dString;
			}
			
			if (data.Data.IsColumnVector) {
				return dString  + " Column Vector";
			}

			if (data.Data.IsRowVector) {
				return dString  + " Row Vector";
			}
			
			// Any shape that is not a vector, including arrays with three or more dimensions, is
			// labelled Matrix.
			return dString + " Matrix";
		}

		protected override string ValueToString()
		{			
			if (data == null) {
				return Symbols.NullValue;
			}
			
			// The text is the item type followed by the size text; ToString below prints the raw
			// array's own text instead.
			return DataTypeToString() + Utilities.SafeToString(data.Data.Size);
		}
		
		public ILTemplateArrayVariable(string aName, ILTemplateArray<T> value) : base(aName, value)
		{
		}
		
		// string of value
		
		public string ValueString
		{
			get {
				return ValueToString();
			}
		}
		
		public string TypeString
		{
			get {
				return TypeToString();
			}
		}
		
		
		// Override Object
		
		public override string ToString()
		{
			
			var valueString = (data == null) ? Symbols.NullValue : data.Data.ToString();
			
			return Name + " = " + valueString;
		}
		


	}// class
	
	
	public sealed class ILRealArrayVariable : ILTemplateArrayVariable<double>
	{
		
		protected override Type GetSlicedType()
		{
			return typeof(ILRealArray);
		}

		protected override ILTemplateArray<double> CreateSlicedData(ILArray<double> a)
		{
			return new ILRealArray(a);
		}

		protected override Type GetValueType()
		{
			return typeof(ILRealArray);
		}
		
		public ILRealArrayVariable(string aName, ILRealArray value) : base(aName, value)
		{
		}
		
		/// <summary>
		/// The raw array is cast to ILRealArray and passed to the other constructor.
		/// </summary>
		public ILRealArrayVariable(string aName, ILArray<double> value) : this(aName, (ILRealArray)value)
		{
		}
		
		
	}// class
	
	public sealed class ILComplexArrayVariable : ILTemplateArrayVariable<ILNumerics.complex>
	{
		
		protected override Type GetSlicedType()
		{
			return typeof(ILComplexArray);
		}

		protected override ILTemplateArray<ILNumerics.complex> CreateSlicedData(ILArray<ILNumerics.complex> a)
		{
			return new ILComplexArray(a);
		}

		protected override Type GetValueType()
		{
			return typeof(ILComplexArray);
		}
		
		public ILComplexArrayVariable(string aName, ILComplexArray value) : base(aName, value)
		{
		}
		
	}// class

}// namespace
