// Stand-in for the ConstantsBase of the LanraNor.Utilities library, which can't be had here:
// the product facts that a program's Constants class overrides.
using System;

namespace LanraNor.Utilities
{
	/// <summary>
	/// Base of a product's constants.
	/// </summary>
	public abstract class ConstantsBase
	{
		public abstract string TrialFileName { get; }

		public abstract string RegisteredFileName { get; }

		public abstract string ProductName { get; }

		public abstract string BuildDate { get; }

		public abstract string ProductVersion { get; }

		public abstract string ShortProductName { get; }

		public abstract int TrialDaysAmount { get; }

		public abstract bool IsShowExpiredMessage { get; }

		public abstract bool IsProductExpired { get; }
	}
}
