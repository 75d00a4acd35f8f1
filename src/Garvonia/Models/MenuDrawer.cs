/*
 * Holds the title, icon, description and LineaColorata text of one menu entry.
 */
namespace Garvonia.Models
{
    public class MenuDrawer
    {
        public string Title { get; set; }
        public string Icona { get; set; }
        public string Descrizione { get; set; }
        public string LineaColorata { get; set; }
    }
}
