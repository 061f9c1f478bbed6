/*
 * Tests of the route commands, each starting from the empty library in its own folder that the
 * base class gives it. Most tests change a route through RouteCmd and then read the result back
 * through RouteLib, the Voyage or the recorded events. Chains built with Next run their steps in
 * order on one route. Where a change must also survive on disk, the test calls NavSpace.Start on
 * the same folder again and reads the reloaded library.
 */
using System;
using System.Linq;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Core;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.RoutesTracks;
using Torrimex.Navsuite.UserObjects;
using Torrimex.Navsuite.VoyageControl;
using Xunit;

namespace Torrimex.Navsuite.Tests {
	public class RouteCmdTests : NavTest {
		static RouteLib Lib { get { return NavSpace.RouteLib; } }
		static Voyage Voyage { get { return NavSpace.Vessel.Voyage; } }

		[Fact]
		public void CreateRefusesTakenOrMissingName() {
			IRoute route = NewRoute("Home");
			Assert.True(route.Display);
			// The exception carries the ID of the route that already holds the name, not the ID of
			// the refused one.
			DuplicateWRTNameException e = Assert.Throws<DuplicateWRTNameException>(() => NewRoute("Home"));
			Assert.Equal(route.ID, e.ID);
			// A null name is refused with an ApplicationException.
			Assert.Throws<ApplicationException>(() => new RouteCmd(RouteAction.Create, Guid.NewGuid(), new object[] { null }).Execute());
		}

		[Fact]
		public void ImportRenamesTakenName() {
			NewRoute("Trip");
			// Each import of a taken name gets the next free suffix, so two imports of "Trip" give
			// "Trip/1" and then "Trip/2".
			foreach (string expected in new[] { "Trip/1", "Trip/2" }) {
				Guid id = Guid.NewGuid();
				new RouteCmd(RouteAction.Import, id, "Trip").Execute();
				Assert.Equal(expected, Lib.Find(id).Name);
			}
		}

		[Fact]
		public void CreateTempFromPositionOrMobWaypoint() {
			Guid id = Guid.NewGuid();
			// CreateTemp takes a position and a flag, and the flag sets KeepNavigating.
			new RouteCmd(RouteAction.CreateTemp, id, P(59.2, 10.5), true).Execute();
			IRoute route = Lib.Find(id);
			Assert.True(route.IsTemporary && route.KeepNavigating && !route.MOB);
			// The name is the formatted start position: 59.2° is 59°12.000' and 10.5° is
			// 010°30.000'.
			Assert.Equal("59°12.000'N 010°30.000'E", route.Name);

			UserObject wp = NewWaypoint(P(59, 11), UserObjectFlags.MOB);
			id = Guid.NewGuid();
			// Given a waypoint ID in place of a position, the new route starts with a point linked
			// to that waypoint, and the waypoint's MOB flag makes the route MOB.
			new RouteCmd(RouteAction.CreateTemp, id, wp.ID, false).Execute();
			route = Lib.Find(id);
			Assert.True(route.MOB);
			Assert.Equal(wp.ID, route.Point(0).WayPointID);
		}

		[Fact]
		public void DeleteNavigatedRouteOnlyWithForce() {
			IRoute route = NewRoute("Nav", P(59, 10), P(59, 11));
			Voyage.Route = route;
			// Without force, deleting the navigated route throws and leaves the route in the
			// library; with force it is deleted and Voyage.Route is cleared.
			Assert.Throws<ApplicationException>(() => Run(route, RouteAction.Delete, false));
			Assert.NotNull(Lib.Find(route.ID));
			Run(route, RouteAction.Delete, true);
			Assert.Null(Lib.Find(route.ID));
			Assert.Null(Voyage.Route);
		}

		[Fact]
		public void HideAndShow() {
			IRoute route = NewRoute("Shown");
			Run(route, RouteAction.Hide, "pane");
			// Restarting on the same folder reloads the library, so the hidden state must have
			// been saved.
			NavSpace.Start(Folder);
			Assert.False(Lib.Find(route.ID).Display);
			Run(route, RouteAction.Show, "pane");
			Assert.True(Lib.Find(route.ID).Display);
			Assert.Equal(RouteEventType.Shown, ((RouteEventArgs)Events.Last()).Type);
		}

