using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Torrimex.Navsuite.Common.UnitConversion {
	/// <summary>
	/// Formats "ns.&lt;Quantity&gt;.+u[&lt;number format&gt;]": the number in that format and, for +u,
	/// a space and the quantity's unit. Other formats as usual.
	/// </summary>
	public class NauticalFormatProvider : IFormatProvider, ICustomFormatter {
		public static readonly NauticalFormatProvider Instance = new NauticalFormatProvider();

		public object GetFormat(Type formatType) {
			return formatType == typeof(ICustomFormatter) ? this : null;
		}

		public string Format(string format, object arg, IFormatProvider formatProvider) {
			// A null format counts as no match and falls through to ordinary formatting.
			Match m = format == null ? Match.Empty : _Nautical.Match(format);
			if (!m.Success) {
				IFormattable f = arg as IFormattable;
				// Ordinary formats use the current culture; a value that is not IFormattable goes
				// through Convert.ToString.
				return f != null ? f.ToString(format, CultureInfo.CurrentCulture) : Convert.ToString(arg);
			}
			// The bracketed format is applied in the invariant culture, e.g. "ns.Depth.+u[0.0]"
			// with the number 12.34 gives "12.3 m".
			string text = ((IFormattable)arg).ToString(m.Groups["format"].Value, CultureInfo.InvariantCulture);
			if (!m.Groups["unit"].Success)
				return text;
			switch (m.Groups["quantity"].Value) {
				case "Depth": return text + " m";
				case "Temperature": return text + " °C";
				case "Speed": return text + " kn";
			}
			// A quantity not listed gets no unit, even with +u.
			return text;
		}

		static readonly Regex _Nautical = new Regex(@"^ns\.(?<quantity>\w+)\.(?<unit>\+u)?\[(?<format>.*)\]$");
	}
}
