using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BradaVex.Bootstrapper.Managed.ViewModels
{
    /// <summary>
    ///     Custom converters used by the views to convert from UI level values to ViewModel values.
    /// </summary>
    public class EnumMatchToBooleanConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        ///     Converts the ViewModel value to value to be used in UI.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        ///     Converted value.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value or a missing ConverterParameter leaves the bound control unchecked
            // instead of throwing.
            if (value == null || parameter == null)
            {
                return false;
            }

            var checkValue = value.ToString();
            var targetValue = parameter.ToString();
            // The comparison is on strings, ignoring case, so the parameter must spell the enum
            // name as ToString returns it. For example, "uninstall" matches Uninstall.
            return checkValue.Equals(targetValue, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        ///     Converts the UI level value into value to be set into ViewModel.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        ///     Converted Value, it's null when invalid value.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return null;
            }

            var useValue = (bool) value;
            var targetValue = parameter.ToString();
            if (useValue)
            {
                // Only a checked control writes back. Enum.Parse, ignoring case as Convert does,
                // throws if the parameter is not a name or number of targetType.
                return Enum.Parse(targetType, targetValue, true);
            }

            // Unchecking yields null rather than an enum value, so the option being checked is
            // what drives the bound property.
            return null;
        }

        #endregion
    }
}
