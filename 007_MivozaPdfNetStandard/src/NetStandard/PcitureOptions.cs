/*
 * Declares internal constants, enums and one interface, with no executable logic. The
 * PcitureOptions struct holds only const values, so callers read them by name without creating an
 * instance. Some enums are marked Flags and combine by bitwise OR, while most of the others number
 * their members upward from zero. StoreQueue declares a long Number property and two methods that
 * each receive a save context as object and an object number as long, and implementers supply all
 * the behaviour.
 */
using System;

namespace Mivoza.Pdf.NetStandard
{
    #region Internal Types


    /// <summary>
    /// Has no instance fields, so default(PcitureOptions) carries no data; const members are fixed
    /// at compile time and substituted into each place that uses them.
    /// </summary>
    internal struct PcitureOptions
    {
        /// <summary>
        /// Short constants must stay within -32768 to 32767, and values such as -173 fit; the 65535
        /// entries below are declared int, since that value exceeds the range of short.
        /// </summary>
        internal const short propStoreID = -173;
        internal const short keywordsList = -174;
        internal const short colorLength = -156;
        internal const short filterDisposed = -157;
        internal const short childData = -39;
        internal const short windowEnabled = -110;
        internal const short propStoreInitialized = 2;
        internal const int dataAvailable = 2;
        internal const int childAddress = 1;
        internal const int managerLength = 38;
        internal const int nextValues = 65535;
        internal const int nextVersion = 65535;
        internal const short containerCollection = -169;
        internal const short currentReason = -168;
        internal const short keywords = -161;
        internal const short urlHandle = -160;
        internal const short captionPosition = -159;
        internal const int sessionSet = 65535;
        internal const short addressCache = -163;
        internal const short childVersion = -164;
        internal const short messageHandle = 1;
        internal const short windowCount = -162;
        internal const int valuesLength = 0;
        internal const int versionSet = 1;
        internal const int reasonInitialized = 2;
        internal const int lastWrapper = 8;
        internal const int outputMap = 1;
        internal const int idCount = 4;
        internal const int uriHandle = 2;
        internal const int url = 16;
        internal const short keywordsCollection = -175;
        internal const short timerHeader = -177;
        internal const short reasonToken = -109;
        internal const short userDataInitialized = -111;
        internal const short logCount = 6;
        internal const short keywordsHeader = -112;
        internal const int outputAvailable = 31;
        internal const int previousHandler = 3;
        internal const int rootManager = 7;
        internal const int previousGenerator = 5;
        internal const int logInstance = 0;
        internal const int nameList = 1;
        internal const int cancelAvailable = 2;
        internal const int previousWrapper = 0;
        internal const int activeContainer = 7;
        internal const short messageID = -171;
    }

    internal enum SelectionStack
    {
        propStoreID = 0,
        keywordsList = 1,
        colorLength = 2
    }

    internal enum StreamCollection
    {
        propStoreID = 0,
        keywordsList = 1
    }

    /// <summary>
    /// With a single flag of 1, the zero value has no name and ToString prints it as 0.
    /// </summary>
    [Flags]
    internal enum ViewScope
    {
        propStoreID = 1
    }

    internal enum ServerFactory
    {
        propStoreID = 0,
        keywordsList = 1,
        colorLength = 2,
        filterDisposed = 3,
        childData = 4
    }

    /// <summary>
    /// propStoreID is 0, so HasFlag(propStoreID) returns true for every value of this type.
    /// </summary>
    [Flags]
    internal enum SolutionStream
    {
        propStoreID = 0,
        keywordsList = 1,
        colorLength = 2,
        filterDisposed = 4,
        childData = 8,
        windowEnabled = 16,
        propStoreInitialized = 32,
        /// <summary>
        /// 63 is 1|2|4|8|16|32, the union of every nonzero member above it.
        /// </summary>
        dataAvailable = 63
    }

