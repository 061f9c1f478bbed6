using System.Globalization;
using System.IO;
using Torrimex.Navsuite.UserObjects;
using Torrimex.Navsuite.VoyageControl;

namespace Torrimex.Navsuite.Core.Commands {
	public static class TrackStorageHelper {
		/// <summary>
		/// Appends one line for the point to &lt;track ID&gt;.trk in the data folder: UTC time,
		/// position, cause, depth in m, water temperature in °C and speed in kn.
		/// </summary>
		public static void SaveTrackPoint(ITrack track, ITrackPoint tp) {
			CultureInfo ci = CultureInfo.InvariantCulture;
			string line = string.Join("|", tp.TimeCreated.ToUniversalTime().ToString("yyyyMMdd-HHmmss", ci),
				UserObjectBuilder.LatLon(tp.Position.LatDeg, true), UserObjectBuilder.LatLon(tp.Position.LonDeg, false),
				tp.Cause, tp.Depth.InMeters.ToString(ci), tp.WaterTemperature.InCelsius.ToString(ci), tp.Speed.InKnots.ToString(ci));
			File.AppendAllText(Path.Combine(NavSpace.DataFolder, track.ID + ".trk"), line + "\n");
		}
	}
}
