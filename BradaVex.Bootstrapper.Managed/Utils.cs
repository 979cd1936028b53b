using System.Diagnostics;

namespace BradaVex.Bootstrapper.Managed
{
	internal static class Utils
	{
		/// <summary>
		/// A <see cref="ProductVersionType"/> determines the type of product version: Debug, Beta, Release.
		/// </summary>
		public const ProductVersionType VersionType = ProductVersionType.Release;

		public static void Reboot()
		{
			// Restarts the machine at once (-r, zero-second delay) without waiting.
			Process.Start("shutdown.exe", "-r -t 0");
		}
	}
}
