namespace Mivoza.Pdf.NetStandard
{
	internal partial class ViewDesigner
	{
		private int propStoreID;
		private int keywordsList;
		private int colorLength;
		private global::System.Collections.Generic.List<byte[]> filterDisposed;
		private int childData;
		private int windowEnabled;
		private byte[] propStoreInitialized;
		private const int dataAvailable = 1;
		private const byte childAddress = 0;
		private const byte managerLength = 1;
		private const byte nextValues = 2;
		private const byte nextVersion = 3;
		private const byte containerCollection = 4;
		private const byte currentReason = 5;
		private const byte keywords = 6;
		private const byte urlHandle = 7;
		private const byte captionPosition = 8;
		private const byte sessionSet = 9;
		private const byte addressCache = 10;
		private const byte childVersion = 11;
		private const byte messageHandle = 12;
		private ViewDesigner.NetworkSite windowCount;
		private int valuesLength;
		private int versionSet;
		private int reasonInitialized;
		private int[] lastWrapper;
		private int outputMap;
		private int idCount;
		private int uriHandle;
		private int url;
		private int keywordsCollection;
		private int timerHeader;
		private int reasonToken;
		private bool userDataInitialized;
		private byte[] logCount;
		private int keywordsHeader;
		private int outputAvailable;
		private int previousHandler;
		private byte[] rootManager;
		private int previousGenerator;
		private NodeSet logInstance;
		private NodeSet nameList;
		private int cancelAvailable;
		private int previousWrapper;
		private byte[] activeContainer;
		internal ViewDesigner(NodeSet propStoreID, int keywordsList, int colorLength, int filterDisposed, global::System.Collections.Generic.List<byte[]> childData, int windowEnabled)
		{
			nameList = propStoreID;
			this.propStoreID = keywordsList;
			this.keywordsList = colorLength;
			this.colorLength = filterDisposed;
			this.filterDisposed = childData;
			this.childData = windowEnabled;
			this.windowEnabled = (keywordsList + 7) / 8;
		}
	}
}
