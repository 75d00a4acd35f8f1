/*
 * Builds the control template for a bordered content view on the page: a clipping Frame wraps a
 * ContentPresenter, and both copy their look and content from the control the template is applied
 * to.
 */
namespace Garvonia.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Xaml;

    using Garvonia.ViewModels;

    public partial class MainPage : Xamarin.Forms.ContentPage
    {
        private static ControlTemplate CreateBorderTemplate()
        {
            // The factory runs once per templated control, so each control gets its own Frame and
            // presenter rather than sharing them.
            return new ControlTemplate(() =>
            {
                var content = new ContentPresenter
                {
                    StyleId = "PART_Content",
                    BackgroundColor = Color.Transparent
                };
                // These bindings look up properties by name on the templated control, not on the
                // binding context.
                content.SetBinding(Element.AutomationIdProperty, new Binding("AutomationId", source: RelativeBindingSource.TemplatedParent));
                content.SetBinding(ContentPresenter.ContentProperty, new Binding("Content", source: RelativeBindingSource.TemplatedParent));

                // With zero padding the content fills the frame, and clipping trims it to the
                // rounded corners.
                var border = new Frame
                {
                    StyleId = "PART_Border",
                    Padding = new Thickness(0),
                    HasShadow = false,
                    IsClippedToBounds = true
                };
                border.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BackgroundColor", source: RelativeBindingSource.TemplatedParent));
                border.SetBinding(Frame.BorderColorProperty, new Binding("BorderColor", source: RelativeBindingSource.TemplatedParent));
                border.SetBinding(Frame.CornerRadiusProperty, new Binding("CornerRadius", source: RelativeBindingSource.TemplatedParent));
                border.Content = content;

                // Attaching a new scope to the root keeps the PART_ names local to this one
                // template instance.
                var scope = new NameScope();
                NameScope.SetNameScope(border, scope);
                ((INameScope)scope).RegisterName("PART_Border", border);
                ((INameScope)scope).RegisterName("PART_Content", content);

                return border;
            });
        }
    }
}
