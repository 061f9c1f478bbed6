/*
 * Runs the library end to end in one data folder. It starts NavSpace, creates a three-point route
 * through route commands, and prints the route's distance and its duration at 10 kn. It then
 * restarts to read the routes back from routes.txt, feeds thirteen positions into a track and
 * prints the points the track holds. The handler attached to EventMediatorFacade.Published prints
 * each event published during the run. Start must run before any command or NavSpace member is
 * used, since it creates RouteLib, the factories and the vessel that the later steps read.
 */
using System;
using System.IO;
using Torrimex.Navsuite.Core;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.RoutesTracks;
using Torrimex.Navsuite.VoyageControl;

namespace Torrimex.Navsuite.Example {
	/// <summary>Starts the library in a folder, makes a route, reads it back and records a track.</summary>
	public static class Program {
		public static void Main(string[] args) {
			// With no argument a fresh temporary subfolder is used, so the run begins without a
			// routes.txt.
			string folder = args.Length > 0 ? args[0] : Directory.CreateTempSubdirectory("navsuite").FullName;
			Console.WriteLine("Data folder: " + folder);
			EventMediatorFacade.Published += e => {
				RouteEventArgs re = e as RouteEventArgs;
				Console.WriteLine(re != null ? "Event: route " + re.Type + " " + re.RouteID : "Event: " + e.GetType().Name);
			};
			NavSpace.Start(folder);

			Guid id = Guid.NewGuid();
			new RouteCmd(RouteAction.Create, id, "Example " + DateTime.Now.ToString("HHmmss")).Execute();
			RouteCmd insert = new RouteCmd(RouteAction.InsertRoutePoint, id, Guid.Empty, -1, new GlobePoint(59.0, 10.5));
			insert.Next(RouteAction.InsertRoutePoint, Guid.Empty, -1, new GlobePoint(59.25, 10.5));
			insert.Next(RouteAction.InsertRoutePoint, Guid.Empty, -1, new GlobePoint(59.25, 11.0));
			insert.Execute();
			IRoute route = NavSpace.RouteLib.Find(id);
			Console.WriteLine("Total distance: " + route.TotalDistance());
			Console.WriteLine("Duration at 10 kn: {0:0.00} h", route.TotalDuration(Speed.Knots(10)).InHours);

			// A second Start replaces RouteLib with one read from routes.txt, so the loop below
			// lists the routes as they were stored in the file.
			NavSpace.Start(folder);
			foreach (SRoute sr in (SRoute[])new LoadRouteCmd(RouteQueryType.All, null, true).Execute())
				Console.WriteLine("Loaded: {0} with {1} points", sr.Name, sr.Points.Length);

			NavSpace.Vessel.DepthBelowWater = Depth.Meters(25);
			NavSpace.Vessel.WaterTemperature = Temperature.Celsius(12);
			NavSpace.Vessel.GroundVector = new Vector(Speed.Knots(6));
			NavSpace.Vessel.Voyage.UnderwayRulesForChart.IsUnderway = true;
			ITrackFilter filter = new DefaultTrackFilterFactory().CreateTrackFilter("XTD", Distance.NM(0.05));
			ITrack track = NavSpace.TrackFactory.CreateTrack(new GlobePoint(59.0, 10.5), filter);
			track.IsDataLoaded = true;
			// Positions 0 to 6 step north by 0.002° each; from i = 7 on, each also steps 0.004°
			// east per step past 6, e.g. i = 8 gives 59.016, 10.508.
			for (int i = 0; i <= 12; i++)
				track.Submit(new GlobePoint(59.0 + i * 0.002, 10.5 + (i > 6 ? (i - 6) * 0.004 : 0)), NavSpace.Vessel.GroundVector, TrackPointCause.TC_SHIP);
			for (int i = 0; i < track.Count; i++)
				Console.WriteLine(track.Point(i));
			Console.WriteLine("Track distance: " + track.TotalDistance);
		}
	}
}
