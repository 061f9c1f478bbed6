/*
 * Holds one route point: a position, a unique ID, an optional waypoint link and a UTC creation
 * time. It writes itself as a 1RP line that DefaultRouteFactory.Add reads back. A point created
 * without an ID gets a new random one. Copy also assigns a new ID but keeps everything else.
 */
using System;
using System.Globalization;
using System.Text;
using System.Collections;
using Torrimex.Navsuite.VoyageControl;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.UserObjects;
using Torrimex.Toolkit.PersistentCollections;

namespace Torrimex.Navsuite.RoutesTracks {
	/// <summary>A RoutePoint specifies a point on the route. Optionally it refers to a way point.
	/// Each route point has a unique identifier.</summary>
	public sealed class RoutePoint : IRoutePoint, IPosition, IPersistentItem {

		internal RoutePoint(GlobePoint gp) : this(Guid.NewGuid(), gp) { 
		}

		internal RoutePoint(Guid id, GlobePoint gp) {
			_Pos = gp.Position;
			_RoutePointID = id;
		}

		internal RoutePoint(IWayPoint wp) {
			_RoutePointID = Guid.NewGuid();
			_Pos = wp.Position;
			if (wp != null)
				_WaypointID = wp.ID;
			
		}
		#region IRoutePoint Members

		public Guid WayPointID {
			get { return _WaypointID; }
			set { _WaypointID = value; }
		}

		/// <summary>
		/// The stored UTC value is converted on every read and write, so callers see local time
		/// while the stored and persisted value stays UTC.
		/// </summary>
		public DateTime TimeCreated { 
			get { return _Created.ToLocalTime(); }
			set { _Created = value.ToUniversalTime(); }
		}

		public void InitUTC(DateTime utc) {
			_Created = utc;
		}

		public Guid ID {
			get { return _RoutePointID; }
		}

		public GlobePoint Position {
			get { return _Pos; }
			set { _Pos = value; }
		}
		
		public IRoutePoint Copy() { 
			// MemberwiseClone carries over the position, waypoint link and creation time
			// unchanged.
			RoutePoint rc = (RoutePoint) MemberwiseClone();
			rc._RoutePointID = Guid.NewGuid();
			return rc;
		}

		#endregion

		#region IPersistentItem Members

		public Guid PID {
			get { 
				return _RoutePointID; 
			}
		}

		public string ToPersistentString() {
			StringBuilder sb = new StringBuilder("1RP");
			string id = _RoutePointID.ToString("N").ToUpper();

			sb.Append('|').Append(id);
			sb.Append('|').Append(_Created.ToString("yyyyMMdd-HHmmss", CultureInfo.InvariantCulture));
			sb.Append('|').Append(UserObjectBuilder.LatLon(_Pos.LatDeg, true));
			sb.Append('|').Append(UserObjectBuilder.LatLon(_Pos.LonDeg, false));
			// Guid.Empty writes an empty field, which the loader reads back as no waypoint.
			sb.Append('|'); if (_WaypointID != Guid.Empty) sb.Append(_WaypointID.ToString("N").ToUpper());

			// The checksum covers the whole line before the final separator, which matches the
			// loader's check of all but the last three characters.
			string cs = UserObjectBuilder.CheckSum(sb.ToString(), 0, sb.Length).ToString("X2");
			sb.Append('|').Append(cs);

			return sb.ToString();
		}

		public IEnumerable GetSubitems() {
			return null;
		}	
		#endregion

		private GlobePoint _Pos;
		private Guid _RoutePointID; 
		private Guid _WaypointID; // points to a waypoint, if any
		private DateTime _Created; // time created in UTC
	}
}
