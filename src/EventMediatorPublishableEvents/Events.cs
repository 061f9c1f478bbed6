/*
 * Event argument types passed through EventMediatorFacade.Publish: route events by type and route
 * ID, route content as an SRoute snapshot, and user-object events by ID and kind.
 */
using System;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.VoyageControl;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents {
	public enum RouteEventType {
		Created, TemporaryCreated, Deleted, Shown, Hidden, Updated, Copied, EditingToggled, Renamed,
		/// <summary>
		/// LegChanged is the type that Voyage.PublishLegChanged sends.
		/// </summary>
		DrawViewSettings, LegChanged
	}

	public class RouteEventArgs : EventArgs {
		/// <summary>
		/// Extra values go into Args; when none are given, Args is an empty array, not null.
		/// </summary>
		public RouteEventArgs(RouteEventType type, Guid routeID, params object[] args) {
			Type = type;
			RouteID = routeID;
			Args = args;
		}

		public RouteEventType Type { get; private set; }
		public Guid RouteID { get; private set; }
		public object[] Args { get; private set; }
	}

	public class RouteContentEventArgs : EventArgs {
		public RouteContentEventArgs(SRoute route) {
			Route = route;
		}

		public SRoute Route { get; private set; }
	}

	public class UserObjectEventArgs : EventArgs {
		public UserObjectEventArgs(Guid id, NavObjectEventType type) {
			ID = id;
			Type = type;
		}

		public Guid ID { get; private set; }
		public NavObjectEventType Type { get; private set; }
	}
}
