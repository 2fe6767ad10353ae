// Plays the host's part: creates the plug-in's [Plugin] classes with a service registry, then asks
// each registered document retriever for the document of the named process.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Finkit.ManicTime.Shared.Plugins;
using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;
using Plugins.AutoDeskInventor;

namespace Example
{
    /// <summary>
    /// Registrations stay in order and duplicates are kept. GetAll matches the registered type
    /// exactly, so an instance registered as a base type or interface is returned only for that
    /// type.
    /// </summary>
    public class ServiceRegistry : IServiceRegistry
    {
        private readonly List<KeyValuePair<Type, object>> _registrations = new List<KeyValuePair<Type, object>>();

        public void RegisterInstance<T>(T instance)
        {
            _registrations.Add(new KeyValuePair<Type, object>(typeof(T), instance));
        }

        public IEnumerable<T> GetAll<T>()
        {
            // The query is lazy, so it also sees registrations added after GetAll is called.
            return _registrations.Where(registration => registration.Key == typeof(T)).Select(registration => (T)registration.Value);
        }
    }

    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("Usage: Example.exe PROCESS_NAME [DOCUMENT_PATH]");
                Console.WriteLine("With a document path, Inventor runs with that document active; an empty path is an unsaved one.");
                return 2;
            }

            var registry = new ServiceRegistry();
            // Only types marked with [Plugin] directly, not through inheritance. Each needs a
            // constructor that takes the registry, or CreateInstance throws.
            foreach (var type in typeof(PluginRegistrator).Assembly.GetTypes().Where(type => type.IsDefined(typeof(PluginAttribute), false)))
            {
                Activator.CreateInstance(type, registry);
            }
            // Inventor must be running before the retrievers are asked. Without a path, none is
            // started.
            if (args.Length > 1)
            {
                Inventor.Application.Start(args[1]);
            }

            foreach (var retriever in registry.GetAll<IDocumentRetreiver>())
            {
                DocumentInfo document;
                try
                {
                    document = retriever.GetDocumentInfo(new ApplicationInfo { ProcessName = args[0] });
                }
                catch (COMException exception)
                {
                    Console.WriteLine(exception.Message);
                    return 1;
                }
                if (document == null)
                {
                    Console.WriteLine("No document");
                    continue;
                }
                Console.WriteLine("Group: " + document.DocumentGroupName);
                Console.WriteLine("Document: " + document.DocumentName);
                Console.WriteLine("Type: " + document.DocumentType);
            }
            return 0;
        }
    }
}
