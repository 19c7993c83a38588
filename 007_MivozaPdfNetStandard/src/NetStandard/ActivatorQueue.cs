using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// Media rendition dictionary (/Type /Rendition /S /MR) played by a rendition action:
	/// the media clip (/C) and its play parameters (/P).
	/// </summary>
	internal class ActivatorQueue
	{
		private PdfCosDictionary dictionary;
		private PathManager mediaClip;

		internal ActivatorQueue()
			: this(new PdfCosDictionaryContainer())
		{
			this.dictionary[PdfNames.Type] = new PdfCosName("/Rendition");
			this.dictionary[PdfNames.S] = new PdfCosName("/MR");
		}

		internal ActivatorQueue(PdfCosDictionaryContainer renditionDictionary)
		{
			this.dictionary = renditionDictionary;
			PdfCosDictionary clip = renditionDictionary[PdfNames.C] as PdfCosDictionary;
			if (clip != null)
			{
				this.mediaClip = new PathManager(clip);
			}
		}

		/// <summary>
		/// Gets the rendition dictionary.
		/// </summary>
		internal PdfCosDictionary Dictionary
		{
			get { return this.dictionary; }
		}

		/// <summary>
		/// Gets or sets the media clip played by this rendition.
		/// </summary>
		internal PathManager MediaClip
		{
			get
			{
				return this.mediaClip;
			}
			set
			{
				this.mediaClip = value;
				this.dictionary[PdfNames.C] = value == null ? null : value.Dictionary;
			}
		}

		/// <summary>
		/// Gets or sets the rendition name (/N).
		/// </summary>
		internal string Name
		{
			get
			{
				return this.dictionary.GetKeyValueAsString("/N", string.Empty);
			}
			set
			{
				this.dictionary[PdfNames.N] = value == null ? null : new PdfCosString(value);
			}
		}

		/// <summary>
		/// Gets or sets whether the player shows its controller (/P /BE /C).
		/// </summary>
		internal bool ShowController
		{
			get
			{
				PdfCosDictionary bestEffort = this.GetPlayParameters(false);
				PdfCosBoolean controller = bestEffort == null ? null : bestEffort["/C"] as PdfCosBoolean;
				return controller != null && controller.Value;
			}
			set
			{
				this.GetPlayParameters(true)["/C"] = new PdfCosBoolean(value);
			}
		}

		/// <summary>
		/// Gets or sets the play duration in seconds (/P /BE /D); -1 means the media's own duration.
		/// </summary>
		internal double Duration
		{
			get
			{
				PdfCosDictionary bestEffort = this.GetPlayParameters(false);
				PdfCosDictionary duration = bestEffort == null ? null : bestEffort["/D"] as PdfCosDictionary;
				if (duration == null || duration.GetKeyValueAsString("/S", "/I") != "/T")
				{
					return -1;
				}
				PdfCosDictionary timespan = duration["/T"] as PdfCosDictionary;
				PdfCosNumber seconds = timespan == null ? null : timespan["/V"] as PdfCosNumber;
				return seconds == null ? -1 : seconds.Value;
			}
			set
			{
				PdfCosDictionary bestEffort = this.GetPlayParameters(true);
				PdfCosDictionary duration = new PdfCosDictionary();
				duration["/Type"] = new PdfCosName("/MediaDuration");
				if (value < 0)
				{
					duration["/S"] = new PdfCosName("/I");
				}
				else
				{
					PdfCosDictionary timespan = new PdfCosDictionary();
					timespan["/Type"] = new PdfCosName("/Timespan");
					timespan["/S"] = new PdfCosName("/S");
					timespan["/V"] = new PdfCosNumber(value);
					duration["/S"] = new PdfCosName("/T");
					duration["/T"] = timespan;
				}
				bestEffort["/D"] = duration;
			}
		}

		/// <summary>
		/// Returns the "best effort" media play parameters (/P /BE), creating them when asked.
		/// </summary>
		private PdfCosDictionary GetPlayParameters(bool create)
		{
			PdfCosDictionary parameters = this.dictionary["/P"] as PdfCosDictionary;
			if (parameters == null)
			{
				if (!create)
				{
					return null;
				}
				parameters = new PdfCosDictionary();
				parameters["/Type"] = new PdfCosName("/MediaPlayParams");
				this.dictionary["/P"] = parameters;
			}
			PdfCosDictionary bestEffort = parameters["/BE"] as PdfCosDictionary;
			if (bestEffort == null && create)
			{
				bestEffort = new PdfCosDictionary();
				parameters["/BE"] = bestEffort;
			}
			return bestEffort;
		}
	}
}
