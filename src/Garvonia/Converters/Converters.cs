/*
 * Holds the value converters used by XAML bindings. Each one derives from ConverterBase, so it can
 * be written inline as a markup extension that returns itself, and all of them except
 * NotBooleanConverter throw on ConvertBack. Amounts and dates are formatted with
 * Traduzioni.Italiano, whatever culture the binding passes.
 */
using System;
using System.Globalization;
using Garvonia.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garvonia.Converters
{
    /// <summary>A one-way converter that XAML can also use as a markup extension ({c:Name}).</summary>
    public abstract class ConverterBase : IValueConverter, IMarkupExtension
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

        /// <summary>
        /// Each XAML use creates an instance of the extension and gets that same object back as the
        /// converter.
        /// </summary>
        public object ProvideValue(IServiceProvider serviceProvider) => this;
    }

    public class NotBooleanConverter : ConverterBase
    {
        /// <summary>
        /// Anything that is not a true bool becomes true, including null: null gives true and true
        /// gives false.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }

    public class MoreThanZeroToBoolConverter : ConverterBase
    {
        /// <summary>
        /// Numbers and strings are read with the invariant culture: "0.5" gives 0.5 and so true,
        /// while "0", -3 and null give false. A non-numeric string throws FormatException.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value != null && System.Convert.ToDecimal(value, CultureInfo.InvariantCulture) > 0;
    }

    public class NotEmptyStringToBoolConverter : ConverterBase
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !string.IsNullOrWhiteSpace(value as string);
    }

    /// <summary>An amount with two decimals and the euro sign: 1.234,50 €.</summary>
    public class DecimalToCurrencyConverter : ConverterBase
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value == null ? "" : string.Format(Traduzioni.Italiano, "{0:N2} €", value);
    }

    /// <summary>The whole euros of an amount: 12 for 12,50.</summary>
    public class DecimalToIntPartConverter : ConverterBase
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value == null ? "" : decimal.Truncate(System.Convert.ToDecimal(value)).ToString("N0", Traduzioni.Italiano);
    }

    /// <summary>The cents of an amount, two digits: 50 for 12,50.</summary>
    public class DecimalToDecimalPartConverter : ConverterBase
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return "";
            // The absolute value keeps the cents positive for negative amounts. Math.Round on a
            // decimal rounds halves to even, so 12.345 gives 34.5 and then 34, while 12.355 gives
            // 35.5 and then 36.
            var importo = Math.Abs(System.Convert.ToDecimal(value));
            return ((int)Math.Round((importo - decimal.Truncate(importo)) * 100)).ToString("00");
        }
    }

    /// <summary>A number (all sides) or "left,top,right,bottom" to a Thickness.</summary>
    public class MarginThicknessConverter : ConverterBase
    {
        /// <summary>
        /// Strings go through ThicknessTypeConverter, which accepts one, two or four
        /// comma-separated numbers. Null gives zero on all sides. Any other value is read as one
        /// number for all four sides, so 8 gives Thickness(8).
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value switch
        {
            string testo => new ThicknessTypeConverter().ConvertFromInvariantString(testo),
            null => new Thickness(0),
            _ => new Thickness(System.Convert.ToDouble(value, CultureInfo.InvariantCulture))
        };
    }

    /// <summary>A colour written as "#RRGGBB" (or a name); none when empty.</summary>
    public class StringToColorConverter : ConverterBase
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            string.IsNullOrWhiteSpace(value as string) ? Color.Transparent : new ColorTypeConverter().ConvertFromInvariantString((string)value);
    }

    /// <summary>The upper-case initial of a description.</summary>
    public class DescriptionToInitialConverter : ConverterBase
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            (value as string)?.Trim() is string testo && testo.Length > 0 ? char.ToUpper(testo[0], Traduzioni.Italiano).ToString() : "";
    }

    /// <summary>Formats a date (DateTimeOffset or DateTime) with an Italian pattern.</summary>
    public abstract class DateTimeOffsetToStringConverter : ConverterBase
    {
        protected abstract string Formato { get; }

        /// <summary>
        /// DateTimeOffset and DateTime are both formatted, and anything else, null included, gives
        /// "". Subclasses only choose the pattern, for example "ddd" for the abbreviated Italian
        /// weekday name or "MMM" for the month.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value switch
        {
            DateTimeOffset data => data.ToString(Formato, Traduzioni.Italiano),
            DateTime data => data.ToString(Formato, Traduzioni.Italiano),
            _ => ""
        };
    }

    public class DateTimeOffsetToWeekDayStringShortConverter : DateTimeOffsetToStringConverter
    {
        protected override string Formato => "ddd";
    }

    public class DateTimeOffsetToDayStringConverter : DateTimeOffsetToStringConverter
    {
        protected override string Formato => "dd";
    }

    public class DateTimeOffsetToMonthStringConverter : DateTimeOffsetToStringConverter
    {
        protected override string Formato => "MMM";
    }

    public class DateTimeOffsetToTimeStringConverter : DateTimeOffsetToStringConverter
    {
        protected override string Formato => "HH:mm";
    }

    public class DateTimeOffsetToDateStringConverter : DateTimeOffsetToStringConverter
    {
        protected override string Formato => "dd/MM/yyyy";
    }
}
