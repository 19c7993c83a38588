namespace Mivoza.Pdf.NetStandard
{
    internal class ActivityLoader
    {
        internal ushort propStoreID = 0;
        internal byte[] keywordsList;
        internal ushort colorLength = 0;
        internal ushort filterDisposed = 0;
        internal ushort childData = 0;
        internal ushort windowEnabled = 0;

        internal short propStoreInitialized = 0;
        internal short dataAvailable = 0;
        internal short childAddress = 0;
        internal short managerLength = 0;

        internal short nextValues = 0;
        internal short nextVersion = 0;
        internal short containerCollection = 0;
    }
}
