/*
 * An immutable latitude/longitude pair with an exact comparison and a text form in degrees and
 * decimal minutes.
 */
using System;
using System.Globalization;

namespace Torrimex.Navsuite.Geo {
	/// <summary>An immutable position on the globe in degrees, north and east positive.</summary>
	[Serializable]
	public sealed class GlobePoint {
		public static readonly GlobePoint Zero = new GlobePoint(0, 0);

		public GlobePoint(double latDeg, double lonDeg) {
			_LatDeg = latDeg;
			_LonDeg = lonDeg;
		}

		public double LatDeg { get { return _LatDeg; } }
		public double LonDeg { get { return _LonDeg; } }
		/// <summary>
		/// Returns the point itself, so code that reads .Position also works on a bare GlobePoint.
		/// </summary>
		public GlobePoint Position { get { return this; } }

		public bool ExactlyEquals(GlobePoint other) {
			// Compares the raw doubles with no tolerance; a null argument gives false.
			return other != null && _LatDeg == other._LatDeg && _LonDeg == other._LonDeg;
		}

		/// <summary>Degrees and decimal minutes with the hemisphere, e.g. 59°12.345'N 010°30.000'E.</summary>
		public override string ToString() {
			return Format(_LatDeg, "00", 'N', 'S') + " " + Format(_LonDeg, "000", 'E', 'W');
		}

		static string Format(double deg, string degFormat, char positive, char negative) {
			// Rounding to thousandths of a minute before splitting keeps the minutes below 60:
			// 0.99999999° is 59999.9994 thousandths, which rounds to 60000 and prints as
			// 01°00.000'.
			long thousandths = (long)Math.Round(Math.Abs(deg) * 60000);
			CultureInfo ci = CultureInfo.InvariantCulture;
			return (thousandths / 60000).ToString(degFormat, ci) + "°"
				+ (thousandths % 60000 / 1000.0).ToString("00.000", ci) + "'" + (deg < 0 ? negative : positive);
		}

		readonly double _LatDeg;
		readonly double _LonDeg;
	}
}
