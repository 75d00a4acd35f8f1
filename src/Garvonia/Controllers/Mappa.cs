using System.Threading.Tasks;

namespace Garvonia.Controllers
{
    /// <summary>The map of Capital's shops; this headless build draws none, so there is nothing to release.</summary>
    public class Mappa
    {
        public Task Dispose() => Task.CompletedTask;
    }
}
