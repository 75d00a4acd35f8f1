using System;
using Xamarin.Forms;

namespace Garvonia.Models
{
    /// <summary>A photo of a service, from its address on the server.</summary>
    public class PrestazioneFoto
    {
        public PrestazioneFoto(string url) => PhotoImageSource = ImageSource.FromUri(new Uri(url));

        public ImageSource PhotoImageSource { get; }
    }
}