		[Fact]
		public void ReverseNavigatedRouteKeepsDestinationPoint() {
			IRoute route = NewRoute("Rev", P(59, 10), P(59, 11), P(59, 12));
			Voyage.Route = route;
			Voyage.Destination = 0;
			IRoutePoint destination = Voyage.RoutePoint();
			// Reversing three points moves index 0 to index 2, and the Voyage's destination index
			// follows the same point object.
			Run(route, RouteAction.Reverse);
			Assert.Equal(2, Voyage.Destination);
			Assert.Same(destination, Voyage.RoutePoint());
		}

		[Fact]
		public void SplitChainActsOnNewRoute() {
			IRoute route = NewRoute("Long", P(59, 10), P(59, 11), P(59, 12), P(59, 13), P(59, 14));
			Guid splitID = Guid.NewGuid();
			RouteCmd cmd = new RouteCmd(RouteAction.Split, route.ID, splitID, 2);
			cmd.Next(RouteAction.Name, "Second");
			cmd.Execute();
			// Splitting five points at index 2 leaves indices 0 and 1 in the original, which is
			// renamed "Long Split1", and moves the other three to the new route.
			Assert.Equal(2, route.Count);
			Assert.Equal("Long Split1", route.Name);
			Assert.Equal(3, Lib.Find(splitID).Count);
			// The chained Name step acts on the route made by the split, not on the one the chain
			// began with.
			Assert.Equal("Second", Lib.Find(splitID).Name);
		}

		[Fact]
		public void CopyUnderNewName() {
			IRoute route = NewRoute("Orig", P(59, 10), P(59, 11));
			Assert.Throws<DuplicateWRTNameException>(() => Run(route, RouteAction.Copy, Guid.NewGuid(), "Orig"));
			Guid copyID = Guid.NewGuid();
			Run(route, RouteAction.Copy, copyID, "Copy");
			IRoute copy = Lib.Find(copyID);
			Assert.Equal(2, copy.Count);
			// The copy's points get new IDs.
			Assert.NotEqual(route.Point(0).ID, copy.Point(0).ID);
		}

		[Fact]
		public void JoinTakesPointsAndDeletesOther() {
			IRoute a = NewRoute("A", P(59, 10)), b = NewRoute("B", P(59, 11), P(59, 12));
			Run(a, RouteAction.Join, b.ID);
			// A's single point and B's two points make three, and B is deleted.
			Assert.Equal(3, a.Count);
			Assert.Null(Lib.Find(b.ID));
		}

		[Fact]
		public void BeginAndEndEdit() {
			IRoute route = NewRoute("Edit");
			Run(route, RouteAction.BeginEdit);
			Assert.Equal(route.ID, new GetEditedRouteCmd().Execute());
			Run(route, RouteAction.EndEdit);
			Assert.Equal(Guid.Empty, new GetEditedRouteCmd().Execute());
		}

		[Fact]
		public void InsertedPointsHaveOwnIDsAndKeepLink() {
			UserObject wp = NewWaypoint(P(59, 12));
			IRoute route = NewRoute("Ins", P(59, 10), P(59, 11));
			// Index 1 inserts between the two points; -1, as used by NewRoute, appends.
			Run(route, RouteAction.InsertRoutePoint, wp.ID, 1, wp.Position);
			Assert.Equal(3, Enumerable.Range(0, 3).Select(i => route.Point(i).ID).Distinct().Count());
			Assert.Equal(wp.ID, route.Point(1).WayPointID);
			Assert.Equal(Guid.Empty, route.Point(0).WayPointID);
		}

		[Fact]
		public void LinkAndUnlinkWaypoint() {
			UserObject wp = NewWaypoint(P(59, 10));
			IRoute route = NewRoute("Link", P(59, 10));
			Guid rpID = route.Point(0).ID;
			Run(route, RouteAction.LinkWayPoint, rpID, wp.ID);
			Assert.Equal(wp.ID, route.Point(0).WayPointID);
			Run(route, RouteAction.UnlinkWayPoint, rpID);
			Assert.Equal(Guid.Empty, route.Point(0).WayPointID);
		}

		[Fact]
		public void DeleteRoutePoint() {
			IRoute route = NewRoute("Three", P(59, 10), P(59, 11), P(59, 12));
			Run(route, RouteAction.DeleteRoutePoint, route.Point(1).ID);
			Assert.Equal(2, route.Count);

			// The navigated route loses the point that is not the destination and becomes temporary.
			Voyage.Route = route;
			Voyage.Destination = 1;
			// Destination is index 1, so point 0 is the one removed.
			Run(route, RouteAction.DeleteRoutePoint, route.Point(0).ID);
			Assert.True(route.IsTemporary);
			Assert.Equal(1, route.Count);
		}

