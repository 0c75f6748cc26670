/*
 * Keeps one process-wide license check service in a static field and forwards key checks and
 * license details to it. Initialize must run first; until then the field is null and every
 * forwarding member throws a NullReferenceException. Calling Initialize again replaces the service
 * for all later callers.
 */
using PACE.Common.Utils.LicenseChecking;

namespace Docu_Generator.Common.Licensing {
	public static class TordadexLicense {
		private static ILicenseCheckService licenseCheckService;

		public const int EvaluationScreenshotsLimit = 4;

		public static ILicenseCheckService LicenseCheckService => licenseCheckService;

		public static void Initialize(ILicenseCheckService licenseCheckService) {
			TordadexLicense.licenseCheckService = licenseCheckService;
		}

		/// <summary>
		/// Gets the details.
		/// </summary>
		/// <value>
		/// The details.
		/// </value>
		public static LicenseDetails Details => licenseCheckService.Details;

		public static bool IsLicenseStructureValidAndLicenseIsActive(string key) {
			return licenseCheckService.IsLicenseStructureValidAndLicenseIsActive(key);
		}

		public static bool IsLicenseStructureValid(string key) {
			return licenseCheckService.IsLicenseStructureValid(key);
		}
	}
}
