/*
 * Ties this helper type to the ILNumerics license provider. Its constructor asks the .NET
 * LicenseManager to validate a license for its own type, which throws if none can be granted.
 */
namespace ILNumerics_Licensing
{
	[System.ComponentModel.LicenseProvider(typeof(ILNumerics.Licensing.ILLicenseProvider))]
	public class ILLicHelper_e07d20599e4a4d6da3350a63a7bba1f4_
	{
		public const string CH = "PQzs4IIe+kBbEQ/xNF3Phg==";

		public ILLicHelper_e07d20599e4a4d6da3350a63a7bba1f4_()
		{
			System.ComponentModel.LicenseManager.Validate(typeof(ILLicHelper_e07d20599e4a4d6da3350a63a7bba1f4_), this);
		}
	}
}
