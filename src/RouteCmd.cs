/*
 * Runs commands against the shared route library, each through Execute. RouteCmd holds a singly
 * linked chain of actions on one route. Execute walks the chain through recursive ExecuteChain
 * calls: each link acts on the route and hands the route on, which may now be a different one, to
 * the next link. Each link's modified flag is folded back up the chain, so the library is saved at
 * most once, at the end. LoadRouteCmd either returns SRoute snapshots of the routes it finds or
 * publishes one as an event per route. The two smaller commands report the edited route and swap
 * two points, saving straight away.
 */
using System;
using System.Collections.Generic;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.UserObjects;
using Torrimex.Navsuite.VoyageControl;
using Torrimex.Navsuite.Core;
using Torrimex.Navsuite.CommandQueue;
using Torrimex.Toolkit.LanguageTranslation;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.SetupProperties;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.RoutesTracks
{
	[Serializable]
	public class RouteCmd : ICommand
	{
		/// <summary>
		/// Head of the rest of the chain; null on the last link. Every link shares the same route
		/// id.
		/// </summary>
		private RouteCmd _Next = null;
		private RouteAction _Action;
		private Guid _RouteGuid;
		private object[] _Args;
		/// <summary>
		/// Set through Modified() by edits to an existing route, and OR-ed in from later links, so
		/// it is true if any link in the chain edited.
		/// </summary>
		private bool _Modified;

		/// <summary>
		/// The args are untyped and are cast per action in ExecuteChain, so their count and order
		/// must match what the chosen RouteAction case reads.
		/// </summary>
		public RouteCmd(RouteAction action, Guid routeID, params object[] args)
		{
			if (routeID == Guid.Empty) throw new ArgumentException("empty routeID");

			_Action = action;
			_RouteGuid = routeID;
			_Args = args;
		}



		/// <summary>
		/// Appends to the end of the chain rather than after this link. For example, Next(Show,
		/// pane) followed by Next(Hide, pane) gives this→Show→Hide, and they run in that order
		/// after this command's own action.
		/// </summary>
		public void Next(RouteAction action, params object[] args)
		{
			if (_Next != null)
			{
				_Next.Next(action, args);
				return;
			}
			_Next = new RouteCmd(action, _RouteGuid, args);
		}


		/// <summary>
		/// Execute the command (and those <code>Next</code>ed).
		/// </summary>
		/// <returns>null response</returns>
		public object Execute()
		{
            RouteLib routelib = NavSpace.RouteLib;
            // This lookup is null for Create, CreateTemp and Import, because the route does not
            // exist yet.
            IRoute route = routelib.Find(_RouteGuid);

			ExecuteChain(routelib, route);

			// This tests the route found before the chain ran, not the one ExecuteChain returns. A
			// chain that begins by creating a route therefore skips this save, and so do Delete,
			// Split, Copy and Join, which never call Modified.
			if (route != null && _Modified)
			{
				// notify voyage of route modification
				if (route == NavSpace.Vessel.Voyage.Route)
					NavSpace.Vessel.Voyage.UpdateWaypointNameChannels();

				routelib.Save();
			}
			return null;
		}


		private IRoute ExecuteChain(RouteLib lib, IRoute route)
		{
            // Without a route, only the creating actions can run. Returning here also skips every
            // later link, because the recursion into _Next is at the end of this method.
            if (route == null && _Action != RouteAction.Create && _Action != RouteAction.CreateTemp && _Action != RouteAction.Import)
                return null;


			// perform this action, which "moves" route towards end of chain
			string name = null;
			IWayPoint waypoint = null;
			IRoutePoint point = null;
			IRoute newRoute = null;
			GlobePoint newPt = GlobePoint.Zero;
            int index;
            Guid rptid = Guid.Empty;
            Guid waypointid = Guid.Empty;
			string pane;
            Voyage voyage = NavSpace.Vessel.Voyage;

			// There is no default case, so an action not listed does nothing, but the rest of the
			// chain still runs.
			switch (_Action)
			{
				case RouteAction.Create:
				case RouteAction.Import:
					//if this is import, get a unique name
					string importName = _Args[0] as string;
					if (importName == null) throw new ApplicationException("No route name given (Create)");
					name = importName;

                    // Import never fails on a taken name. It checks the base name and then base/1
                    // to base/8. If base/8 is also taken, the loop ends having set base/9 without
                    // checking it, and the non-null newRoute switches the name to base plus a GUID
                    // suffix.
                    if (_Action == RouteAction.Import)
                    {
                        //try and find route with supplied name, 
                        //if that fails then try <x>/<count> for unique name
                        for (int count = 1; count < 10; count++)
                        {
                            newRoute = NavSpace.RouteLib.Find(name);
                            if (newRoute == null)
                                break; //found it

                            //if taken then try another name
                            name = importName + '/' + count.ToString();

                        }

                        //if we hit 10 tries then this will be a somewhat guaranteed unique name!
                        if (newRoute != null)
                                name = importName + '/' + Guid.NewGuid().ToString("N");
                    }
                    else
                    {
                        //if we are creating a route find out if there is already one that exists
                        //if so then throw and exciption
                        newRoute = lib.Find(name);
                        // A plain Create refuses a taken name and reports the id of the route that
                        // holds it.
                        if (newRoute != null)
                            throw new DuplicateWRTNameException(newRoute.ID);
                    }

                                                      

                    // The new route takes this command's route id, and it is passed down to the
                    // later links in the chain.
                    route = NavSpace.RouteFactory.CreateRoute(_RouteGuid, name);
                    route.Display = true;
					route.TimeCreated = DateTimeProvider.NSDateTime.Instance.UtcNow;
					lib.Add(route);

					EventMediatorFacade.Publish(new RouteEventArgs(RouteEventType.Created, route.ID, new object[] { Guid.Empty }));
					break;

				case RouteAction.CreateTemp:
					// _Args[0] must be either a GlobePoint or the Guid of an existing waypoint;
					// any other type throws. _Args[1] must be a bool.
					object arg = _Args[0];
					bool keepNavigating = (bool)_Args[1];
                    bool mob = false;

					if (arg is GlobePoint)
					{
						waypointid = Guid.Empty;
						newPt = (GlobePoint)arg;
					}
					else if (arg is Guid)
					{
						waypointid = (Guid)arg;

						waypoint = NavSpace.Find(waypointid);
						if (waypoint == null)
							throw new ApplicationException("Not a waypoint: " + waypointid);

                        // Check for MOB
                        UserObject uo = waypoint as UserObject;
                        // A temporary route to a waypoint flagged MOB is itself marked MOB.
                        if (uo != null && (uo.Flags & UserObjectFlags.MOB) != 0)
                            mob = true;                        

						newPt = waypoint.Position;
					}
					else throw new ApplicationException();

					// The route name is the position's string form, so two temporary routes to the
					// same spot get the same name.
					route = NavSpace.RouteFactory.CreateRoute(_RouteGuid, newPt.ToString());
					route.TimeCreated = DateTimeProvider.NSDateTime.Instance.UtcNow;
					route.IsTemporary = true;
					route.Display = true;
					route.KeepNavigating = keepNavigating;
				    route.MOB = mob;

					// A point built from a waypoint stays linked to it; a point built from a bare
					// position is not linked.
					point = waypoint != null
						? NavSpace.RouteFactory.CreateRoutePoint(waypoint)
						: NavSpace.RouteFactory.CreateRoutePoint(newPt);

					point.TimeCreated = DateTimeProvider.NSDateTime.Instance.UtcNow;
					route.Add(point);
					lib.Add(route);

					// The event carries Guid.Empty as the waypoint when the target was a bare
					// position.
					EventMediatorFacade.Publish(new RouteEventArgs(RouteEventType.TemporaryCreated, route.ID, new object[] { waypointid, point.ID }));
					break;

				case RouteAction.Delete:
					bool force = (bool)_Args[0];

					lib.Delete(route.ID, force);
					// The id is cleared, but the deleted route object is still passed on to later
					// links.
					_RouteGuid = Guid.Empty;
					EventMediatorFacade.Publish(new RouteEventArgs(RouteEventType.Deleted, route.ID, new object[] { Guid.Empty }));
					break;

				case RouteAction.Show:
					pane = (string)_Args[0];
					route.Display = true;
					EventMediatorFacade.Publish(new RouteEventArgs(RouteEventType.Shown, route.ID, new object[] { pane }));
					Modified();
					break;

				case RouteAction.Hide:
					pane = (string)_Args[0];
					route.Display = false;
					EventMediatorFacade.Publish(new RouteEventArgs(RouteEventType.Hidden, route.ID, new object[] { pane }));
					Modified();
					break;

				case RouteAction.Reverse:
					// When the route is the one the voyage is using, the reversal goes through the
					// voyage; otherwise it acts on the route directly.
					if (NavSpace.Vessel.Voyage.Route == route)
						NavSpace.Vessel.Voyage.Reverse();
					else 
						route.Reverse();

					EventMediatorFacade.Publish(new RouteEventArgs(RouteEventType.Updated, route.ID, new object[] { Guid.Empty }));
					Modified();
					break;

				case RouteAction.Split:
					Guid splitPointID = (Guid)_Args[0];
					index = (int)_Args[1];
					IRoute oldRoute = route;
					// From here on, route is the part split off, so later links in the chain act
					// on the new route and not on the original.
					route = route.Split(splitPointID, index);

					EventMediatorFacade.Publish(new RouteEventArgs(RouteEventType.Updated, oldRoute.ID, new object[] { Guid.Empty }));
					lib.Add(route);

					EventMediatorFacade.Publish(new RouteEventArgs(RouteEventType.Created, route.ID, new object[] { Guid.Empty }));
					break;

				case RouteAction.Copy:
					name = _Args[1] as string;
					if (name == null) throw new ApplicationException("No route name given (Copy)");

					newRoute = lib.Find(name);
					if (newRoute != null) throw new DuplicateWRTNameException(newRoute.ID);

					Guid copyID = (Guid)_Args[0];
					// _Args[0] is the copy's new id and _Args[1] its name. Later links act on the
					// copy.
					route = route.Copy(copyID, name);
					lib.Add(route);
					EventMediatorFacade.Publish(new RouteEventArgs(RouteEventType.Copied, route.ID, new object[] { Guid.Empty }));
					break;

				case RouteAction.Join:
					Guid joinRouteID = (Guid)_Args[0];
					newRoute = lib.Find(joinRouteID);

					if (newRoute == null) throw new ApplicationException("Route not found (Join): " + joinRouteID);

					// The other route's points are merged in, and that route is then
					// force-deleted, so the library keeps only this one.
					route.Join(newRoute);
					EventMediatorFacade.Publish(new RouteEventArgs(RouteEventType.Updated, route.ID, new object[] { Guid.Empty }));
					lib.Delete(joinRouteID, true);
					EventMediatorFacade.Publish(new RouteEventArgs(RouteEventType.Deleted, newRoute.ID, new object[] { Guid.Empty }));
					break;

				case RouteAction.BeginEdit:
					// The library holds a single editing id, and EndEdit clears it whichever route
					// was being edited.
					NavSpace.RouteLib.Editing = route.ID;
					EventMediatorFacade.Publish(new RouteEventArgs(RouteEventType.EditingToggled, route.ID, new object[] { true }));
					break;

				case RouteAction.EndEdit:
					NavSpace.RouteLib.Editing = Guid.Empty;
					EventMediatorFacade.Publish(new RouteEventArgs(RouteEventType.EditingToggled, route.ID, new object[] { false }));
					break;

				case RouteAction.InsertRoutePoint:
					// Args are the waypoint id to link (which may be empty), the insert index and
					// the position.
					waypointid = (Guid)_Args[0];
					index = (int)_Args[1];
					newPt = (GlobePoint)_Args[2];

					point = NavSpace.RouteFactory.CreateRoutePoint(newPt);
					point.WayPointID = waypointid;
					point.TimeCreated = DateTimeProvider.NSDateTime.Instance.UtcNow;
					route.InsertAt(index, point);
					Modified();

					EventMediatorFacade.Publish(new RouteEventArgs(RouteEventType.Updated, route.ID, new object[] { waypointid }));
					break;

				case RouteAction.LinkWayPoint:
					rptid = (Guid)_Args[0];
					waypointid = (Guid)_Args[1];

					point = route.Point(rptid);
					// Nothing changes and no event is sent when the point is missing, the waypoint
					// id is empty, or the point is already linked to that waypoint.
					if (point != null && point.WayPointID != waypointid && waypointid != Guid.Empty)
					{
						point.WayPointID = waypointid;
						Modified();
						EventMediatorFacade.Publish(new RouteEventArgs(RouteEventType.Updated, route.ID, new object[] { point.ID, waypointid }));
					}
					break;

				case RouteAction.UnlinkWayPoint:
					// Only the point count is checked; the event reports the waypoint id the point
					// had before it was unlinked.
					if (route.Count > 0)
					{
						rptid = (Guid)_Args[0];
						point = route.Point(rptid);
						waypointid = point.WayPointID;
						point.WayPointID = Guid.Empty;
						Modified();
						EventMediatorFacade.Publish(new RouteEventArgs(RouteEventType.Updated, route.ID, new object[] { point.ID, waypointid, false }));
					}

					break;

				case RouteAction.DeleteRoutePoint:
					//delete route point
					rptid = (Guid)_Args[0];
					point = route.Point(rptid);
					waypointid = point.WayPointID;

					// Deleting from a two-point route would leave one point. If the voyage is
					// navigating this route, the point is deleted only when it is not the voyage's
					// current route point, and the route is first marked temporary. If that point
					// is the current one, the action does nothing.
					if (route.Count == 2)
					{
						//delete route if its active
						if (voyage.Route == route)
						{
							//if this is the passed destination then just delete it
							if (voyage.RoutePoint() != point)
							{
								route.IsTemporary = true;
								route.Delete(point);
								Modified();
								EventMediatorFacade.Publish(new RouteEventArgs(RouteEventType.Updated, route.ID, new object[] { point.ID, waypointid, true }));
							}
						}
						else
						{
							route.Delete(point);
							// After the delete, index 0 holds the only remaining point. Its link
							// and position are read before the route is removed.
							IRoutePoint remainingPoint = route.Point(0);
							waypointid = remainingPoint.WayPointID;
							GlobePoint remainingPos = remainingPoint.Position;

							if (waypointid != Guid.Empty)
							{
								UserObject remainingWaypoint = NavSpace.UserObjectManager.Find(waypointid);
								lib.UnlinkRoutePoint(remainingPoint, remainingWaypoint);

								EventMediatorFacade.Publish(new RouteEventArgs(RouteEventType.Updated, route.ID, new object[] { remainingPoint.ID }));
							}

							// The route itself is deleted without force, and the id is cleared.
							// Modified is not called, so this branch does not by itself trigger
							// the save in Execute.
							lib.Delete(route.ID, false);
							_RouteGuid = Guid.Empty;
							EventMediatorFacade.Publish(new RouteEventArgs(RouteEventType.Deleted, route.ID, new object[] { Guid.Empty }));

							//'alert' if its from active info to waypoint
							if (waypointid == Guid.Empty)
							{
								//create the waypoint
								IconDescriptor icon = GlobalProperties.Instance.ChartingDefaultWaypointIcon;
								UserObject newWp = new UserObject(Guid.NewGuid());
								newWp.TimeCreated = DateTimeProvider.NSDateTime.Instance.UtcNow;
								newWp.Position = remainingPos;
								newWp.ColorID = icon.ColorID;

								//set as system created (opposed to user created)
								newWp.Flags |= UserObjectFlags.CreatedFromRoute;

								newWp.ImageID = icon.IconID;

								//set default name
								newWp.Name = GenerateNameForWaypoint();

								NavSpace.UserObjectManager.Add(newWp);
								EventMediatorFacade.Publish(new UserObjectEventArgs(newWp.ID, NavObjectEventType.Created));
							}
						}
					}
					else
					{
						// With three or more points, the route survives, and only the point is
						// removed.
						route.Delete(point);
						Modified();
						EventMediatorFacade.Publish(new RouteEventArgs(RouteEventType.Updated, route.ID, new object[] { point.ID, waypointid, true }));
					}
					break;

				case RouteAction.MoveRoutePoint:
					//move route point 
					rptid = (Guid)_Args[0];
					GlobePoint movePos = (GlobePoint)_Args[1];

					point = route.Point(rptid);
					point.Position = movePos;
					Modified();
					// waypointid is still Guid.Empty at this point in this case, so the event
					// always carries an empty waypoint.
					EventMediatorFacade.Publish(new RouteEventArgs(RouteEventType.Updated, route.ID, new object[] { point.ID, waypointid }));

                    // If this is the destination point, tell voyage to recalc legs
                    IRoutePoint destPoint = NavSpace.Vessel.Voyage.RoutePoint();
                    // Only moving the voyage's current route point makes the voyage publish a leg
                    // change.
                    if (destPoint != null && rptid == destPoint.ID)
						NavSpace.Vessel.Voyage.PublishLegChanged();

					break;

				case RouteAction.Name:
					name = _Args[0] as string;
					if (name == null) throw new ApplicationException("No route name given (rename)");

					newRoute = lib.Find(name);
					// Renaming a route to its own current name passes; only a clash with another
					// route throws.
					if (newRoute != null && newRoute.ID != route.ID)
						throw new DuplicateWRTNameException(newRoute.ID);

					NavSpace.RouteLib.Rename(route, name);
                    Modified();
					EventMediatorFacade.Publish(new RouteEventArgs(RouteEventType.Renamed, route.ID, new object[] { name }));
					break;
			}

			if (_Next != null)
			{
				route = _Next.ExecuteChain(lib, route);
				// This runs after the later link has finished, so a flag set anywhere down the
				// chain reaches the head, where Execute reads it.
				_Modified |= _Next._Modified;
			}

			return route;
		}

		public string GenerateNameForWaypoint()
		{
			// The name is a translated prefix plus the local time to the second, so two waypoints
			// created within the same second get identical names.
			return string.Format("{0} {1:yyyy-MM-dd HH:mm:ss}", LT.Get("_PrefixWaypoint"), DateTimeProvider.NSDateTime.Instance.Now);
		}

		private void Modified()
		{
			_Modified = true;
		}
	}




	[Serializable]
	public class LoadRouteCmd : ICommand
	{
		private RouteQueryType _QueryType;
		private object _Key;
		/// <summary>
		/// When true, Execute returns snapshots; when false, it publishes them.
		/// </summary>
		private bool _Return;

		public LoadRouteCmd(RouteQueryType queryType, object key) : this(queryType, key, false)
		{}

		public LoadRouteCmd(RouteQueryType queryType, object key, bool returnResult)
		{
			_QueryType = queryType;
			_Key = key;
			_Return = returnResult;
		}

		/// <summary>
		/// Execute the query.
		/// </summary>
		/// <returns>the routes found when requested, otherwise null</returns>
		public object Execute()
		{
            RouteLib lib = NavSpace.RouteLib;
            List<IRoute> list = new List<IRoute>();
            IRoute single = null;

			// The type of _Key depends on the query: a Guid for ID, a bool for Display, a
			// GlobeArea for RoutePointInArea and a string for NameMatch. All ignores it.
			switch (_QueryType)
			{
				case RouteQueryType.ID:
					single = lib.Find((Guid)_Key);
					break;
				case RouteQueryType.All:
					list = new List<IRoute>();
					foreach (IRoute item in lib)
						list.Add(item);
					break;
				case RouteQueryType.Display:
					bool disp = (bool)_Key;
					list = new List<IRoute>();
					foreach (IRoute route in lib)
						if (route.Display == disp)
							list.Add(route);
					break;
				case RouteQueryType.RoutePointInArea:
					IRoute[] found = lib.Find((GlobeArea)_Key);
					list = new List<IRoute>(found);
					break;
				case RouteQueryType.NameMatch:
					single = lib.Find((string)_Key);
					break;

				default:
					// An unknown query type returns null, even when a result was asked for.
					return null;
			}
			// A single lookup that finds nothing leaves the list empty, so the result is an empty
			// array or no events, never null.
			if (single != null)
				list = new List<IRoute>(new IRoute[] { single });

            IRoute[] routes = list.ToArray();

            if (_Return)
            {
                // SRoute wraps each IRoute, and the array of SRoute is what callers receive.
                SRoute[] sroutes = new SRoute[routes.Length];
                for (int i = 0; i < sroutes.Length; i++)
                {
                    sroutes[i] = new SRoute(routes[i]);
                }

                return sroutes;
            }
            else
            {
                foreach (IRoute route in routes)
                    EventMediatorFacade.Publish(new RouteContentEventArgs(new SRoute(route)));
                
                return null;
            }
        }
	}

    [Serializable]
    public class GetEditedRouteCmd : ICommand
    {
        public GetEditedRouteCmd()
        {
        }

        public object Execute()
        {
            // The value is returned boxed, and it is Guid.Empty once EndEdit has run.
            return NavSpace.RouteLib.Editing;
        }
    }


	[Serializable]
	public class SwapRoutePointCmd : ICommand
	{
		private Guid _RouteID;
		private int _A, _B;

		public SwapRoutePointCmd(Guid routeID, int a, int b)
		{
			// Unlike RouteCmd, this throws an ArgumentException with no message.
			if (routeID == Guid.Empty) throw new ArgumentException();

			_RouteID = routeID;
			_A = a;
			_B = b;
		}

	
		/// <summary>
		/// Execute the command.
		/// </summary>
		/// <returns>true</returns>
		public object Execute()
		{
			IRoute route = NavSpace.RouteLib.Find(_RouteID);
			// The indices are passed straight to the route; the command does not check them
			// itself.
			route.Swap(_A, _B);
			NavSpace.RouteLib.Save();
			EventMediatorFacade.Publish(new RouteEventArgs(RouteEventType.Updated, _RouteID, new object[] { Guid.Empty }));

			// Returns true whenever it completes without throwing.
			return true;
		}
	}
}
