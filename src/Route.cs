using System;
using System.Globalization;
using System.Text;
using System.Collections;
using Torrimex.Navsuite.VoyageControl;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.Core;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.UserObjects;
using Torrimex.Toolkit.PersistentCollections;
using Torrimex.Navsuite.SetupProperties;

namespace Torrimex.Navsuite.RoutesTracks {
	/// <summary>
	/// A Route specifies a sequence of way points which the ship is to follow. 
	/// </summary>
	public sealed class Route : IRoute, IPersistentItem {
		/// <summary>
		/// Starts with no route points; the creation time stays default until set or loaded through
		/// InitUTC.
		/// </summary>
		public Route(Guid id, string name, Curve curve) {
			_ID = id;
			_Name = name;
			_Curve = curve;
			_RoutePoints = new ArrayList();
		}

		public Guid ID { get { return _ID; } }
		public DateTime TimeCreated { 
			get { return _Created.ToLocalTime(); }
			set { _Created = value.ToUniversalTime(); }
		}
		/// <summary>
		/// Takes the time as already UTC, unlike the TimeCreated setter, which converts from local
		/// time.
		/// </summary>
		public void InitUTC(DateTime utc) {
			_Created = utc;
		}
		public bool MOB {
			get { return _MOB; } 
			set { _MOB = value; }
		}
		public string Name { 
			get { return _Name;	} 
			set { _Name = value; }
		}
		public bool IsTemporary { 
			get { return _IsTemporary; } 
			set { _IsTemporary = value; }
		}
		public Curve Curve {
			get { return _Curve; }
			set { _Curve = value; }
		}
		public bool Display {
			get { return _Display; }
			set { _Display = value; }
		}
		public int StoppedAt {
			get { return _StoppedAt; }
			set { _StoppedAt = value; }
		}
        public bool KeepNavigating {
            get { return _KeepNavigating; } 
            set { _KeepNavigating = value; }
        }
		public int Count { get { return _RoutePoints.Count; } }

		public int Index(IRoutePoint routePoint) {
			return _RoutePoints.IndexOf(routePoint);
		}

		public IRoutePoint Point(int index) { 
			return (IRoutePoint) _RoutePoints[index];
		}

		public IRoutePoint Point(Guid id) {
			foreach (IRoutePoint rp in _RoutePoints) {
				if (rp.ID.Equals(id)) 
					return rp;
			}
			return null;
		}

		public IRoutePoint Point(GlobePoint pos) {
			foreach (IRoutePoint rp in _RoutePoints) {
				if (rp.Position.ExactlyEquals(pos)) 
					return rp;
			}
			return null;
		}

		public IRoutePoint WayPoint(Guid id) {
			foreach (IRoutePoint rp in _RoutePoints) {
				if (rp.WayPointID == id) 
					return rp;
			}
			return null;
		}
	
		/// <summary>
		/// Points from index to the end move into a new route, and this route keeps the points
		/// before index. For example, 5 points split at index 2 leave 2 here and put 3 in the new
		/// route. The same point objects are shared, not copied.
		/// </summary>
		public IRoute Split(Guid newRouteID, int index) {
			IRoute route = NavSpace.RouteFactory.CreateRoute(newRouteID, _Name+" Split2", _Curve);
			for(int i=index; i<Count; i++)
				route.Add(Point(i));
			// Removal must come after the loop, because Count and Point(i) read this list.
			_RoutePoints.RemoveRange(index, Count-index);
			_Name += " Split1";
			return route;		
		}

		
		/// <summary>
		/// Each point is copied and so gets a new ID, which keeps the copy's point IDs distinct
		/// from this route's.
		/// </summary>
		public IRoute Copy(Guid newRouteID, string name) {
			IRoute route = NavSpace.RouteFactory.CreateRoute(newRouteID, name, _Curve);
			route.KeepNavigating = this._KeepNavigating;
			route.Display = this._Display;
			for(int i=0; i<Count; i++)
				route.Add(Point(i).Copy());
			return route;
		}

		/// <summary>Swap the order of two routepoints.</summary>
		/// <param name="index1">The first index to swap.</param>
		/// <param name="index2">The secont index to swap.</param>
		public void Swap(int index1, int index2) { 
			object temp = _RoutePoints[index1];
			_RoutePoints[index1] = _RoutePoints[index2];
			_RoutePoints[index2] = temp;
		}
	
		/// <summary>Insert the RoutePoint at the specified position in the route.
		/// If the index is -1 then the routePoint is added at the end of the route</summary>
		/// <param name="index">A zero based index of the position where to insert.</param>
		/// <param name="routePoint">The routepoint to be inserted.</param>
		public void InsertAt(int index, IRoutePoint routePoint) { 
			// -1 means append; any other index must be within 0..Count or ArrayList throws.
			if (index==-1) index = _RoutePoints.Count;
			_RoutePoints.Insert(index, routePoint);
		}

