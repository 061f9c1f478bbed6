/*
 * Small value types for distance, speed, depth, temperature and duration, each storing one double
 * in a fixed unit and built through a named factory method; Vector wraps a speed.
 */
using System;
using System.Globalization;

namespace Torrimex.Navsuite.Geo {
	/// <summary>A distance in nautical miles.</summary>
	[Serializable]
	public struct Distance {
		/// <summary>
		/// The default struct value, 0 NM.
		/// </summary>
		public static readonly Distance Zero = new Distance();
		/// <summary>
		/// Assigning the only field makes the unassigned local fully set, so it can be returned
		/// without a constructor.
		/// </summary>
		public static Distance NM(double nm) { Distance d; d._NM = nm; return d; }
		public double InNM { get { return _NM; } }
		/// <summary>
		/// Distance is the only type here with addition, so distances can be summed.
		/// </summary>
		public static Distance operator +(Distance a, Distance b) { return NM(a._NM + b._NM); }
		/// <summary>
		/// Prints two decimals in the invariant culture, e.g. NM(12.5) gives "12.50 NM".
		/// </summary>
		public override string ToString() { return _NM.ToString("0.00", CultureInfo.InvariantCulture) + " NM"; }
		double _NM;
	}

	[Serializable]
	public struct Speed {
		public static Speed Knots(double knots) { Speed s; s._Knots = knots; return s; }
		public double InKnots { get { return _Knots; } }
		double _Knots;
	}

	[Serializable]
	public struct Depth {
		public static Depth Meters(double meters) { Depth d; d._Meters = meters; return d; }
		public double InMeters { get { return _Meters; } }
		double _Meters;
	}

	[Serializable]
	public struct Temperature {
		public static Temperature Celsius(double celsius) { Temperature t; t._Celsius = celsius; return t; }
		public double InCelsius { get { return _Celsius; } }
		double _Celsius;
	}

	[Serializable]
	public struct Duration {
		public static Duration Hours(double hours) { Duration d; d._Hours = hours; return d; }
		public double InHours { get { return _Hours; } }
		double _Hours;
	}

	/// <summary>The vessel's movement; only its speed is read.</summary>
	[Serializable]
	public struct Vector {
		/// <summary>
		/// Only the speed is stored; no course is kept.
		/// </summary>
		public Vector(Speed speed) { _Speed = speed; }
		public Speed Speed { get { return _Speed; } }
		Speed _Speed;
	}
}
