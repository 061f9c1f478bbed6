/*
 * One shared, changeable set of defaults read through Instance.
 */
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.SetupProperties {
	/// <summary>The settings that routes and tracks read.</summary>
	public class GlobalProperties {
		public static readonly GlobalProperties Instance = new GlobalProperties();

		/// <summary>
		/// Defaults: at most 10000 track points, a minimum distance of 0.01 NM and a distance to
		/// create of 1 NM.
		/// </summary>
		public int TracksMaxTrackPoints { get; set; } = 10000;
		public Distance TracksMinDistance { get; set; } = Distance.NM(0.01);
		public Distance TracksDistanceToCreate { get; set; } = Distance.NM(1);
		public IconDescriptor ChartingDefaultWaypointIcon { get; set; } = new IconDescriptor();
	}

	public class IconDescriptor {
		public int ColorID { get; set; }
		public int IconID { get; set; }
	}
}
