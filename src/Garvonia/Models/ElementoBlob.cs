namespace Garvonia.Models
{
    /// <summary>An entry of a folder of the customer's documents: a folder or a file.</summary>
    public class ElementoBlob
    {
        public string Nome { get; set; }
        public bool Cartella { get; set; }

        public string ImageFolder => Cartella ? "resource://Garvonia.Resources.folder.svg" : "resource://Garvonia.Resources.file.svg";
    }
}
