/*
 * Declares three plain field holders with no behavior: one of five integers, one mixing integers
 * with four-entry flag and integer arrays, and one with seventeen-entry integer and short arrays
 * plus a 256-entry integer array, all arrays allocated when an instance is created.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.NetStandard
{
    internal class AddinQueue
    {
        internal int propStoreID;
        internal int keywordsList;
        internal int colorLength;
        internal int filterDisposed;
        internal int childData;
    }

    internal class TreeNodeManager
    {
        internal int keywordsList;
        internal int childData;
        internal int windowEnabled;
        internal int propStoreInitialized;
        internal int dataAvailable;
        internal bool[] propStoreID = new bool[4];
        internal int[] colorLength = new int[4];
        internal int[] filterDisposed = new int[4];
    }

    internal class FunctionManager
    {
        internal int[] propStoreID = new int[16 + 1];
        internal short[] keywordsList = new short[16 + 1];
        internal short[] colorLength = new short[16 + 1];
        internal int[] filterDisposed = new int[256];
    }
}
