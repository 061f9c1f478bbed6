/*
 * Holds the vessel's voyage and the instrument readings the caller sets, plus an in-memory
 * waypoint store keyed by ID; NavSpace creates one of each on Start.
 */
using System;
using System.Collections.Generic;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.UserObjects;
using Torrimex.Navsuite.VoyageControl;

namespace Torrimex.Navsuite.Core {
	/// <summary>The vessel; the caller sets its instrument readings.</summary>
	public class Vessel {
		public Voyage Voyage { get; set; } = new Voyage();
		public Depth DepthBelowWater { get; set; }
		public Temperature WaterTemperature { get; set; }
		public Vector GroundVector { get; set; }
	}

	/// <summary>The waypoints, kept in memory.</summary>
	public class UserObjectManager {
		public void Add(UserObject uo) {
			// Adding an ID that is already present replaces the stored object instead of throwing.
			_Objects[uo.ID] = uo;
		}

		public UserObject Find(Guid id) {
			UserObject uo;
			// An unknown ID gives null, which RouteLib.NormalizeRoutes relies on to skip points
			// with no waypoint.
			return _Objects.TryGetValue(id, out uo) ? uo : null;
		}

		public bool Contains(Guid id) {
			return _Objects.ContainsKey(id);
		}

		Dictionary<Guid, UserObject> _Objects = new Dictionary<Guid, UserObject>();
	}
}