		/// <summary>Append the RoutePoint at the end of this route.</summary>
		/// <param name="routePoint">The routePoint to append.</param>
		public void Add(IRoutePoint routePoint) { 
			_RoutePoints.Add(routePoint);
		}

		/// <summary>Delete the RoutePoint at the specified index.</summary>
		/// <param name="index">The zero based position of the routePoint</param>
		public void DeleteAt(int index) {
			_RoutePoints.RemoveAt(index);
		}

		/// <summary>Delete the specified routePoint. 
		/// If the routePoint was not found in the route nothing happens.</summary>
		/// <param name="routePoint">The routePoint.</param>
		public void Delete(IRoutePoint routePoint) {
			_RoutePoints.Remove(routePoint);
		}

		/// <summary>Delete all routePoints</summary>
		public void Clear() { 
			// Replaces the list rather than emptying it, so a list handed out earlier by
			// GetSubitems keeps its old points.
			_RoutePoints = new ArrayList();
		}

		/// <summary>reverse the routepoints in our routepoint collection</summary>
		public void Reverse() {
			_RoutePoints.Reverse();
		}

		/// <summary>Adds all routepoints of route to the end of this route.</summary>
		/// <param name="route">The route.</param>
		public void Join(IRoute route) {
			// The cast assumes the other route is a Route. Its points are added before it is
			// cleared, and because Clear swaps in a new list, the points added here are not lost.
			_RoutePoints.AddRange(((Route)route)._RoutePoints);
			route.Clear();
		}

		/********************/
		/* Route Statistics */
		/********************/

		/// <summary>Calculates the expected time en route.</summary>
		/// <param name="avgSpeed">The average speed.</param>
		/// <returns>the time en route as a timespan.</returns>
		public Duration TotalDuration(Speed avgSpeed) {
			// Distance in NM divided by speed in knots gives hours; 30 NM at 10 kn is 3 hours. A
			// zero speed divides by zero.
			return Duration.Hours(TotalDistance().InNM / avgSpeed.InKnots);
		}

		/// <summary>Calculates the distance of this route along its projection curve.</summary> 
		public Distance TotalDistance() {
			// A route with fewer than two points has no legs, so its distance is zero.
			if (Count < 2) 
				return Distance.Zero;
			return PartialDistance(Point(0).Position, 1);
		}

		/// <summary>Calculates the partial distance between a position and a route point 
		/// based on the current projection curve of this route.</summary>
		/// <param name="posW1">the from position where the calculation should start</param>
		/// <param name="indexW2">the index of the route point from where the calculation continues</param>
		/// <returns>The distance.</returns>
		public Distance PartialDistance(GlobePoint posW1, int indexW2) {
			// Sums leg lengths from posW1 to point indexW2 and then on through each later point,
			// using this route's curve.
			IGlobeCalc calc = GlobeCalc.Instance(_Curve);
			Distance running = Distance.Zero;
			for(int i=indexW2; i<Count; i++) {
				GlobePoint posW2 = Point(i).Position;
				running += calc.Length(posW1, posW2);
				posW1 = posW2;
			}
			return running;
		}

		public override string ToString() {
			return string.Format("Route(\"{0}\" tmp:{1})", _Name, _IsTemporary);
		}
		#region IPersistentItem Members

		public Guid PID {
			get { return _ID; }
		}

		/// <summary>
		/// The header line layout must match the 1RH parser in DefaultRouteFactory. The checksum
		/// covers everything before the final "|XX".
		/// </summary>
		public string ToPersistentString() {
			StringBuilder sb = new StringBuilder("1RH");
			string id = _ID.ToString("N").ToUpper();

			sb.Append('|').Append(id);
			sb.Append('|').Append(_Created.ToString("yyyyMMdd-HHmmss", CultureInfo.InvariantCulture));
			sb.Append('|').Append(Name);
			sb.Append('|').Append(_StoppedAt);
			// An empty field means false; "K" means true, as in the parser's K? group.
			sb.Append('|'); if (_KeepNavigating) sb.Append('K');
			sb.Append('|'); sb.Append( _Display ? '1' : '0');
			// Count tells the loader how many 1RP lines follow as this route's points.
			sb.Append('|').Append(Count);
			string cs = UserObjectBuilder.CheckSum(sb.ToString(), 0, sb.Length).ToString("X2");
			sb.Append('|').Append(cs);

			return sb.ToString();
		}

		public IEnumerable GetSubitems() {
			return _RoutePoints;
		}
		#endregion

		/// <summary>
		/// Starts at -2 unless it is set or loaded.
		/// </summary>
		int _StoppedAt = -2; 
		Guid _ID; 
		ArrayList _RoutePoints;
		string _Name;
		bool _IsTemporary;
		Curve _Curve;
        bool _KeepNavigating;
		bool _Display;
		bool _MOB;
		DateTime _Created;
	}
}
