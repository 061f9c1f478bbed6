/*
 * Maps a case-sensitive filter ID to a track filter and returns null for any unknown ID; "XTD"
 * expects its tolerance Distance as args[0].
 */
using Torrimex.Navsuite.VoyageControl;
using Torrimex.Navsuite.RoutesTracks.TrackFilters;

namespace Torrimex.Navsuite.RoutesTracks {
	public class DefaultTrackFilterFactory : ITrackFilterFactory {
		public ITrackFilter CreateTrackFilter(string filterID, params object[] args) {
			switch (filterID) {
				case "XTD":
					return new FilterOnXTD((Geo.Distance) args[0]);
				case "All":
					return new AllPositions();
			}
			return null;
		}
	}
}
