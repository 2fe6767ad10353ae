using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;
using Finkit.ManicTime.Shared.Plugins;

namespace Plugins.AutoDeskInventor;

[Plugin]
public class PluginRegistrator
{
    public PluginRegistrator(IServiceRegistry serviceRegistry)
    {
        // A single instance serves every lookup the host makes.
        serviceRegistry.RegisterInstance<IDocumentRetreiver>(new InventorRetriever());
    }
}
