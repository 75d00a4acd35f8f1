using Xamarin.Forms;

namespace Garvonia.Helpers
{
    /// <summary>Makes the tapped button (or label) grow for a moment.</summary>
    public class ExpandButtonTriggerAction : TriggerAction<VisualElement>
    {
        protected override async void Invoke(VisualElement sender)
        {
            await sender.ScaleTo(1.1, 100);
            await sender.ScaleTo(1, 100);
        }
    }
}
