// Stand-in for Autodesk Inventor, a CAD program that is not rebuilt here: an application with its
// active document, which runs as "Inventor.Application" once started.
using Finkit.ManicTime.Common.Win32.COM;

namespace Inventor
{
    public class Application
    {
        private const string ProgId = "Inventor.Application";

        public Document ActiveDocument { get; private set; }

        /// <summary>
        /// Starts the application as the running one, with the document at the full path active; an
        /// empty path is a new, unsaved document.
        /// </summary>
        public static Application Start(string fullFileName)
        {
            var application = new Application { ActiveDocument = new Document { FullFileName = fullFileName } };
            MarshalEx.RunningObjects[ProgId] = application;
            return application;
        }

        public void Quit()
        {
            MarshalEx.RunningObjects.Remove(ProgId);
        }
    }

    public class Document
    {
        public string FullFileName { get; set; }
    }
}
