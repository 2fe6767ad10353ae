using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;
using ManicTime.Client.Tracker.Win.EventTracking.Publishers.ApplicationTracking.Handlers;
using ManicTime.Client.Tracker.Win.EventTracking.Publishers.ApplicationTracking.Handlers.DocumentTracking;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Finkit.ManicTime.Common.Win32.COM;

namespace Plugins.AutoDeskInventor
{
    /// <summary>
    /// No caching, so each lookup reads the document from the running application again.
    /// </summary>
    [DocumentRetreiver(DocumentCacheOption = DocumentCacheOption.None)]
    public class InventorRetriever : DocumentRetreiverBase
    {
        private const uint RpcServerCallRetryLater = 0x8001010Au;

        protected override bool CheckForProcess(ApplicationInfo application)
        {
            // The process name is compared without regard to case.
            return String.Equals(application.ProcessName, "Inventor", StringComparison.OrdinalIgnoreCase);
        }

        protected override DocumentInfo GetDocument()
        {
            DocumentInfo documentInfo = null;
            dynamic inventorApplication = null;
            dynamic activeDocument = null;

            try
            {
                inventorApplication = MarshalEx.GetActiveObject("Inventor.Application");
                activeDocument = ReflectionDynamicWrapperExtension.AsDynamic(inventorApplication).ActiveDocument;
                dynamic fullFileName = ReflectionDynamicWrapperExtension.AsDynamic(activeDocument).FullFileName;
                // A null or empty path reports no document, and the finally block still runs.
                if (string.IsNullOrEmpty(fullFileName))
                {
                    return null;
                }

                documentInfo = new DocumentInfo();
                // The group name is the bare file name; for example "C:\Work\Gear.iam" gives
                // "Gear", while DocumentName keeps the full path.
                documentInfo.DocumentGroupName = Path.GetFileNameWithoutExtension(fullFileName);
                documentInfo.DocumentName = fullFileName;
                documentInfo.DocumentType = "Assembly";
            }
            finally
            {
                // Each object is released only if it was obtained, on success, early return or
                // exception alike.
                if (activeDocument != null)
                {
                    Marshal.ReleaseComObject(activeDocument);
                }
                if (inventorApplication != null)
                {
                    Marshal.ReleaseComObject(inventorApplication);
                }
            }

            return documentInfo;
        }

        private readonly Dictionary<string, DocumentInfo> _documentInfoDictionary = new Dictionary<string, DocumentInfo>();
    }
}
