/*
 * Builds an about page in code. It has a header with a back control and a title, a body listing
 * staff and credits from two bound collections, and a footer with the app name and social icons. A
 * waiting animation spans all three rows. Commands and texts bind by path to the BindingContext
 * that Prism's locator assigns. Swiping right runs the same BackCommand as the back button.
 */
using Garvonia.Behaviors;
using Garvonia.Helpers;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Lottie.Forms;
using Prism.Mvvm;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garvonia.Views
{
	public partial class About : ContentPage
	{
		public About()
		{
			InitializeComponent();
			// Bindings created above stay unresolved until the autowired view model becomes the
			// BindingContext.
			ViewModelLocator.SetAutowireViewModel(this, true);
		}

		/// <summary>
		/// Builds the page in code; its bindings resolve against the page's BindingContext, the cells' against their items.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = Application.Current.Resources;
			var imageSourceConverter = new FFImageLoading.Forms.ImageSourceConverter();

			BackgroundColor = (Color)resources["Nero"];
			SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
			NavigationPage.SetHasNavigationBar(this, false);

			var rootGrid = new Grid
			{
				BackgroundColor = (Color)resources["ColoreBgPagina"]
			};

			var shadeImage = new SvgCachedImage
			{
				Margin = new Thickness(0, -1, 0, 0),
				Aspect = Aspect.AspectFill
			};
			shadeImage.SetValue(CachedImage.SourceProperty, imageSourceConverter.ConvertFromInvariantString("resource://Garvonia.Resources.sfumatura.svg"));
			rootGrid.Children.Add(shadeImage);

			var layoutGrid = new Grid
			{
				RowSpacing = 0,
				ColumnSpacing = 0,
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = new GridLength(100) },
					new ColumnDefinition { Width = new GridLength(50) }
				},
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(100) },
					new RowDefinition { Height = GridLength.Star },
					new RowDefinition { Height = new GridLength(80) }
				}
			};

			var swipeBack = new SwipeGestureRecognizer { Direction = SwipeDirection.Right };
			swipeBack.SetBinding(SwipeGestureRecognizer.CommandProperty, "BackCommand");
			layoutGrid.GestureRecognizers.Add(swipeBack);

			// Header: back button and title
			var headerGrid = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(50) },
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = new GridLength(50) }
				}
			};
			Grid.SetColumnSpan(headerGrid, 3);

			var backButton = new Grid { HorizontalOptions = LayoutOptions.EndAndExpand };
			var backTapped = new ViewTappedButtonBehavior();
			backTapped.SetValue(ViewTappedButtonBehavior.AnimationTypeProperty, Garvonia.Behaviors.AnimationType.Scale);
			backTapped.SetBinding(ViewTappedButtonBehavior.CommandProperty, "BackCommand");
			backButton.Behaviors.Add(backTapped);

			var backIcon = new SvgCachedImage { Style = (Style)resources["Back"] };
			backIcon.SetValue(CachedImage.SourceProperty, imageSourceConverter.ConvertFromInvariantString("resource://Garvonia.Resources.back.svg"));
			backButton.Children.Add(backIcon);
			headerGrid.Children.Add(backButton);

			var titleLabel = new Label { Style = (Style)resources["Titolo"] };
			Grid.SetColumn(titleLabel, 1);
			titleLabel.SetBinding(Label.TextProperty, new TranslateExtension { Text = "FattaDaNoi" }.ProvideValue(null));
			var titleTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			titleTap.SetBinding(TapGestureRecognizer.CommandProperty, "TokenCommand");
			titleLabel.GestureRecognizers.Add(titleTap);
			headerGrid.Children.Add(titleLabel);
			layoutGrid.Children.Add(headerGrid);

			// Version label, tapping it logs out
			var versionLabel = new Label
			{
				Margin = new Thickness(0, 10, 10, 10),
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.End,
				FontFamily = (string)resources["HelveticaNeue"],
				FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
				TextColor = (Color)resources["Giallo"]
			};
			Grid.SetColumnSpan(versionLabel, 3);
			versionLabel.SetBinding(Label.TextProperty, "Versione");
			var versionTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			versionTap.SetBinding(TapGestureRecognizer.CommandProperty, "LogOutCommand");
			versionLabel.GestureRecognizers.Add(versionTap);
			layoutGrid.Children.Add(versionLabel);

			// Content: staff and credits
			var contentGrid = new Grid
			{
				RowSpacing = 0,
				ColumnSpacing = 0,
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star) }
				}
			};
			Grid.SetRow(contentGrid, 1);
			Grid.SetColumnSpan(contentGrid, 3);

			var staffList = new CollectionView
			{
				Margin = new Thickness(0, 0, 10, 0),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
				SelectionMode = SelectionMode.None,
				VerticalScrollBarVisibility = ScrollBarVisibility.Never
			};
			staffList.SetBinding(ItemsView.ItemsSourceProperty, "PersoneInAzienda");
			var staffTemplate = new DataTemplate();
			((Xamarin.Forms.Internals.IDataTemplate)staffTemplate).LoadTemplate = new StaffTemplate
			{
				parentValues = new object[] { staffTemplate, staffList, contentGrid, layoutGrid, rootGrid, this },
				root = this
			}.LoadDataTemplate;
			staffList.ItemTemplate = staffTemplate;
			contentGrid.Children.Add(staffList);

			var creditsLayout = new StackLayout
			{
				Spacing = 0,
				Margin = new Thickness(0),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand
			};
			Grid.SetColumn(creditsLayout, 1);

			var thanksLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.End,
				FontAttributes = FontAttributes.Bold,
				FontFamily = (string)resources["HelveticaNeue"],
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				TextColor = (Color)resources["Giallo"]
			};
			thanksLabel.SetBinding(Label.TextProperty, new TranslateExtension { Text = "Ringraziamenti" }.ProvideValue(null));
			creditsLayout.Children.Add(thanksLabel);

			var creditsList = new CollectionView
			{
				WidthRequest = 200,
				BackgroundColor = Color.Transparent,
				HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
				SelectionMode = SelectionMode.None,
				VerticalScrollBarVisibility = ScrollBarVisibility.Never
			};
			creditsList.SetBinding(ItemsView.ItemsSourceProperty, "CreditsToDisplay");
			var creditsTemplate = new DataTemplate();
			((Xamarin.Forms.Internals.IDataTemplate)creditsTemplate).LoadTemplate = new CreditsTemplate
			{
				parentValues = new object[] { creditsTemplate, creditsList, creditsLayout, contentGrid, layoutGrid, rootGrid, this },
				root = this
			}.LoadDataTemplate;
			creditsList.ItemTemplate = creditsTemplate;
			creditsLayout.Children.Add(creditsList);
			contentGrid.Children.Add(creditsLayout);
			layoutGrid.Children.Add(contentGrid);

			// Footer: app name, slogan and social links
			var footerGrid = new Grid
			{
				RowSpacing = 0,
				ColumnSpacing = 0,
				Margin = new Thickness(15, 0, 15, 0)
			};
			Grid.SetRow(footerGrid, 2);
			Grid.SetColumnSpan(footerGrid, 3);

			var footerLayout = new StackLayout
			{
				Spacing = 15,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Orientation = StackOrientation.Horizontal
			};

			var appNameLayout = new StackLayout
			{
				Spacing = 0,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			var siteTapped = new ViewTappedButtonBehavior();
			siteTapped.SetValue(ViewTappedButtonBehavior.AnimationTypeProperty, Garvonia.Behaviors.AnimationType.Scale);
			siteTapped.SetBinding(ViewTappedButtonBehavior.CommandProperty, "SitoCommand");
			appNameLayout.Behaviors.Add(siteTapped);

			var appNameLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.End,
				FontFamily = (string)resources["TitleFontFamily"],
				FontSize = 40,
				TextColor = (Color)resources["ColoreTesto"]
			};
			appNameLabel.SetBinding(Label.TextProperty, "NomeAppPerProfessionista");
			appNameLayout.Children.Add(appNameLabel);

			var sloganLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Start,
				FontFamily = (string)resources["TitleFontFamily"],
				FontSize = 20,
				TextColor = (Color)resources["ColoreTesto"]
			};
			sloganLabel.SetBinding(Label.TextProperty, new TranslateExtension { Text = "GestisciPianificaCresci" }.ProvideValue(null));
			appNameLayout.Children.Add(sloganLabel);
			footerLayout.Children.Add(appNameLayout);

			var facebookIcon = new SvgCachedImage
			{
				WidthRequest = 40,
				HeightRequest = 40,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			facebookIcon.SetValue(IconTintColorEffect.TintColorProperty, (Color)resources["ColoreTesto"]);
			facebookIcon.SetValue(CachedImage.SourceProperty, imageSourceConverter.ConvertFromInvariantString("resource://Garvonia.Resources.facebookwhite.svg"));
			var facebookTapped = new ViewTappedButtonBehavior();
			facebookTapped.SetValue(ViewTappedButtonBehavior.AnimationTypeProperty, Garvonia.Behaviors.AnimationType.Scale);
			facebookTapped.SetBinding(ViewTappedButtonBehavior.CommandProperty, "FacebookCommand");
			facebookIcon.Behaviors.Add(facebookTapped);
			footerLayout.Children.Add(facebookIcon);

			var instagramIcon = new SvgCachedImage
			{
				WidthRequest = 40,
				HeightRequest = 40,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			instagramIcon.SetValue(IconTintColorEffect.TintColorProperty, (Color)resources["ColoreTesto"]);
			instagramIcon.SetValue(CachedImage.SourceProperty, imageSourceConverter.ConvertFromInvariantString("resource://Garvonia.Resources.instagramwhite.svg"));
			var instagramTapped = new ViewTappedButtonBehavior();
			instagramTapped.SetValue(ViewTappedButtonBehavior.AnimationTypeProperty, Garvonia.Behaviors.AnimationType.Scale);
			instagramTapped.SetBinding(ViewTappedButtonBehavior.CommandProperty, "InstagramCommand");
			instagramIcon.Behaviors.Add(instagramTapped);
			footerLayout.Children.Add(instagramIcon);

			footerGrid.Children.Add(footerLayout);
			layoutGrid.Children.Add(footerGrid);

			// Waiting animation over the whole page
			var waitingAnimation = new AnimationView();
			Grid.SetRowSpan(waitingAnimation, 3);
			waitingAnimation.SetBinding(VisualElement.IsVisibleProperty, "IsWaiting");
			waitingAnimation.Style = (Style)resources["Waiting"];
			waitingAnimation.SetBinding(VisualElement.IsEnabledProperty, "IsWaiting");
			layoutGrid.Children.Add(waitingAnimation);

			rootGrid.Children.Add(layoutGrid);
			Content = rootGrid;
		}

		private sealed class StaffTemplate
		{
			internal object[] parentValues;
			internal About root;

			/// <summary>
			/// One member of the staff: the name, and the role under it.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var resources = Application.Current.Resources;
				var nameLabel = new Label
				{
					FontFamily = (string)resources["HelveticaNeue"],
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
					TextColor = (Color)resources["ColoreTesto"]
				};
				nameLabel.SetBinding(Label.TextProperty, "Nome");
				var roleLabel = new Label
				{
					FontFamily = (string)resources["HelveticaNeue"],
					FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
					TextColor = (Color)resources["Giallo"]
				};
				roleLabel.SetBinding(Label.TextProperty, "Ruolo");
				// The bottom margin of 10 is the only gap between entries, since Spacing is 0.
				return new StackLayout { Spacing = 0, Margin = new Thickness(0, 0, 0, 10), Children = { nameLabel, roleLabel } };
			}
		}

		private sealed class CreditsTemplate
		{
			internal object[] parentValues;
			internal About root;

			/// <summary>
			/// One credit line, aligned right under the thanks.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var resources = Application.Current.Resources;
				var creditLabel = new Label
				{
					Margin = new Thickness(0, 5, 0, 0),
					HorizontalTextAlignment = TextAlignment.End,
					FontFamily = (string)resources["HelveticaNeue"],
					FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
					TextColor = (Color)resources["ColoreTesto"]
				};
				// The path "." binds to the credit item itself rather than to one of its
				// properties.
				creditLabel.SetBinding(Label.TextProperty, ".");
				return creditLabel;
			}
		}
	}
}
