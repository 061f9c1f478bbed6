/*
 * Builds routes and route points, and rebuilds them from persisted text. Create parses a 1RH
 * header line into a new route and remembers that route and its point count. Each later Add parses
 * a 1RP line and appends the point to that remembered route, so a header line must come before its
 * own point lines. Both parsers drop any line that does not match and, when checksum checking is
 * on, any line whose checksum differs.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Torrimex.Navsuite.VoyageControl;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.Core;
using Torrimex.Navsuite.UserObjects;
using Torrimex.Toolkit.PersistentCollections;
using Torrimex.Navsuite.Common;

namespace Torrimex.Navsuite.RoutesTracks {
	public class DefaultRouteFactory : IRouteFactory, IPersistentItemBuilder {
		public DefaultRouteFactory(INavSpace navSpace) {
			// Checksum checking is fixed for the factory's lifetime by this single read of the
			// setting.
			_CheckLine = AppSettingsHelper.LibraryChecksum;
		}

		public IRoute CreateRoute(Guid id, string name, Curve curve) {
			return new Route(id, name, curve);
		}

		/// <summary>A new route gets Curve.Loxodromic, the curve that loading gives every route.</summary>
		public IRoute CreateRoute(Guid id, string name) {
			return CreateRoute(id, name, Curve.Loxodromic);
		}

		public IRoutePoint CreateRoutePoint(GlobePoint pos) {
			return new RoutePoint(pos);
		}

		public IRoutePoint CreateRoutePoint(Guid id, GlobePoint pos) {
			return new RoutePoint(id, pos);
		}

		public IRoutePoint CreateRoutePoint(IWayPoint wp) {
			return new RoutePoint(wp);
		}

		#region IPersistentItemBuilder Members

		public IPersistentItem Create(string line) {
			Match m = _Parser_1RH.Match(line);
			if (!m.Success) 
				return null;

			GroupCollection g = m.Groups;
			if (Skip(g, line))
				return null;

			Guid id = new Guid(g["rid"].Value);
			string name = g["name"].Value;
			// Loaded routes always get Curve.Loxodromic because the header line carries no curve
			// field.
			_Route = CreateRoute(id, name, Curve.Loxodromic);
			// The stamp carries no time zone, so it is marked UTC to match how Route writes its
			// creation time.
			DateTime dt = DateTime.ParseExact(g["dt"].Value, "yyyyMMdd-HHmmss", CultureInfo.InvariantCulture);
			_Route.InitUTC(DateTime.SpecifyKind(dt, DateTimeKind.Utc));
			_Route.StoppedAt = int.Parse(g["stop"].Value);
			_Route.KeepNavigating = g["keep"].Value == "K";
			_Route.Display = g["show"].Value == "1";
			// This count is kept only for SubitemCount; the points themselves arrive through later
			// Add calls.
			_RoutePointCount = int.Parse(g["count"].Value);

			return (IPersistentItem) _Route;
		}

		/// <summary>
		/// The checksum covers the line without its last three characters, the separator and two
		/// hex digits: for a line ending in |3F, the checksum of everything before |3F must equal
		/// 0x3F, which is 63.
		/// </summary>
		private bool Skip(GroupCollection g, string line) {
			if (!_CheckLine)
				return false;

			int cs = int.Parse(g["check"].Value, NumberStyles.HexNumber);
			return UserObjectBuilder.CheckSum(line, 0, line.Length - 3) != cs;
		}

		public void Add(string line) {
			Match m = _Parser_1RP.Match(line);
			if (!m.Success) 
				return;

			GroupCollection g = m.Groups;
			if (Skip(g, line))
				return;

			Guid id = new Guid(g["rpid"].Value);
			IRoutePoint rp = CreateRoutePoint(id, UserObjectBuilder.ParsePosition(g));
			DateTime dt = DateTime.ParseExact(g["dt"].Value, "yyyyMMdd-HHmmss", CultureInfo.InvariantCulture);
			rp.InitUTC(DateTime.SpecifyKind(dt, DateTimeKind.Utc));

			string wpid = g["wpid"].Value;
			// An empty field means the point has no waypoint, and WayPointID keeps its default
			// value.
			if (wpid != string.Empty) {
				rp.WayPointID = new Guid(wpid);
			}

			_Route.Add(rp);
		}

		public int SubitemCount {
			get { return _RoutePointCount; }
		}
		#endregion

		private IRoute _Route;
		private int _RoutePointCount;
		private bool _CheckLine;
		/// <summary>
		/// The name group is greedy, so a name that contains the separator still parses, because
		/// the later fields bind to the last separators of the line.
		/// </summary>
		Regex _Parser_1RH = new Regex(
@"^1RH" +	// rh record
@"\|(?<rid>[0-9A-F-]*)" +	// Route ID 
@"\|(?<dt>\d{8}\-\d{6})" +	// Creation date and time
@"\|(?<name>.*)" + // route name, which may hold the separator
@"\|(?<stop>[^\|]+)" + // index of the route point where we have stopped
@"\|(?<keep>K?)" +
@"\|(?<show>[01])" + // route is shown
@"\|(?<count>\d+)" + // number of route points
@"\|(?<check>[0-9A-F]{2})",  RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

		Regex _Parser_1RP = new Regex(
@"^1RP" +
@"\|(?<rpid>[0-9A-F-]*)" +	// Route Point ID 
@"\|(?<dt>\d{8}\-\d{6})" +	// Creation date and time
@"\|(?<latd>\d\d)(?<latm>\d\d\.\d+)\|(?<ns>[NS])" +	// latitude
@"\|(?<lond>\d\d\d)(?<lonm>\d\d\.\d+)\|(?<ew>[EW])" +	// longitude
@"\|(?<wpid>[0-9A-F-]*)" +	// WayPoint ID
@"\|(?<check>[0-9A-F]{2})",  RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
	}
}
