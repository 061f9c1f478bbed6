/*
 * Tests of route queries, snapshot saving, waypoint links, the routes file and distance figures.
 * Routes are built with the helpers and RouteCmd and then checked through the command classes and
 * RouteLib. Persistence is checked by restarting NavSpace on the same folder, and in one case by
 * editing routes.txt by hand before the restart.
 */
using System;
using System.IO;
using System.Linq;
using Torrimex.Navsuite.Core;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.RoutesTracks;
using Torrimex.Navsuite.UserObjects;
using Torrimex.Navsuite.VoyageControl;
using Xunit;

namespace Torrimex.Navsuite.Tests {
	public class RouteLibTests : NavTest {
		static RouteLib Lib { get { return NavSpace.RouteLib; } }

		[Fact]
		public void LoadRouteQueries() {
			IRoute north = NewRoute("North", P(60, 10), P(61, 10)), south = NewRoute("South", P(40, 10));
			new RouteCmd(RouteAction.Hide, south.ID, "pane").Execute();
			// With the third argument true, LoadRouteCmd returns SRoute snapshots; without it, it
			// returns null and publishes the route in a RouteContentEventArgs.
			Func<RouteQueryType, object, string[]> names = (type, key) =>
				((SRoute[])new LoadRouteCmd(type, key, true).Execute()).Select(r => r.Name).ToArray();
			Assert.Equal(new[] { "North" }, names(RouteQueryType.ID, north.ID));
			Assert.Equal(new[] { "North", "South" }, names(RouteQueryType.All, null));
			// Only South is hidden, so only South matches Display false.
			Assert.Equal(new[] { "South" }, names(RouteQueryType.Display, false));
			Assert.Equal(new[] { "South" }, names(RouteQueryType.NameMatch, "South"));
			// The area from (60.5, 9) to (62, 11) holds North's second point (61, 10) and no point
			// of South, which lies at latitude 40.
			Assert.Equal(new[] { "North" }, names(RouteQueryType.RoutePointInArea, new GlobeArea(P(60.5, 9), P(62, 11))));
			Assert.Empty(names(RouteQueryType.NameMatch, "None"));

			Assert.Null(new LoadRouteCmd(RouteQueryType.ID, north.ID).Execute());
			SRoute published = Events.OfType<RouteContentEventArgs>().Single().Route;
			Assert.Equal(north.Point(1).ID, published.Points[1].RoutePointID);
		}

		[Fact]
		public void SwapRoutePoints() {
			IRoute route = NewRoute("Swap", P(59, 10), P(59, 11));
			Guid first = route.Point(0).ID;
			Assert.Equal(true, new SwapRoutePointCmd(route.ID, 0, 1).Execute());
			Assert.Equal(first, route.Point(1).ID);
		}

		[Fact]
		public void SaveRouteAppliesEditedSnapshot() {
			UserObject wp = NewWaypoint(P(58, 10));
			IRoute route = NewRoute("Edit", P(59, 10), P(59, 11), P(59, 12));
			SRoute edited = ((SRoute[])new LoadRouteCmd(RouteQueryType.ID, route.ID, true).Execute())[0];
			Guid added = Guid.NewGuid(), unknown = Guid.NewGuid();
			edited.Name = "Edited";
			edited.Display = false;
			// The new list puts a new point linked to wp first, keeps the first point's ID at a
			// new position with a link to an unknown waypoint, keeps the third point, and leaves
			// the second point out.
			edited.Points = new[] {
				new SRoutePoint(added, wp.ID, P(58, 10)),
				new SRoutePoint(edited.Points[0].RoutePointID, unknown, P(59.5, 10)),
				edited.Points[2],
			};
			Assert.Null(new SaveRouteCmd(edited).Execute());

			NavSpace.Start(Folder);
			route = Lib.Find(route.ID);
			Assert.Equal("Edited", route.Name);
			Assert.False(route.Display);
			Assert.Equal(new[] { added, edited.Points[1].RoutePointID, edited.Points[2].RoutePointID },
				Enumerable.Range(0, route.Count).Select(i => route.Point(i).ID));
			Assert.True(route.Point(1).Position.ExactlyEquals(P(59.5, 10)));
			// The link to the known waypoint stays; the one to an unknown waypoint is dropped.
			Assert.Equal(wp.ID, route.Point(0).WayPointID);
			Assert.Equal(Guid.Empty, route.Point(1).WayPointID);
			Assert.Equal(RouteEventType.Updated, ((RouteEventArgs)Events.Last()).Type);
		}

		[Fact]
		public void WaypointReferencesAndSharingRoutes() {
			UserObject wp = NewWaypoint(P(59, 10));
			IRoute a = NewRoute("A"), b = NewRoute("B"), c = NewRoute("C");
			// A holds the waypoint twice and B once, while C holds none.
			foreach (IRoute route in new[] { a, a, b })
				new RouteCmd(RouteAction.InsertRoutePoint, route.ID, wp.ID, -1, wp.Position).Execute();
			new RouteCmd(RouteAction.Hide, b.ID, "pane").Execute();
			// References count points, so A's two give 3 in all, while the sharing command counts
			// 2 routes and shows B again.
			Assert.Equal(3, new WaypointReferencesCmd(wp.ID).Execute());
			Assert.Equal(2, new ShowRoutesSharingWaypointCmd(wp.ID, "settings").Execute());
			Assert.True(b.Display);
		}

