using System;
using System.Collections.Generic;
using System.IO;
using Torrimex.Navsuite.Core;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.RoutesTracks;
using Torrimex.Navsuite.UserObjects;
using Torrimex.Navsuite.VoyageControl;
using Xunit;

// NavSpace is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torrimex.Navsuite.Tests {
	/// <summary>Starts the library in a folder of its own and records the published events.</summary>
	public abstract class NavTest : IDisposable {
		protected readonly string Folder = Directory.CreateTempSubdirectory("navtest").FullName;
		protected readonly List<EventArgs> Events = new List<EventArgs>();

		protected NavTest() {
			NavSpace.Start(Folder);
			EventMediatorFacade.Published += Events.Add;
		}

		public void Dispose() {
			EventMediatorFacade.Published -= Events.Add;
			Directory.Delete(Folder, true);
		}

		protected static GlobePoint P(double lat, double lon) {
			return new GlobePoint(lat, lon);
		}

		/// <summary>A route made with RouteCmd Create, then its points appended by one more RouteCmd.</summary>
		protected static IRoute NewRoute(string name, params GlobePoint[] points) {
			Guid id = Guid.NewGuid();
			new RouteCmd(RouteAction.Create, id, name).Execute();
			if (points.Length > 0) {
				RouteCmd insert = new RouteCmd(RouteAction.InsertRoutePoint, id, Guid.Empty, -1, points[0]);
				for (int i = 1; i < points.Length; i++)
					insert.Next(RouteAction.InsertRoutePoint, Guid.Empty, -1, points[i]);
				insert.Execute();
			}
			return NavSpace.RouteLib.Find(id);
		}

		protected static UserObject NewWaypoint(GlobePoint pos, UserObjectFlags flags = 0) {
			UserObject wp = new UserObject(Guid.NewGuid()) { Position = pos, Name = "WP", Flags = flags };
			NavSpace.UserObjectManager.Add(wp);
			return wp;
		}

		protected static void Run(IRoute route, RouteAction action, params object[] args) {
			new RouteCmd(action, route.ID, args).Execute();
		}
	}
}
