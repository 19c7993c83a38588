using System.Globalization;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents a Bates number provider.
	/// </summary>
	public class PdfBatesNumberProvider
	{
		/// <summary>
		/// Initializes an instance of the PdfBatesNumberProvider class.
		/// </summary>
		public PdfBatesNumberProvider()
		{   
			mStartNumber = 1;
			mNumberOfDigits = 6;
			mPrefix = "";
			mSuffix = "";
		}

		private int mStartNumber;
		/// <summary>
		/// Gets or sets the Bates number start number.
		/// </summary>
		public int StartNumber
		{
			get
			{
				return mStartNumber;
			}
			set
			{
				mStartNumber = value;
			}
		}

		private int mNumberOfDigits;
		/// <summary>
		/// Gets or sets the number of the digits of the Bates number.
		/// </summary>
		public int NumberOfDigits
		{
			get
			{
				return mNumberOfDigits;
			}
			set
			{
				mNumberOfDigits = value;
			}
		}

		private string mPrefix;
		/// <summary>
		/// Gets or sets the Bates number prefix.
		/// </summary>
		public string Prefix
		{
			get
			{
				return mPrefix;
			}
			set
			{
				// Null is stored as empty, so Prefix and Suffix never return null.
				mPrefix = value ?? "";
			}
		}

		private string mSuffix;
		/// <summary>
		/// Gets or sets the Bates number suffix.
		/// </summary>
		public string Suffix
		{
			get
			{
				return mSuffix;
			}
			set
			{
				mSuffix = value ?? "";
			}
		}

		internal string GetSettings()
		{
			// Invariant culture keeps the numbers as plain digits whatever the current culture is.
			return string.Format(CultureInfo.InvariantCulture, "<Bates start=\"{0}\" ndigits=\"{1}\" prefix=\"{2}\" suffix=\"{3}\"/>", mStartNumber, mNumberOfDigits, mPrefix, mSuffix);
		}

		internal string GetBatesNumber(int pageIndex)
		{
			// Number is StartNumber plus pageIndex, left-padded with zeros to NumberOfDigits;
			// start 1, index 4, 6 digits gives "000005". PadLeft never truncates, so wider numbers
			// keep every digit, and a negative NumberOfDigits throws.
			string number = string.Format(CultureInfo.InvariantCulture, "{0}", mStartNumber + pageIndex).PadLeft(mNumberOfDigits, '0');
			return mPrefix + number + mSuffix;
		}
    }
}
