// Stand-in for FFImageLoading.Transformations: the tint that the views add to their images.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class TintTransformation : ITransformation
    {
        public bool EnableSolidColor { get; set; }

        public string HexColor { get; set; }
    }
}