		[Fact]
		public void NormalizeMovesOrUnlinksPoints() {
			UserObject wp = NewWaypoint(P(59, 10));
			IRoute route = NewRoute("Norm");
			new RouteCmd(RouteAction.InsertRoutePoint, route.ID, wp.ID, -1, wp.Position).Execute();
			wp.Position = P(59.5, 10);
			// SingleRoute moves the linked point to where its waypoint now lies.
			new NormalizeRouteCmd(RouteLibNormalization.SingleRoute).Execute();
			Assert.True(route.Point(0).Position.ExactlyEquals(wp.Position));
			wp.Position = P(60, 10);
			// StandaloneWaypoint removes the link instead and leaves the point where it was.
			new NormalizeRouteCmd(RouteLibNormalization.StandaloneWaypoint).Execute();
			Assert.Equal(Guid.Empty, route.Point(0).WayPointID);
			Assert.True(route.Point(0).Position.ExactlyEquals(P(59.5, 10)));
		}

		[Fact]
		public void LibraryFileReadBackByNextStart() {
			UserObject wp = NewWaypoint(P(59, 10));
			// The name holds a '|' and the points have negative coordinates, and both must come
			// back unchanged.
			IRoute route = NewRoute("Saved|1", P(59.123456, -10.5), P(-33.5, 151.25));
			new RouteCmd(RouteAction.InsertRoutePoint, route.ID, wp.ID, -1, wp.Position).Execute();
			route.StoppedAt = 1;
			route.KeepNavigating = true;
			new RouteCmd(RouteAction.Hide, route.ID, "pane").Execute();
			new RouteCmd(RouteAction.CreateTemp, Guid.NewGuid(), P(1, 1), false).Execute();

			NavSpace.Start(Folder);
			// The temporary route made above is not reloaded, so only the saved route is left.
			IRoute loaded = Assert.Single(Lib);
			Assert.Equal(route.ID, loaded.ID);
			Assert.Equal("Saved|1", loaded.Name);
			// Creation time is compared in UTC to the whole second, and positions to five
			// decimals.
			Assert.Equal(route.TimeCreated.ToUniversalTime().ToString("s"), loaded.TimeCreated.ToUniversalTime().ToString("s"));
			Assert.True(loaded.StoppedAt == 1 && loaded.KeepNavigating && !loaded.Display);
			for (int i = 0; i < 3; i++) {
				Assert.Equal(route.Point(i).ID, loaded.Point(i).ID);
				Assert.Equal(route.Point(i).WayPointID, loaded.Point(i).WayPointID);
				Assert.Equal(route.Point(i).Position.LatDeg, loaded.Point(i).Position.LatDeg, 5);
				Assert.Equal(route.Point(i).Position.LonDeg, loaded.Point(i).Position.LonDeg, 5);
			}
		}

		[Fact]
		public void DamagedLineIsSkipped() {
			NewRoute("Damaged", P(59, 10));
			IRoute kept = NewRoute("Kept", P(59, 10), P(59, 11));
			string file = Path.Combine(Folder, "routes.txt");
			string[] lines = File.ReadAllLines(file);
			// One line is edited in its name and another in a position; after the restart Damaged
			// is gone and Kept has only its first point, so each damaged line is dropped and the
			// rest of the file still loads.
			lines[0] = lines[0].Replace("Damaged", "Dameged");
			lines[4] = lines[4].Replace("5900.0000", "5900.0001");
			File.WriteAllLines(file, lines);

			NavSpace.Start(Folder);
			IRoute loaded = Assert.Single(Lib);
			Assert.Equal(kept.ID, loaded.ID);
			Assert.Equal(kept.Point(0).ID, Assert.Single(Enumerable.Range(0, loaded.Count).Select(i => loaded.Point(i).ID)));
		}

		[Fact]
		public void RouteStatistics() {
			IRoute route = NewRoute("Stats", P(60, 0), P(60, 0.5), P(60, 1));
			// One degree of longitude at latitude 60 is 60 × cos 60° = 30 NM.
			Assert.Equal(30, route.TotalDistance().InNM, 2);
			// The partial distance runs from (60, 0.25) through the points from index 1 on: 7.5 +
			// 15 = 22.5 NM.
			Assert.Equal(22.5, route.PartialDistance(P(60, 0.25), 1).InNM, 2);
			// 30 NM at 10 knots takes 3 hours.
			Assert.Equal(3, route.TotalDuration(Speed.Knots(10)).InHours, 4);
			route = NewRoute("Far", P(50, -5), P(58, 3));
			Assert.Equal(556.22, route.TotalDistance().InNM, 2);
			route.Curve = Curve.Exact;
			// The exact curve gives a route 0.3 NM shorter than the default.
			Assert.Equal(555.92, route.TotalDistance().InNM, 2);
		}
	}
}
