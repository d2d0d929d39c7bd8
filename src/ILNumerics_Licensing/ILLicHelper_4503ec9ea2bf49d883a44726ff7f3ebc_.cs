/*
 * Validates a license each time an instance is created: the constructor asks LicenseManager to
 * check this type through the provider named in the attribute.
 */
namespace ILNumerics_Licensing {
    using System.ComponentModel;
    using ILNumerics.Licensing;
    
    [LicenseProviderAttribute(typeof(ILLicenseProvider))]
    public class ILLicHelper_4503ec9ea2bf49d883a44726ff7f3ebc_ {
        public const string CH = "<LICENSE_HASH_PLACEHOLDER>";
        public ILLicHelper_4503ec9ea2bf49d883a44726ff7f3ebc_() {
            System.ComponentModel.LicenseManager.Validate(typeof(ILLicHelper_4503ec9ea2bf49d883a44726ff7f3ebc_),this);
        }
    }
}
