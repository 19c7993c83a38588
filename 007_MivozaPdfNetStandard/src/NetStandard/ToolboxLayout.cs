/*
 * Keeps eight byte values fixed at construction and returns each through its own read-only
 * property, plus one property that derives a value from three of them on every read.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class ToolboxLayout
    {
        /// <summary>
        /// These eight fields are assigned only in the constructor and never changed afterwards.
        /// </summary>
        private byte propStoreID;
        private byte keywordsList;
        private byte colorLength;
        private byte filterDisposed;
        private byte childData;
        private byte windowEnabled;
        private byte propStoreInitialized;
        private byte dataAvailable;

        /// <summary>
        /// Takes every byte unchecked, so any value from 0 to 255 is accepted and stored in
        /// parameter order.
        /// </summary>
        public ToolboxLayout(byte propStoreID, byte keywordsList,
            byte colorLength, byte filterDisposed,
            byte childData, byte windowEnabled,
            byte propStoreInitialized, byte dataAvailable)
        {
            this.propStoreID = propStoreID;
            this.keywordsList = keywordsList;
            this.colorLength = colorLength;
            this.filterDisposed = filterDisposed;
            this.childData = childData;
            this.windowEnabled = windowEnabled;
            this.propStoreInitialized = propStoreInitialized;
            this.dataAvailable = dataAvailable;
        }

        public byte JoinQueue
        {
            get { return propStoreID; }
        }

        public byte SplitNetwork
        {
            get { return keywordsList; }
        }

        public byte BuildIcon
        {
            // Byte arithmetic runs as int and the cast keeps only the low eight bits in an
            // unchecked context: 20 * 15 - 4 = 296 gives 40, and 2 * 3 - 10 = -4 gives 252.
            get { return (byte)(propStoreID * keywordsList - colorLength); }
        }

        public byte ClosePciture
        {
            get { return colorLength; }
        }

        public byte DeleteDrive
        {
            get { return filterDisposed; }
        }

        public byte GenerateLine
        {
            get { return childData; }
        }

        public byte ReplaceRegistry
        {
            get { return windowEnabled; }
        }

        public byte NavigateImage
        {
            get { return propStoreInitialized; }
        }

        public byte UpdateDirectory
        {
            get { return dataAvailable; }
        }
    }
}
