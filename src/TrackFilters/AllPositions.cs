using Torrimex.Navsuite.VoyageControl;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.Core;
using Torrimex.Navsuite.Common;

namespace Torrimex.Navsuite.RoutesTracks.TrackFilters {
	/// <summary>
	/// Track filter that turns every position it is given into a track point.
	/// </summary>
	public class AllPositions : ITrackFilter {
		public void SetFactory(ITrackFactory factory) {	
			this._TrackFactory = factory;
		}

		/// <summary>
		/// The context and vector are ignored. Depth, temperature and speed come from the vessel at
		/// call time, not from when pos was taken.
		/// </summary>
		public ITrackPoint Check(ITrack context, GlobePoint pos, Vector vec) {
			Vessel clmce = NavSpace.Vessel;
			return _TrackFactory.CreateTrackPoint(TrackPointCause.TC_SHIP, pos,
				clmce.DepthBelowWater, clmce.WaterTemperature, clmce.GroundVector.Speed,
				DateTimeProvider.NSDateTime.Instance.UtcNow);
		}

		ITrackFactory _TrackFactory;
	}
}
