// Stand-in for the maker's framework (Zaltanix.Core number extensions).
using System;
using System.Globalization;

namespace Zaltanix.Core.Game.Utils.ExtensionMethods
{
    public static class ExtensionMethods
    {
        private static readonly string[] _units = { "", "K", "M", "B", "T" };
        private static readonly NumberFormatInfo _dotFormat = new NumberFormatInfo { NumberGroupSeparator = ".", NumberDecimalSeparator = "," };

        public static string ToShortUnit(this double value, out string unit)
        {
            double scaled = Scale(value, out unit);
            return (Math.Truncate(scaled * 100 + Math.Sign(scaled) * 1e-9) / 100).ToString("0.00", CultureInfo.InvariantCulture);
        }

        public static string ToShortNoDecimalsUnit(this double value, out string unit)
        {
            return Math.Truncate(Scale(value, out unit)).ToString("0", CultureInfo.InvariantCulture);
        }

        public static string ToDotSeparated(this double value, string format)
        {
            return value.ToString(format, _dotFormat);
        }

        private static double Scale(double value, out string unit)
        {
            int tier = 0;
            while (Math.Abs(value) >= 1000 && tier < _units.Length + 26 * 26 - 1)
            {
                value /= 1000;
                tier++;
            }
            int letters = tier - _units.Length;
            unit = letters < 0 ? _units[tier] : "" + (char)('a' + letters / 26) + (char)('a' + letters % 26);
            return value;
        }
    }
}