		[Fact]
		public void DeleteRoutePointOfTwoPointRouteLeavesWaypoint() {
			IRoute route = NewRoute("Two", P(59, 10), P(59, 11));
			// Deleting a point of a two-point route removes the route, and a new waypoint is made
			// at the point that was left.
			Run(route, RouteAction.DeleteRoutePoint, route.Point(1).ID);
			Assert.Null(Lib.Find(route.ID));
			UserObjectEventArgs created = Events.OfType<UserObjectEventArgs>().Single();
			UserObject wp = NavSpace.Find(created.ID);
			Assert.True(wp.Position.ExactlyEquals(P(59, 10)));
			Assert.Equal(UserObjectFlags.CreatedFromRoute, wp.Flags);
			Assert.StartsWith("Waypoint ", wp.Name);

			// A last point linked to a waypoint keeps that waypoint and creates none.
			UserObject linked = NewWaypoint(P(60, 10));
			route = NewRoute("Linked", P(59, 10), P(59, 11));
			Run(route, RouteAction.InsertRoutePoint, linked.ID, 0, linked.Position);
			// The route now holds the linked point followed by the two plain points, so these two
			// deletions leave only the linked point.
			Run(route, RouteAction.DeleteRoutePoint, route.Point(2).ID);
			Run(route, RouteAction.DeleteRoutePoint, route.Point(1).ID);
			Assert.Null(Lib.Find(route.ID));
			// The one UserObjectEventArgs is still the waypoint made in the first part.
			Assert.Single(Events.OfType<UserObjectEventArgs>());
		}

		[Fact]
		public void MoveDestinationPointChangesLeg() {
			UserObject wp = NewWaypoint(P(59, 11));
			IRoute route = NewRoute("Move", P(59, 10));
			Run(route, RouteAction.InsertRoutePoint, wp.ID, -1, wp.Position);
			Voyage.Route = route;
			Voyage.Destination = 1;
			// Point 1 is both the destination and linked to the waypoint.
			Run(route, RouteAction.MoveRoutePoint, route.Point(1).ID, P(59.5, 11));
			Assert.True(route.Point(1).Position.ExactlyEquals(P(59.5, 11)));
			Assert.Equal(RouteEventType.LegChanged, ((RouteEventArgs)Events.Last()).Type);
			Assert.True(Voyage.Calc.IsDirty);
			// Every waypoint from NewWaypoint is named "WP", and the destination name is taken
			// from the linked waypoint.
			Assert.Equal("WP", Voyage.DestinationName);
		}

		[Fact]
		public void RenameRefusesNameOfAnotherRoute() {
			IRoute a = NewRoute("A"), b = NewRoute("B");
			Assert.Throws<DuplicateWRTNameException>(() => Run(a, RouteAction.Name, "B"));
			// Giving a route its own name again is not refused.
			Run(a, RouteAction.Name, "A");
			Run(a, RouteAction.Name, "C");
			Assert.Equal("C", Lib.Find(a.ID).Name);
		}

		[Fact]
		public void ChainRunsInOrderAndSaves() {
			IRoute route = NewRoute("Chain", P(59, 10));
			RouteCmd cmd = new RouteCmd(RouteAction.Hide, route.ID, "pane");
			cmd.Next(RouteAction.InsertRoutePoint, Guid.Empty, -1, P(59, 11));
			cmd.Next(RouteAction.Name, "Chained");
			cmd.Execute();
			NavSpace.Start(Folder);
			IRoute loaded = Lib.Find(route.ID);
			Assert.Equal("Chained", loaded.Name);
			Assert.False(loaded.Display);
			Assert.Equal(2, loaded.Count);

			// A chain whose first step changes nothing still saves what a later step changed.
			cmd = new RouteCmd(RouteAction.BeginEdit, route.ID);
			cmd.Next(RouteAction.Name, "Edited");
			cmd.Execute();
			NavSpace.Start(Folder);
			Assert.Equal("Edited", Lib.Find(route.ID).Name);
		}

		[Fact]
		public void MissingRouteEndsChainQuietly() {
			RouteCmd cmd = new RouteCmd(RouteAction.Show, Guid.NewGuid(), "pane");
			cmd.Next(RouteAction.Name, "Never");
			// Execute returns null, no event is published and the chained Name step is never
			// applied.
			Assert.Null(cmd.Execute());
			Assert.Empty(Events);
			Assert.Null(Lib.Find("Never"));
		}
	}
}
