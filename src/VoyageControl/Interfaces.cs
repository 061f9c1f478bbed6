/*
 * Contracts between voyage control and the route and track implementations: positions, waypoints,
 * route points and routes, and tracks with their points, filter and factory. Route points link to
 * waypoints by ID. A track's Submit hands each position on together with its vector and cause, and
 * the filter's Check receives the track as its context. Factories receive the INavSpace that
 * NavSpace.Start passes them, and the test passes null.
 */
using System;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.VoyageControl {
	/// <summary>What the factories are given; NavSpace implements it.</summary>
	public interface INavSpace {
	}

	public interface IPosition {
		/// <summary>
		/// The position is settable, and Leg reads it at each measurement, so moving a point
		/// changes later cross- and along-track results.
		/// </summary>
		GlobePoint Position { get; set; }
	}

	public interface IWayPoint {
		Guid ID { get; }
		GlobePoint Position { get; }
	}

	public interface IRoutePoint {
		Guid ID { get; }
		/// <summary>
		/// The link to a waypoint: RouteLib.UnlinkRoutePoint clears it, and NormalizeRoutes
		/// compares Position with the linked waypoint's position.
		/// </summary>
		Guid WayPointID { get; set; }
		GlobePoint Position { get; set; }
		DateTime TimeCreated { get; set; }
		void InitUTC(DateTime utc);
		IRoutePoint Copy();
	}

	public interface IRoute {
		Guid ID { get; }
		DateTime TimeCreated { get; set; }
		void InitUTC(DateTime utc);
		bool MOB { get; set; }
		string Name { get; set; }
		bool IsTemporary { get; set; }
		Curve Curve { get; set; }
		bool Display { get; set; }
		int StoppedAt { get; set; }
		bool KeepNavigating { get; set; }
		int Count { get; }
		/// <summary>
		/// Point has overloads by index, by route point ID and by position, and Index maps back
		/// from a point to its index.
		/// </summary>
		int Index(IRoutePoint routePoint);
		IRoutePoint Point(int index);
		IRoutePoint Point(Guid id);
		IRoutePoint Point(GlobePoint pos);
		/// <summary>
		/// RouteLib.GetRoutesSharingWaypoint counts a route as using a waypoint when this returns
		/// non-null.
		/// </summary>
		IRoutePoint WayPoint(Guid id);
		IRoute Split(Guid newRouteID, int index);
		IRoute Copy(Guid newRouteID, string name);
		void Swap(int index1, int index2);
		void InsertAt(int index, IRoutePoint routePoint);
		void Add(IRoutePoint routePoint);
		void DeleteAt(int index);
		void Delete(IRoutePoint routePoint);
		void Clear();
		void Reverse();
		void Join(IRoute route);
		Duration TotalDuration(Speed avgSpeed);
		Distance TotalDistance();
		Distance PartialDistance(GlobePoint posW1, int indexW2);
	}

	public interface IRouteFactory {
		IRoute CreateRoute(Guid id, string name, Curve curve);
		IRoute CreateRoute(Guid id, string name);
		IRoutePoint CreateRoutePoint(GlobePoint pos);
		IRoutePoint CreateRoutePoint(Guid id, GlobePoint pos);
		IRoutePoint CreateRoutePoint(IWayPoint wp);
	}

	public enum RouteLibNormalization { SingleRoute, StandaloneWaypoint }

	/// <summary>0 is the routine position that Track.Submit sends through the filter.</summary>
	public enum TrackPointCause { TC_SHIP = 0, TC_STOPPED, TC_DISTANCE_ERROR, TC_REALIGN, TC_XTD_ERROR }

	/// <summary>
	/// A track point is an IPosition, so it can be an end of a Leg.
	/// </summary>
	public interface ITrackPoint : IPosition {
		DateTime TimeCreated { get; }
		TrackPointCause Cause { get; set; }
		Depth Depth { get; }
		Temperature WaterTemperature { get; }
		Speed Speed { get; }
	}

	public interface ITrack {
		Guid ID { get; set; }
		DateTime TimeCreated { get; set; }
		string Name { get; set; }
		ITrackPoint LastTrackPoint { get; set; }
		bool IsDataLoaded { get; set; }
		Distance TotalDistance { get; set; }
		ITrackFilter Filter { get; set; }
		long DataOffset { get; set; }
		bool Display { get; set; }
		bool ShowDirection { get; set; }
		byte Color { get; set; }
		/// <summary>
		/// The example submits each routine position with TC_SHIP and the vessel's ground vector.
		/// </summary>
		ITrackPoint Submit(GlobePoint pos, Vector vec, TrackPointCause cause);
		void Add(ITrackPoint tp);
		ITrackPoint Point(int i);
		int Count { get; set; }
		GlobePoint LastVesselPosition { get; }
		ILeg LastLeg { get; }
		void Clear();
	}

	public interface ITrackFilter {
		void SetFactory(ITrackFactory factory);
		/// <summary>
		/// Check receives the track as context together with the new position and vector.
		/// </summary>
		ITrackPoint Check(ITrack context, GlobePoint pos, Vector vec);
	}

	public interface ITrackFactory {
		ITrack CreateTrack(GlobePoint pos, ITrackFilter filter);
		/// <summary>
		/// Takes every reading explicitly; TrackStorageHelper later writes depth, temperature and
		/// speed back out from the point.
		/// </summary>
		ITrackPoint CreateTrackPoint(TrackPointCause cause, GlobePoint pos, Depth depth,
			Temperature waterTemp, Speed speed, DateTime timeCreated);
	}

	public interface ITrackFilterFactory {
		/// <summary>
		/// The ID chooses the filter; the example asks for "XTD" with a 0.05 NM distance as its
		/// argument.
		/// </summary>
		ITrackFilter CreateTrackFilter(string filterID, params object[] args);
	}
}
