/*
 * A track filter that accepts every position: each Check returns a new ship-caused track point
 * stamped with the vessel's current depth, water temperature, ground speed and UTC time.
 * SetFactory must be called before Check.
 */
using Torrimex.Navsuite.VoyageControl;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.Core;
using Torrimex.Navsuite.Common;

namespace Torrimex.Navsuite.RoutesTracks.TrackFilters {
	public class AllPositions : ITrackFilter {
		public void SetFactory(ITrackFactory factory) {	
			this._TrackFactory = factory;
		}

		public ITrackPoint Check(ITrack context, GlobePoint pos, Vector vec) {
			Vessel vessel = NavSpace.Vessel;
			return _TrackFactory.CreateTrackPoint(TrackPointCause.TC_SHIP, pos,
				vessel.DepthBelowWater, vessel.WaterTemperature, vessel.GroundVector.Speed,
				DateTimeProvider.NSDateTime.Instance.UtcNow);
		}

		ITrackFactory _TrackFactory;
	}
}
