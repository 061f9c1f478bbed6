/*
 * Serializable copies of a route and its points, taken field by field when built from an IRoute.
 */
using System;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.VoyageControl {
	/// <summary>A snapshot of a route that leaves LoadRouteCmd and comes back edited in SaveRouteCmd.</summary>
	[Serializable]
	public class SRoute {
		/// <summary>
		/// Copies at construction, so later edits to the route do not change this snapshot; the
		/// immutable GlobePoints are shared.
		/// </summary>
		public SRoute(IRoute route) {
			ID = route.ID;
			Name = route.Name;
			IsTemporary = route.IsTemporary;
			Display = route.Display;
			MOB = route.MOB;
			// The array has one entry per route point, in route order, so Points[i] matches
			// route.Point(i).
			Points = new SRoutePoint[route.Count];
			for (int i = 0; i < Points.Length; i++)
				Points[i] = new SRoutePoint(route.Point(i));
		}

		public Guid ID { get; set; }
		public string Name { get; set; }
		public bool IsTemporary { get; set; }
		public bool Display { get; set; }
		public bool MOB { get; set; }
		public SRoutePoint[] Points { get; set; }
	}

	[Serializable]
	public class SRoutePoint {
		/// <summary>
		/// Keeps the point's ID, its waypoint link and its position; TimeCreated is not copied.
		/// </summary>
		public SRoutePoint(IRoutePoint rp) : this(rp.ID, rp.WayPointID, rp.Position) {
		}

		public SRoutePoint(Guid routePointID, Guid waypointID, GlobePoint position) {
			RoutePointID = routePointID;
			WaypointID = waypointID;
			Position = position;
		}

		public Guid RoutePointID { get; set; }
		public Guid WaypointID { get; set; }
		public GlobePoint Position { get; set; }
	}
}
