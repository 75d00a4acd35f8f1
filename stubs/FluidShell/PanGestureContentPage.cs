// Stand-in for FluidShell's PanGestureContentPage: a content page (the pan-to-close gesture
// belongs to the phone's renderer, which a headless run has not).
namespace FluidShell.PanGesture
{
    public class PanGestureContentPage : Xamarin.Forms.ContentPage
    {
    }
}
