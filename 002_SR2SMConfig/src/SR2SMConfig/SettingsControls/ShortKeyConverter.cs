using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;

namespace PellaRen
{
    /// <summary>
    /// Shows a hotkey: up to four virtual-key codes, one a byte from the lowest, 0 for none.
    /// </summary>
    public class ShortKeyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed uint, or the cast throws. Example: 0x00410042 shows key
            // 0x42, then key 0x41. Zero bytes are skipped, so 0 gives an empty string.
            uint uKeys = (uint)value;
            return string.Join(" + ", Enumerable.Range(0, 4)
                                                .Select(i => (int)((uKeys >> (8 * i)) & 0xFF))
                                                .Where(key => key != 0)
                                                .Select(key => KeyInterop.KeyFromVirtualKey(key).ToString()));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
