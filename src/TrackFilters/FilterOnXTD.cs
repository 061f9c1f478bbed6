using Torrimex.Navsuite.VoyageControl;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.Core;
using System;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.SetupProperties;

namespace Torrimex.Navsuite.RoutesTracks.TrackFilters {
	/// <summary>
	/// Filter for Track-creation. This filter caclulates the cross track distance from the
	/// current track to the current ship's position and creates a track-point if the XTD exceeds a 
	/// given limit.
	/// </summary>
	public class FilterOnXTD : ITrackFilter {
		/// <summary>Constructor.</summary>
		/// <param name="xteTolerance">Limit-value for XTD.</param>
		public FilterOnXTD(Distance xteTolerance) {
			_XTDTolerance = xteTolerance;
		}

		public void SetFactory(ITrackFactory factory) {
			_TrackFactory = factory;
		}

		/// <summary>Limit-value for XTD.</summary>
		public Distance XTDTolerance {
			get { return _XTDTolerance; }
			set { _XTDTolerance = value; }
		}

		/// <summary>Performs the calculation and the proposition due to the conditions.</summary>
		/// <param name="context">reference to the track the TrackPoint should be created for.</param>
		/// <param name="pos">the current ship's position.</param>
		/// <param name="dummy">the vector of the ship's movement.</param>
		/// <returns>A TrackPoint if the route point is proposed. Otherwise null.</returns>
		public ITrackPoint Check(ITrack context, GlobePoint pos, Vector dummy) {
			Distance atd;
			ITrackPoint tp = Check(context, pos, out atd);
			// Remembers the along-track distance only while no point is created. A new point
			// resets it to zero, since the next leg starts there.
			_LastATD = tp == null ? atd : Distance.Zero;
			return tp;
		}

		private ITrackPoint Check(ITrack context, GlobePoint pos, out Distance atd) {
			IGlobeCalc calc = GlobeCalc.Instance(Curve.Loxodromic);
			atd = Distance.Zero;

			// The first position always becomes a track point.
			if (context.Count == 0)
				return GetTrackPoint(TrackPointCause.TC_STOPPED, pos);

			double movedNM = calc.Length(context.LastTrackPoint.Position, pos).InNM;
			// Movements shorter than the minimum distance since the last point are ignored, even a
			// large cross-track drift.
			if (movedNM < GlobalProperties.Instance.TracksMinDistance.InNM)
				return null;

			// With one point there is no leg yet, so the second point is added once the minimum
			// distance is met.
			if (context.Count == 1)
				return GetTrackPoint(TrackPointCause.TC_STOPPED, pos);

			//create a new track point if the ship has travelled a given distance
			if (movedNM > GlobalProperties.Instance.TracksDistanceToCreate.InNM)
				return GetTrackPoint(TrackPointCause.TC_DISTANCE_ERROR, pos);

			// XTD check only when underway
			if (NavSpace.Vessel.Voyage.UnderwayRulesForChart.IsUnderway) {
				Distance xtd;
				context.LastLeg.TrackDistance(pos, out xtd, out atd);

				// along track distance went back: start a new leg
				if (atd.InNM - _LastATD.InNM < -0.002 && context.LastTrackPoint.Cause != TrackPointCause.TC_REALIGN)
					return GetTrackPoint(TrackPointCause.TC_REALIGN, pos);

				// The sign of the cross-track distance is ignored, so drift to either side counts.
				if (Math.Abs(xtd.InNM) > _XTDTolerance.InNM) {
					return GetTrackPoint(TrackPointCause.TC_XTD_ERROR, pos);
				}
			}
			return null;
		}

		private ITrackPoint GetTrackPoint(TrackPointCause cause, GlobePoint pos) {
			Vessel vessel = NavSpace.Vessel;
			return this._TrackFactory.CreateTrackPoint(cause, pos,
				vessel.DepthBelowWater, vessel.WaterTemperature, vessel.GroundVector.Speed,
				DateTimeProvider.NSDateTime.Instance.UtcNow);
		}

		private ITrackFactory _TrackFactory;
		private Distance _XTDTolerance;
		private Distance _LastATD;
	}
}
