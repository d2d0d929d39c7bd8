// Stand-in for the outside ILNumerics library (no registry serves it), written from its callers:
// the exception type, the licence provider named by the ILNumerics_Licensing helpers, and the
// BuildingBlocks namespace that callers import.
using System;
using System.ComponentModel;

namespace ILNumerics.Exceptions
{
    public class ILArgumentException : ArgumentException
    {
        public ILArgumentException(string message) : base(message) { }
    }
}

namespace ILNumerics.Licensing
{
    /// <summary>Grants no licence: validating any type throws LicenseException (or gives null when
    /// exceptions are not allowed). There is no key and no way around it.</summary>
    public class ILLicenseProvider : LicenseProvider
    {
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            if (allowExceptions)
                throw new LicenseException(type, instance, "No ILNumerics licence is available to " + type + ".");
            return null;
        }
    }
}

namespace ILNumerics.BuildingBlocks
{
    // Imported by callers; a namespace of a referenced assembly is only visible through a type in it.
    internal static class NamespaceMarker { }
}
