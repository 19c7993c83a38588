using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NetStandard
{
    internal class NetworkSettings : ViewOptions
    {
        bool updateDirectory;

        bool sortServer;

        internal NetworkSettings(PdfCosDictionary dictionary)
            : base(dictionary)
        {
        }

        internal bool UpdateDirectory
        {
            get
            {
                return updateDirectory;
            }
            set
            {
                updateDirectory = value;
            }
        }

        internal bool SortServer
        {
            get
            {
                return sortServer;
            }
            set
            {
                sortServer = value;
            }
        }
    }
}
