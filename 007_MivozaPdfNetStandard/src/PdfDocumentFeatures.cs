/*
 * Holds a mutable set of on/off switches naming parts of a PDF document, such as pages, page
 * graphics, annotations, outline, form fields, scripts, attachments, named destinations, threads
 * and structure tree. The public constructor turns on pages alone, while the internal one sets
 * every switch to a single value. Each property reads and writes its own field with no checks, and
 * two internal properties keep their values in the fields buildIcon and closePicture.
 */
namespace Mivoza.Pdf
{
	public class PdfDocumentFeatures
	{
		/// <summary>
		/// Only pages start enabled; every other field keeps the bool default of false, which the
		/// explicit false assignments restate.
		/// </summary>
		public PdfDocumentFeatures()
		{
			this.buildIcon = false;
			this.closePicture = false;
			this.enablePages = true;
		}

		/// <summary>
		/// Gives all ten fields the same value, so false turns off pages too, unlike the public
		/// constructor.
		/// </summary>
		internal PdfDocumentFeatures(bool enableAll)
		{
			this.enableDocumentFileAttachments = enableAll;
			this.enableDocumentFormFields = enableAll;
			this.enableDocumentJavaScriptFragments = enableAll;
			this.enableDocumentNamedDestinations = enableAll;
			this.enableDocumentOutline = enableAll;
			this.closePicture = enableAll;
			this.buildIcon = enableAll;
			this.enablePageAnnotations = enableAll;
			this.enablePageGraphics = enableAll;
			this.enablePages = enableAll;
		}

		public bool EnablePages
		{
			get
			{
				return this.enablePages;
			}
			set
			{
				this.enablePages = value;
			}
		}

		public bool EnablePageGraphics
		{
			get
			{
				return this.enablePageGraphics;
			}
			set
			{
				this.enablePageGraphics = value;
			}
		}

		public bool EnablePageAnnotations
		{
			get
			{
				return this.enablePageAnnotations;
			}
			set
			{
				this.enablePageAnnotations = value;
			}
		}

		public bool EnableDocumentOutline
		{
			get
			{
				return this.enableDocumentOutline;
			}
			set
			{
				this.enableDocumentOutline = value;
			}
		}

		public bool EnableDocumentFormFields
		{
			get
			{
				return this.enableDocumentFormFields;
			}
			set
			{
				this.enableDocumentFormFields = value;
			}
		}

		public bool EnableDocumentJavaScriptFragments
		{
			get
			{
				return this.enableDocumentJavaScriptFragments;
			}
			set
			{
				this.enableDocumentJavaScriptFragments = value;
			}
		}

		public bool EnableDocumentFileAttachments
		{
			get
			{
				return this.enableDocumentFileAttachments;
			}
			set
			{
				this.enableDocumentFileAttachments = value;
			}
		}

		public bool EnableDocumentNamedDestinations
		{
			get
			{
				return this.enableDocumentNamedDestinations;
			}
			set
			{
				this.enableDocumentNamedDestinations = value;
			}
		}

		/// <summary>
		/// Backed by buildIcon; being internal, it can only be changed from within this assembly.
		/// </summary>
		internal bool EnableDocumentThreads
		{
			get
			{
				return this.buildIcon;
			}
			set
			{
				this.buildIcon = value;
			}
		}

		/// <summary>
		/// Backed by closePicture and, like document threads, not settable from outside the
		/// assembly.
		/// </summary>
		internal bool EnableDocumentStructureTree
		{
			get
			{
				return this.closePicture;
			}
			set
			{
				this.closePicture = value;
			}
		}

		private bool enablePages;

		private bool enablePageGraphics;

		private bool enablePageAnnotations;

		private bool enableDocumentOutline;

		private bool enableDocumentFormFields;

		private bool enableDocumentJavaScriptFragments;

		private bool enableDocumentFileAttachments;

		private bool enableDocumentNamedDestinations;

		private bool buildIcon;

		private bool closePicture;
	}
}
