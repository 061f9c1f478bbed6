using System;
using Torrimex.Navsuite.VoyageControl;

namespace Torrimex.Navsuite.Geo {
	public interface ILeg {
		IPosition W1 { get; set; }
		IPosition W2 { get; set; }
		void TrackDistance(GlobePoint pos, out Distance xtd, out Distance atd);
	}

	/// <summary>A straight leg from W1 to W2.</summary>
	public sealed class Leg : ILeg {
		public Leg(IPosition w1, IPosition w2) {
			_W1 = w1;
			_W2 = w2;
		}

		public IPosition W1 {
			get { return _W1; }
			set { _W1 = value; }
		}

		public IPosition W2 {
			get { return _W2; }
			set { _W2 = value; }
		}

		/// <summary>
		/// Cross-track distance of pos from the line W1→W2, positive to the right, and along-track
		/// distance from W1, negative behind it; in NM in a flat plane around W1.
		/// </summary>
		public void TrackDistance(GlobePoint pos, out Distance xtd, out Distance atd) {
			GlobePoint w1 = _W1.Position, w2 = _W2.Position;
			double cosLat = Math.Cos(w1.LatDeg * Math.PI / 180);
			double lx = LonDifference(w1.LonDeg, w2.LonDeg) * 60 * cosLat, ly = (w2.LatDeg - w1.LatDeg) * 60;
			double px = LonDifference(w1.LonDeg, pos.LonDeg) * 60 * cosLat, py = (pos.LatDeg - w1.LatDeg) * 60;
			double length = Math.Sqrt(lx * lx + ly * ly);
			if (length == 0) {
				atd = Distance.Zero;
				xtd = Distance.NM(Math.Sqrt(px * px + py * py));
				return;
			}
			atd = Distance.NM((px * lx + py * ly) / length);
			xtd = Distance.NM((px * ly - py * lx) / length);
		}

		/// <summary>The longitude difference from lon1 to lon2, taken the short way, -180..180.</summary>
		internal static double LonDifference(double lon1, double lon2) {
			double d = (lon2 - lon1) % 360;
			return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
		}

		IPosition _W1;
		IPosition _W2;
	}
}
