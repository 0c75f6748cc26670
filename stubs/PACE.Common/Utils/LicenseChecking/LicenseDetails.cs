// Stand-in for PACE.Common.Utils.LicenseChecking.LicenseDetails of the maker's PACE.Common library,
// which is not in this repository and which no registry serves: the member that this library reads.
namespace PACE.Common.Utils.LicenseChecking
{
    public class LicenseDetails
    {
        public bool IsLicensed { get; set; }
    }
}
