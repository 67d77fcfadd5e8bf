using System;

namespace SPSTemplateLanguageConverter
{
	/// <summary>
	/// Constants class.
	/// </summary>
	public class Constants : LanraNor.Utilities.ConstantsBase 
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public Constants()
		{}

		///<Summary>
		/// returns the file name of the trial file
		///</Summary>
		public override string TrialFileName
		{
			get
			{
				return "";
			}
		}

		///<Summary>
		/// returns the file name of the registered file
		///</Summary>
		public override string RegisteredFileName
		{
			get
			{
				return "";
			}
		}

		///<Summary>
		/// returns the Product name
		///</Summary>
		public override string ProductName
		{
			get
			{
				return "SharePoint Template Language Converter";
			}
		}

		/// <Summary>
		/// returns the build date
		/// </Summary>
		public override string BuildDate
		{
			get
			{
			    // Held as display text, not a parsed date.
			    return "April 8, 2007";
			}
		}

		/// <Summary>
		/// returns the product version
		/// </Summary>
		public override string ProductVersion
		{
			get
			{
				// Kept as a string so the version text is shown exactly as written.
				return "1.0.04";
			}
		}

		///<Summary>
		/// returns the short Product name
		///</Summary>
		public override string ShortProductName
		{
			get
			{
				return "TLC";
			}
		}

		///<Summary>
		/// returns the product license Period (number of trial days)
		///</Summary>
		public override int TrialDaysAmount
		{
			get
			{
				// Zero trial days; this value and the expiry flags are independent overrides and
				// must be changed together.
				return 0;
			}
		}

		///<Summary>
		/// returns a boolean indicating whether to show the trial expired message if the trial is expired
		///</Summary>
		public override bool IsShowExpiredMessage
		{
			get
			{
				// Always false, so no expired-trial message is requested even though the other
				// trial values are zero.
				return false;
			}
		}

		/// <summary>
		/// returns a boolean indicating whether the product is license expired
		/// </summary>
		public override bool IsProductExpired
		{
			get
			{
				// Fixed to false, so this build always reports itself as unexpired whatever date
				// it runs on.
				return false;
			}
		}
	}
}
