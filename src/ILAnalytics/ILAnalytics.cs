using System;
using System.Globalization;

using NRTE;
using Analytics;
using Analytics.Syntactic;
using Analytics.Operators;
using Analytics.Functions;
using Analytics.Symbolics;
using Analytics.Symbolics.Values;

using ILNumerics;

namespace ILAnalytics
{
	public static class ILUtilities
	{
		// predefined values are all read-only
		
		// i, -i, +i
		
		public static readonly char ImaginarySymbol = 'i';
		public static readonly char PlusSymbol = '+';
		public static readonly char MinusSymbol = '-';
		public static readonly char UnitSymbol = '1';

		/// <summary>
		/// Reads literals such as "i", "3i", "2+4i" and "1e+5-i"; x stays zero when false is
		/// returned.
		/// </summary>
		public static bool IsComplex(string value, CultureInfo culture, out ILNumerics.complex x)
		{
			
			x = ILNumerics.complex.Zero;

			if (string.IsNullOrEmpty(value) || value.Length < 1) {
				return false;
			}
			
			bool b;
			
			// std notation
			// 1 + i
			
			if (value.Length == 1) {
				// A lone "i" is the imaginary unit.
				b = (value[0] == ImaginarySymbol);
				
				if (b) {
					x = new ILNumerics.complex(0, 1);
				}
			}
			else {

				// last
				char cLst = value[value.Length - 1];
				
				// next or this is symbol i
				// next of this can be + - digit
				char cNxtLst = value[value.Length - 2];
				
				// The last character must be i, preceded by a digit or sign, so names like "abci"
				// are rejected.
				b = (cLst == ImaginarySymbol && (char.IsDigit(cNxtLst) || cNxtLst == PlusSymbol || cNxtLst == MinusSymbol));
				
				if (b) {
					
					// these are names of variables
					// abcd + i, abc - it234 + i, u23 + i234
					
					// searching from rear
					
					// plus sign first
					int ndx = value.LastIndexOf(PlusSymbol);
					
					// The later of the last plus and the last minus sign is taken.
					if (value.LastIndexOf(MinusSymbol) > ndx) {
						// a later minus sign, imaginary part must be negative
						ndx = value.LastIndexOf(MinusSymbol);
					}
					
					// An index of zero is a leading sign, which belongs to the imaginary part and
					// is not a split point.
					if (ndx > 0) {
						// found
						// maybe exponent signs, i.e. i.exp. part is before +/-
						// i.e. **e+00**+i, **e-00**+i
						
						bool isExpSign = Parser.IsExponentSign(value, ndx);

						if (isExpSign) {
							// move to previous index
							
							var oriNdx = ndx;
							
							// If the sign belongs to an exponent, the search moves to the sign
							// before it, for example "2-1e+5i" splits before the minus.
							ndx = value.LastIndexOf(PlusSymbol, oriNdx - 1, oriNdx);
							if (value.LastIndexOf(MinusSymbol, oriNdx - 1, oriNdx) > ndx) {
								ndx = value.LastIndexOf(MinusSymbol, oriNdx - 1, oriNdx);
							}
						}
					}
					
					string iPart = string.Empty;
					string realPart = string.Empty;
					
					if (ndx > 0) {
						// there are two numbers, real and imaginary
						
						// breaking point
						realPart = value.Substring(0, ndx);
						// The imaginary part keeps its sign and drops the trailing i.
						iPart = value.Substring(ndx, value.Length - ndx - 1);
					}
					else {
						// only one number
						iPart = value.Substring(0, value.Length - 1);
					}
					
					// A bare sign means a unit coefficient, so "-" becomes "-1".
					if (iPart == PlusSymbol.ToString() || iPart == MinusSymbol.ToString()) {
						// + i, - i
						
						iPart = iPart + UnitSymbol;
					}

					double realValue = 0;
					double imaginaryValue = 0;
					
					iPart = iPart.Trim();
					iPart = iPart.Replace(" ", "");
					realPart = realPart.Trim();
					
					b = Parser.IsReal(iPart, culture, ref imaginaryValue);
					if (b) {
						
						if (!string.IsNullOrEmpty(realPart)) {
							b = Parser.IsReal(realPart, culture, ref realValue);
						}
						else {
							realValue = 0;
						}
						

						if (b) {
							x = new ILNumerics.complex(realValue, imaginaryValue);
						}
						
					}
					
				}
				
			}
			
			return b;
			
		}
		
	}
	
	/// <summary>
	/// The create delegates used to wrap raw ILNumerics results.
	/// </summary>
	public static class ILOperations
	{
		// Type Real
		
		public static ILRealArray ILCreateReal(ILArray<double> a)
		{
			return new ILRealArray(a);
		}
		
		// Type Complex
		
		public static ILComplexArray ILCreateComplex(ILArray<ILNumerics.complex> a)
		{
			return new ILComplexArray(a);
		}
		
	}// class
	
}// namespace
