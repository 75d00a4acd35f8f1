// Stand-in for FFImageLoading.Forms (cached image view and its source converter). Headless, no
// image is decoded: the view keeps the source, aspect and transformations it is given.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Work
{
    public interface ITransformation
    {
    }
}

namespace FFImageLoading.Forms
{
    public class CachedImage : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage));
        public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(CachedImage), Aspect.AspectFit);
        public static readonly BindableProperty DownsampleToViewSizeProperty = BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource Source
        {
            get => (ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public Aspect Aspect
        {
            get => (Aspect)GetValue(AspectProperty);
            set => SetValue(AspectProperty, value);
        }

        public bool DownsampleToViewSize
        {
            get => (bool)GetValue(DownsampleToViewSizeProperty);
            set => SetValue(DownsampleToViewSizeProperty, value);
        }

        public List<ITransformation> Transformations { get; set; } = new List<ITransformation>();
    }

    /// <summary>Turns "resource://" (an embedded resource of the app), http(s) and file names into an
    /// ImageSource; the image is read only when a renderer asks for it.</summary>
    public class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return null;
            if (value.StartsWith("resource://"))
            {
                var name = value.Substring("resource://".Length);
                return ImageSource.FromStream(() => AppDomain.CurrentDomain.GetAssemblies()
                    .Select(a => a.IsDynamic ? null : a.GetManifestResourceStream(name)).FirstOrDefault(s => s != null));
            }
            return value.StartsWith("http")
                ? ImageSource.FromStream(() => new HttpClient().GetStreamAsync(value).Result)
                : ImageSource.FromFile(value);
        }
    }
}
