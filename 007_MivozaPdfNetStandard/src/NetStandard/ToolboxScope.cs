using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.NetStandard
{
    internal class ToolboxScope
    {
        #region Internal Fields

        string messageDescriptor;

        string colorWidget;

        string loggerContext;

        string filterDeployment;

        double sessionValue;

        bool windowEnabled;

        string propStoreInitialized;

        double[] dataAvailable;

        double cellCondition;
        double managerLength;

        string nextValues = "FontSpecific";

        double nextVersion;

        double containerCollection;

        double currentReason;

        double keywords;
        double urlHandle;
        double captionPosition;
        Dictionary<int, double> sessionSet;

        double addressCache;
        double childVersion;
        int messageHandle;
        int windowCount;

        #endregion

        #region Constructors

        internal ToolboxScope()
        {
            messageDescriptor = "";
            colorWidget = "";
            loggerContext = "";
            filterDeployment = "";
            sessionValue = 0.0;
            windowEnabled = false;
            propStoreInitialized = "";
            dataAvailable = new double[] { -50.0, -200.0, 1000.0, 900.0 };
            cellCondition = -100.0;
            managerLength = 50.0;
            nextValues = "FontSpecific";
            nextVersion = 700.0;
            containerCollection = 480.0;
            currentReason = 800.0;
            keywords = -200.0;
            urlHandle = 0.0;
            captionPosition = 80.0;
            sessionSet = new Dictionary<int, double>();
        }

        #endregion

        #region Internal Properties

        internal string CheckPartition
        {
            get
            {
                return messageDescriptor;
            }
            set
            {
                messageDescriptor = value;
            }
        }

        internal string ClearIcon
        {
            get
            {
                return colorWidget;
            }
            set
            {
                colorWidget = value;
            }
        }

        internal string RegisterTreeNode
        {
            get
            {
                return loggerContext;
            }
            set
            {
                loggerContext = value;
            }
        }

        internal string PrintActivity
        {
            get
            {
                return filterDeployment;
            }
            set
            {
                filterDeployment = value;
            }
        }

        internal double ClearDirectory
        {
            get
            {
                return sessionValue;
            }
            set
            {
                sessionValue = value;
            }
        }

        internal bool OrderPartition
        {
            get
            {
                return windowEnabled;
            }
            set
            {
                windowEnabled = value;
            }
        }

        internal string AddPackage
        {
            get
            {
                return propStoreInitialized;
            }
            set
            {
                propStoreInitialized = value;
            }
        }

        internal double[] AllocateClient
        {
            get
            {
                return dataAvailable;
            }
            set
            {
                dataAvailable = value;
            }
        }

        internal double OrderMethod
        {
            get
            {
                return cellCondition;
            }
            set
            {
                cellCondition = value;
            }
        }

        internal double RegisterToolbar
        {
            get
            {
                return managerLength;
            }
            set
            {
                managerLength = value;
            }
        }

        internal string OpenPackage
        {
            get
            {
                return nextValues;
            }
            set
            {
                nextValues = value;
            }
        }

        internal double DeployEditor
        {
            get
            {
                return nextVersion;
            }
            set
            {
                nextVersion = value;
            }
        }

        internal double DisposeEditor
        {
            get
            {
                return containerCollection;
            }
            set
            {
                containerCollection = value;
            }
        }

        internal double BuildBookmark
        {
            get
            {
                return currentReason;
            }
            set
            {
                currentReason = value;
            }
        }

        internal double CleanSolution
        {
            get
            {
                return keywords;
            }
            set
            {
                keywords = value;
            }
        }

        internal double SortFunction
        {
            get
            {
                return urlHandle;
            }
            set
            {
                urlHandle = value;
            }
        }

        internal double ShowControl
        {
            get
            {
                return captionPosition;
            }
            set
            {
                captionPosition = value;
            }
        }

        internal Dictionary<int, double> GenerateDisk
        {
            get
            {
                return sessionSet;
            }
        }

        internal int ConnectDatabase
        {
            get
            {
                int flags = 0;
                if (OrderPartition)
                {
                    flags |= 1;
                }
                if (OpenPackage == "AdobeStandardEncoding" || OpenPackage == "StandardEncoding")
                {
                    flags |= 32;
                }
                else
                {
                    flags |= 4;
                }
                if (ClearDirectory < 0.0)
                {
                    flags |= 64;
                }
                if (CheckPartition.IndexOf("Caps") >= 0 || CheckPartition.EndsWith("SC"))
                {
                    flags |= 131072;
                }
                if (PrintActivity == "Bold")
                {
                    flags |= 262144;
                }
                return flags;
            }
        }

        internal double UpdateFile
        {
            get
            {
                return addressCache;
            }
            set
            {
                addressCache = value;
            }
        }

        internal double ShowSolution
        {
            get
            {
                return childVersion;
            }
            set
            {
                childVersion = value;
            }
        }

        internal int FindProcess
        {
            get
            {
                return messageHandle;
            }
            set
            {
                messageHandle = value;
            }
        }

        internal int ClearContext
        {
            get
            {
                return windowCount;
            }
            set
            {
                windowCount = value;
            }
        }

        #endregion
    }
}
