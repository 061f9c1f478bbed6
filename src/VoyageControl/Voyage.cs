using System;
using Torrimex.Navsuite.Core;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.UserObjects;

namespace Torrimex.Navsuite.VoyageControl {
	/// <summary>The route being navigated and the index of the point steered for.</summary>
	public class Voyage {
		public IRoute Route { get; set; }
		public int Destination { get; set; }
		public string DestinationName { get; private set; } = string.Empty;
		public VoyageCalc Calc { get; } = new VoyageCalc();
		public UnderwayRules UnderwayRulesForChart { get; } = new UnderwayRules();

		/// <summary>The destination point of the route, or null when there is none.</summary>
		public IRoutePoint RoutePoint() {
			if (Route == null || Destination < 0 || Destination >= Route.Count)
				return null;
			return Route.Point(Destination);
		}

		/// <summary>Reverses the route and keeps steering for the same point.</summary>
		public void Reverse() {
			Route.Reverse();
			Destination = Route.Count - 1 - Destination;
		}

		public void PublishLegChanged() {
			EventMediatorFacade.Publish(new RouteEventArgs(RouteEventType.LegChanged, Route.ID));
			Calc.SetDirty();
		}

		public void UpdateWaypointNameChannels() {
			IRoutePoint rp = RoutePoint();
			UserObject wp = rp == null ? null : NavSpace.Find(rp.WayPointID);
			DestinationName = wp == null ? string.Empty : wp.Name;
		}
	}

	public class VoyageCalc {
		public bool IsDirty { get; private set; }

		public void SetDirty() {
			IsDirty = true;
		}
	}

	public class UnderwayRules {
		public bool IsUnderway { get; set; }
	}
}
