namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Specifies the names of predefined icons for sound annotation.
	/// </summary>
	public class PdfSoundAnnotationName
	{
		/// <summary>
		/// Specifies the Speaker Icon Name for the Sound Annotation.
		/// </summary>
		public const string Speaker = "Speaker";

		/// <summary>
		/// Specifies the Microphone Icon Name for the Sound Annotation.
		/// </summary>
		public const string Microphone = "Microphone";

		internal static bool IsPredefined(string name)
		{
			return name == Speaker || name == Microphone;
		}
	}
}
