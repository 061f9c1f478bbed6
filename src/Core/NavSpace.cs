using System;
using System.IO;
using Torrimex.Navsuite.RoutesTracks;
using Torrimex.Navsuite.UserObjects;
using Torrimex.Navsuite.VoyageControl;

namespace Torrimex.Navsuite.Core {
	/// <summary>Holds the library's parts; Start creates and joins them.</summary>
	public sealed class NavSpace : INavSpace {
		NavSpace() {
		}

		public static RouteLib RouteLib { get; private set; }
		public static IRouteFactory RouteFactory { get; private set; }
		public static ITrackFactory TrackFactory { get; private set; }
		public static Vessel Vessel { get; private set; }
		public static UserObjectManager UserObjectManager { get; private set; }
		public static string DataFolder { get; private set; }

		/// <summary>Starts the library on the data folder, loading its routes.txt.</summary>
		public static void Start(string dataFolder) {
			Directory.CreateDirectory(dataFolder);
			DataFolder = dataFolder;
			NavSpace navSpace = new NavSpace();
			DefaultRouteFactory routeFactory = new DefaultRouteFactory(navSpace);
			RouteFactory = routeFactory;
			TrackFactory = new DefaultTrackFactory(navSpace);
			Vessel = new Vessel();
			UserObjectManager = new UserObjectManager();
			RouteLib = new RouteLib(Path.Combine(dataFolder, "routes.txt"), routeFactory);
		}

		/// <summary>The user object with that ID, or null.</summary>
		public static UserObject Find(Guid id) {
			return UserObjectManager.Find(id);
		}
	}
}
