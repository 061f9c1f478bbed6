using System;
using System.Collections;
using System.Collections.Generic;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.UserObjects;
using Torrimex.Navsuite.VoyageControl;
using Torrimex.Toolkit.PersistentCollections;

namespace Torrimex.Navsuite.Core {
	/// <summary>The route library and its file; adding and deleting save it.</summary>
	public class RouteLib : IEnumerable<IRoute> {
		public delegate void RouteNormalizingPolicy(IRoutePoint rp, UserObject wp);

		public RouteLib(string file, IPersistentItemBuilder builder) {
			_File = file;
			foreach (IPersistentItem item in PersistentFile.Read(file, builder))
				_Routes.Add((IRoute)item);
		}

		/// <summary>The ID of the route being edited, Guid.Empty when none.</summary>
		public Guid Editing { get; set; }

		public IRoute Find(Guid id) {
			return _Routes.Find(r => r.ID == id);
		}

		public IRoute Find(string name) {
			return _Routes.Find(r => r.Name == name);
		}

		/// <summary>The routes with a point inside the area.</summary>
		public IRoute[] Find(GlobeArea area) {
			return _Routes.FindAll(r => Points(r).Exists(rp => area.Contains(rp.Position))).ToArray();
		}

		public void Add(IRoute route) {
			_Routes.Add(route);
			Save();
		}

		/// <summary>The route being navigated goes only with force, which also ends its navigation.</summary>
		public void Delete(Guid id, bool force) {
			IRoute route = Find(id);
			Voyage voyage = NavSpace.Vessel.Voyage;
			if (route != null && route == voyage.Route) {
				if (!force)
					throw new ApplicationException("Route is being navigated: " + route.Name);
				voyage.Route = null;
			}
			_Routes.Remove(route);
			Save();
		}

		/// <summary>Writes every route that is not temporary, each followed by its points.</summary>
		public void Save() {
			PersistentFile.Write(_File, _Routes.FindAll(r => !r.IsTemporary));
		}

		public void Rename(IRoute route, string name) {
			route.Name = name;
		}

		public void UnlinkRoutePoint(IRoutePoint rp, UserObject wp) {
			rp.WayPointID = Guid.Empty;
		}

		public void MoveRoutePoint(IRoutePoint rp, UserObject wp) {
			rp.Position = wp.Position;
		}

		/// <summary>Applies the policy to each linked point that is not on its waypoint, then saves.</summary>
		public void NormalizeRoutes(RouteNormalizingPolicy policy) {
			foreach (IRoute route in _Routes) {
				foreach (IRoutePoint rp in Points(route)) {
					UserObject wp = NavSpace.UserObjectManager.Find(rp.WayPointID);
					if (wp != null && !rp.Position.ExactlyEquals(wp.Position))
						policy(rp, wp);
				}
			}
			Save();
		}

		public int WaypointReferences(Guid waypointID) {
			int count = 0;
			foreach (IRoute route in _Routes)
				count += Points(route).FindAll(rp => rp.WayPointID == waypointID).Count;
			return count;
		}

		public Guid[] GetRoutesSharingWaypoint(Guid waypointID) {
			return _Routes.FindAll(r => r.WayPoint(waypointID) != null).ConvertAll(r => r.ID).ToArray();
		}

		public IEnumerator<IRoute> GetEnumerator() {
			return _Routes.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		static List<IRoutePoint> Points(IRoute route) {
			List<IRoutePoint> points = new List<IRoutePoint>();
			for (int i = 0; i < route.Count; i++)
				points.Add(route.Point(i));
			return points;
		}

		string _File;
		List<IRoute> _Routes = new List<IRoute>();
	}
}
