namespace Mivoza.Pdf.NetStandard
{
    internal class ActivatorLayout
    {
        internal ushort propStoreID = 0;
        internal ulong keywordsList = 0;
        internal byte[] colorLength;
        internal ushort filterDisposed = 0;
        internal ushort childData = 0;
        internal ushort windowEnabled = 0;

        internal ushort propStoreInitialized = 0;
        internal ushort dataAvailable = 0;
        internal ushort childAddress = 0;
        internal ushort managerLength = 0;

        internal byte nextValues = 0;
        internal byte nextVersion = 0;
        internal byte containerCollection = 0;
        internal ushort currentReason = 0;

        internal byte keywords = 0;
        internal ushort urlHandle = 0;
        internal ushort captionPosition = 0;
        internal byte sessionSet = 0;

        internal ushort addressCache = 0;
        internal ushort childVersion = 0;
        internal byte messageHandle = 0;
        internal byte windowCount = 0;
        internal byte valuesLength = 0;

        internal byte versionSet = 0;
        internal ushort reasonInitialized = 0;
        internal ulong lastWrapper = 0;
        internal ulong outputMap = 0;

        internal ulong idCount = 0;
        internal ulong uriHandle = 0;
        internal ushort url = 0;
        internal ulong keywordsCollection = 0;

        internal ulong timerHeader = 0;
        internal ulong reasonToken = 0;
        internal ulong userDataInitialized = 0;
        internal ulong logCount = 0;

        internal ulong keywordsHeader = 0;

      
    }
}
