// Stand-in for PACE.Common.Utils.LicenseChecking.ILicenseCheckService of the maker's PACE.Common library,
// which is not in this repository and which no registry serves. Nothing here implements it: the program
// that uses this library hands its own service to TordadexLicense.Initialize.
namespace PACE.Common.Utils.LicenseChecking
{
    public interface ILicenseCheckService
    {
        LicenseDetails Details { get; }

        bool IsLicenseStructureValidAndLicenseIsActive(string key);

        bool IsLicenseStructureValid(string key);
    }
}
