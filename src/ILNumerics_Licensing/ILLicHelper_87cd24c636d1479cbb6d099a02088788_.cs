/*
 * Every construction asks the .NET LicenseManager to validate the type through ILLicenseProvider.
 */
using System.ComponentModel;
using ILNumerics.Licensing;

namespace ILNumerics_Licensing {
  [LicenseProvider(typeof(ILLicenseProvider))]
  public class ILLicHelper_87cd24c636d1479cbb6d099a02088788_ {
    public const string CH = "VUZAQNlP5ehrjwY84Ix9Hg==";
    public ILLicHelper_87cd24c636d1479cbb6d099a02088788_() {
      LicenseManager.Validate(typeof(ILLicHelper_87cd24c636d1479cbb6d099a02088788_), this);
    }
  }
}
