// Stand-in for FFImageLoading.Svg.Forms: the SVG image view, a CachedImage like the real one.
namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : FFImageLoading.Forms.CachedImage
    {
    }
}
