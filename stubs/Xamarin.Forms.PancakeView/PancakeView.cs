// Stand-in for Xamarin.Forms.PancakeView: a content view (the rounded, shadowed frame is not drawn).
namespace Xamarin.Forms.PancakeView
{
    public class PancakeView : ContentView
    {
    }
}
