using Garvonia.Services;
using Garvonia.UserControls;
using Xamarin.Forms;

namespace Garvonia.Helpers
{
    /// <summary>What the code-built pages share: the native bar off, and the tab bar under the content.</summary>
    public static class LayoutUtils
    {
        /// <summary>Whether a shop is chosen, so the page can offer what needs one.</summary>
        public static bool InfoPagina(Page page) => Settings.IdNegozio != 0;

        /// <summary>For a page without the tab bar: the native bar goes, and it says whether a shop is chosen.</summary>
        public static bool InfoPaginaSenzaTasti(Page page)
        {
            InitializeNavBar(page);
            return InfoPagina(page);
        }

        public static void InitializeNavBar(Page page) => NavigationPage.SetHasNavigationBar(page, false);

        public static void InitializeFooter(Page page)
        {
            var contentPage = (ContentPage)page;
            var griglia = new Grid { RowSpacing = 0, RowDefinitions = { new RowDefinition(), new RowDefinition { Height = 70 } } };
            griglia.Children.Add(contentPage.Content, 0, 0);
            var barra = new TabbedNavigationBar();
            griglia.Children.Add(barra, 0, 1);
            contentPage.Content = griglia;
            page.Appearing += (s, e) => barra.AbilitaTab();
        }
    }
}
