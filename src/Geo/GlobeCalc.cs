using System;

namespace Torrimex.Navsuite.Geo {
	public enum Curve { Loxodromic, Exact }

	public interface IGlobeCalc {
		Distance Length(GlobePoint a, GlobePoint b);
	}

	/// <summary>
	/// Distances on the sphere on which one minute of arc is one nautical mile: along the rhumb
	/// line (Loxodromic) or the great circle (Exact).
	/// </summary>
	public sealed class GlobeCalc : IGlobeCalc {
		public static IGlobeCalc Instance(Curve curve) {
			return curve == Curve.Exact ? _Exact : _Loxodromic;
		}

		GlobeCalc(Curve curve) {
			_Curve = curve;
		}

		public Distance Length(GlobePoint a, GlobePoint b) {
			double lat1 = Rad(a.LatDeg), lat2 = Rad(b.LatDeg);
			double dLat = lat2 - lat1;
			double dLon = Rad(Leg.LonDifference(a.LonDeg, b.LonDeg));
			double arc;
			if (_Curve == Curve.Exact) {
				double h = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Pow(Math.Sin(dLon / 2), 2);
				arc = 2 * Math.Asin(Math.Min(1, Math.Sqrt(h)));
			} else {
				// The Mercator latitude difference; along a parallel it is zero and cos(lat) scales
				// the longitude instead.
				double dMerc = Math.Log(Math.Tan(Math.PI / 4 + lat2 / 2) / Math.Tan(Math.PI / 4 + lat1 / 2));
				double q = Math.Abs(dMerc) > 1e-12 ? dLat / dMerc : Math.Cos(lat1);
				arc = Math.Sqrt(dLat * dLat + q * q * dLon * dLon);
			}
			return Distance.NM(arc * 180 / Math.PI * 60);
		}

		static double Rad(double deg) {
			return deg * Math.PI / 180;
		}

		static readonly GlobeCalc _Loxodromic = new GlobeCalc(Curve.Loxodromic);
		static readonly GlobeCalc _Exact = new GlobeCalc(Curve.Exact);
		Curve _Curve;
	}

	/// <summary>The area between a south-west and a north-east corner.</summary>
	public sealed class GlobeArea {
		public GlobeArea(GlobePoint southWest, GlobePoint northEast) {
			_SouthWest = southWest;
			_NorthEast = northEast;
		}

		public bool Contains(GlobePoint p) {
			return p.LatDeg >= _SouthWest.LatDeg && p.LatDeg <= _NorthEast.LatDeg
				&& p.LonDeg >= _SouthWest.LonDeg && p.LonDeg <= _NorthEast.LonDeg;
		}

		GlobePoint _SouthWest;
		GlobePoint _NorthEast;
	}
}
