/*
 * Creates tracks and track points. A new track gets a fresh random ID, and its filter is handed
 * this factory so the filter can build the track points it returns.
 */
using System;
using Torrimex.Navsuite.VoyageControl;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.RoutesTracks {
	public class DefaultTrackFactory : ITrackFactory {
		public DefaultTrackFactory(INavSpace navSpace) {				

		}

		public ITrack CreateTrack(GlobePoint pos, ITrackFilter filter) { 
			if (filter != null)
				filter.SetFactory(this);

			ITrack track = new Track(pos, filter);
			track.ID = Guid.NewGuid();
			return track;
		}

		public ITrackPoint CreateTrackPoint(TrackPointCause cause, GlobePoint pos, Depth depth, 
			Temperature waterTemp, Speed speed, DateTime timeCreated) { 
			return new TrackPoint(cause, pos, depth, waterTemp, speed, timeCreated);
		}
	}
}
