// The app on the headless phone: prints each page that appears (its type and the texts it
// shows, list rows included) until Enter is pressed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Garvonia.Host
{
    public static class Program
    {
        public static void Main()
        {
            HeadlessPlatform.Init();
            var app = new App();
            app.PageAppearing += async (s, page) =>
            {
                await Task.Delay(1500);
                Console.WriteLine($"== {page.GetType().FullName}");
                foreach (var text in Texts(page).Where(t => !string.IsNullOrWhiteSpace(t)))
                    Console.WriteLine($"   {text}");
            };
            HeadlessPlatform.LoadApplication(app);
            Console.ReadLine();
        }

        static IEnumerable<string> Texts(Element element)
        {
            if (!(element is VisualElement visual) || visual.IsVisible)
            {
                if (element is Label label)
                    yield return label.Text;
                if (element is Button button)
                    yield return button.Text;
                var children = element is ItemsView list && list.ItemTemplate != null
                    ? HeadlessPlatform.RealizeItems(list).Cast<Element>()
                    : element.LogicalChildren;
                foreach (var child in children)
                    foreach (var text in Texts(child))
                        yield return text;
            }
        }
    }
}