    internal enum ResourceScope
    {
        propStoreID = 0,
        keywordsList = 1,
        colorLength = 2,
        filterDisposed = 3
    }

    /// <summary>
    /// Members use bits 0 to 2 and bits 12 to 26, leaving bits 3 to 11 unassigned; the largest,
    /// 67108864, is bit 26.
    /// </summary>
    [Flags]
    internal enum SymbolInfo
    {
        propStoreID = 1,
        keywordsList = 2,
        colorLength = 4,
        filterDisposed = 16384,
        childData = 32768,
        windowEnabled = 65536,
        propStoreInitialized = 33554432,
        dataAvailable = 4096,
        childAddress = 8192,
        managerLength = 1048576,
        nextValues = 4194304,
        nextVersion = 8388608,
        containerCollection = 16777216,
        currentReason = 33554432,
        keywords = 131072,
        urlHandle = 262144,
        captionPosition = 524288,
        sessionSet = 2097152,
        addressCache = 67108864
    }

    /// <summary>
    /// Several pairs share one value, such as propStoreID and keywordsList at 0, so a switch cannot
    /// list both as separate case labels and ToString reports only one name for that value.
    /// </summary>
    internal enum ReferenceProvider
    {
        propStoreID = 0,
        keywordsList = 0,
        colorLength = 1,
        filterDisposed = 1,
        childData = 2,
        windowEnabled = 3,
        propStoreInitialized = 4,
        dataAvailable = 5,
        childAddress = 6,
        managerLength = 6,
        nextValues = 7,
        nextVersion = 8,
        containerCollection = 9,
        currentReason = 9
    }

    internal enum StreamService
    {
        propStoreID = 0,
        keywordsList = 1,
        colorLength = 2,
        filterDisposed = 3
    }

    /// <summary>
    /// Unspecified is 0, so an uninitialised field of this type reads as Unspecified.
    /// </summary>
    internal enum ProjectType
    {
        Unspecified = 0,
        propStoreID = 1,
        keywordsList = 2,
        colorLength = 3,
        filterDisposed = 4,
        childData = 5,
        windowEnabled = 6,
        propStoreInitialized = 7,
        dataAvailable = 8
    }

    internal enum StubScope
    {
        propStoreID = 0,
        keywordsList = 1,
        colorLength = 2,
        filterDisposed = 3,
        childData = 4,
        windowEnabled = 5,
        propStoreInitialized = 6,
        dataAvailable = 7,
        childAddress = 8,
        managerLength = 9,
        nextValues = 10,
        nextVersion = 11,
        containerCollection = 12,
        currentReason = 13,
        keywords = 14,
        urlHandle = 15,
        captionPosition = 16,
        sessionSet = 17,
        addressCache = 18,
        childVersion = 19,
        messageHandle = 20,
        windowCount = 21,
        valuesLength = 22,
        versionSet = 23,
        reasonInitialized = 24,
        lastWrapper = 25,
        outputMap = 26,
        idCount = 27,
        uriHandle = 28,
        url = 29,
        keywordsCollection = 30,
        timerHeader = 21
    }

    internal enum StubLoader
    {
        propStoreID = 0,
        keywordsList = 1,
        colorLength = 2,
        filterDisposed = 3,
        childData = 4,
        windowEnabled = 5
    }

    /// <summary>
    /// Both methods take the save context as object, so implementers must cast it to the type they
    /// expect; Number is read and written as long, the same type as the objectNumber parameters.
    /// </summary>
    internal interface StoreQueue
    {
        long AssignObjectNumber(object saveContext, long objectNumber);
        long Number { get; set; }
        void Write(object saveContext, long objectNumber);
    }

    [Flags]
    internal enum TextFileScope
    {
        propStoreID = 0,
        keywordsList = 1,
        colorLength = 2,
        filterDisposed = 3,
        childData = 4,
        windowEnabled = 5,
        propStoreInitialized = 6
    }

    #endregion Internal Types
}
