/*
 * Unit checks of the converters and behaviours. Each converter is called directly through
 * Converti, and each behaviour is attached to a bare Entry or Label. The expected strings fix
 * Italian formats whatever culture the call passes in. The tap check fixes that a tapped view runs
 * its bound command only when CanExecute is true at that moment.
 */
using System;
using System.Globalization;
using Garvonia.Behaviors;
using Garvonia.Converters;
using Prism.Commands;
using Xamarin.Forms;
using Xunit;
using static Garvonia.Tests.Telefono;

namespace Garvonia.Tests
{
    /// <summary>The rules of the converters and behaviours the pages rest on.</summary>
    public class RegoleTests
    {
        /// <summary>
        /// Invariant culture is passed in, so the Italian separators expected below must come from
        /// the converters themselves.
        /// </summary>
        static object Converti(IValueConverter c, object valore) => c.Convert(valore, typeof(object), null, CultureInfo.InvariantCulture);

        [Fact]
        public void IConvertitoriDiImportiBooleaniEColori()
        {
            Assert.Equal(false, Converti(new NotBooleanConverter(), true));
            Assert.Equal(true, Converti(new NotBooleanConverter(), null));
            Assert.Equal(true, Converti(new MoreThanZeroToBoolConverter(), 0.5m));
            // Zero is not more than zero, so it gives false.
            Assert.Equal(false, Converti(new MoreThanZeroToBoolConverter(), 0));
            // A string holding only a space counts as empty.
            Assert.Equal(false, Converti(new NotEmptyStringToBoolConverter(), " "));
            // 1234.5 shows as 1.234,50 €. The integer part of 1234.99 is 1.234, without rounding
            // up, and the decimal part of 12.05 keeps its leading zero, giving 05.
            Assert.Equal("1.234,50 €", Converti(new DecimalToCurrencyConverter(), 1234.5m));
            Assert.Equal("1.234", Converti(new DecimalToIntPartConverter(), 1234.99m));
            Assert.Equal("05", Converti(new DecimalToDecimalPartConverter(), 12.05m));
            Assert.Equal(new Thickness(1, 2, 3, 4), Converti(new MarginThicknessConverter(), "1,2,3,4"));
            Assert.Equal(Color.FromHex("#53AF6E"), Converti(new StringToColorConverter(), "#53AF6E"));
            // An empty string gives Transparent instead of failing.
            Assert.Equal(Color.Transparent, Converti(new StringToColorConverter(), ""));
            // The leading space is skipped and the initial is upper-cased.
            Assert.Equal("B", Converti(new DescriptionToInitialConverter(), " barba"));
        }

        [Fact]
        public void IConvertitoriDiDateParlanoItaliano()
        {
            // A Monday at 09:05 with a one-hour offset; weekday and month come out as Italian
            // three-letter abbreviations.
            var data = new DateTimeOffset(2026, 12, 14, 9, 5, 0, TimeSpan.FromHours(1));
            Assert.Equal("lun", Converti(new DateTimeOffsetToWeekDayStringShortConverter(), data));
            Assert.Equal("14", Converti(new DateTimeOffsetToDayStringConverter(), data));
            Assert.Equal("dic", Converti(new DateTimeOffsetToMonthStringConverter(), data));
            Assert.Equal("09:05", Converti(new DateTimeOffsetToTimeStringConverter(), data));
            // This converter is handed the DateTime, not the offset.
            Assert.Equal("14/12/2026", Converti(new DateTimeOffsetToDateStringConverter(), data.DateTime));
        }

        [Fact]
        public void IComportamentiFiltranoLeCifreEIlTapRispettaCanExecute()
        {
            var comune = new Entry();
            comune.Behaviors.Add(new NoNumbers());
            comune.Text = "Mil4no 2";
            // Digits are dropped and spaces kept.
            Assert.Equal("Milno ", comune.Text);
            var cap = new Entry();
            cap.Behaviors.Add(new PlainNumericEntryBehavior());
            cap.Text = "20-1a00";
            // Everything but digits is dropped.
            Assert.Equal("20100", cap.Text);

            var eseguito = 0;
            var attivo = false;
            // CanExecute reads attivo, and the command never raises CanExecuteChanged. So the
            // first tap, made while attivo is false, must be ignored, and only the second tap
            // counts, proving the behaviour asks CanExecute on every tap.
            var vista = new Label { BindingContext = new { Comando = new DelegateCommand(() => eseguito++, () => attivo) } };
            var tap = new ViewTappedButtonBehavior();
            tap.SetBinding(ViewTappedButtonBehavior.CommandProperty, "Comando");
            vista.Behaviors.Add(tap);
            Tocca(vista);
            attivo = true;
            Tocca(vista);
            Assert.Equal(1, eseguito);
        }
    }
}
