/*
 * Commands that change or query the route library. SaveRouteCmd makes a stored route match an
 * SRoute snapshot: it updates the points it keeps, deletes the missing ones and inserts the new
 * ones. It then drops waypoint links the user object manager no longer holds, saves the library
 * and publishes an Updated event. The other commands list or reveal routes sharing a waypoint, or
 * normalize all routes with a chosen policy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Permissions;
using Torrimex.Navsuite.Core;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.VoyageControl;
using Torrimex.Navsuite.CommandQueue;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Toolkit.ExceptionManagement;
using Core = Torrimex.Navsuite.Core;


namespace Torrimex.Navsuite.RoutesTracks
{
	[Serializable]
	public class SaveRouteCmd : ICommand
	{
		SRoute _Route;
		
		public SaveRouteCmd( SRoute route )
		{
			_Route = route;
		}
		
		//the key method that this class is required to implement; it is the business end of this command.
		public object Execute() 
		{
			try
			{
				Voyage voyage = Core.NavSpace.Vessel.Voyage;
				IRoutePoint rp = null;

				// Starts as every current point, and each point the snapshot keeps is removed from
				// it, so whatever remains gets deleted.
				ArrayList doomed = new ArrayList( );
				// Holds new points as flat pairs: first the snapshot index, then the SRoutePoint.
				ArrayList added = new ArrayList( );
				IRoute route = Core.NavSpace.RouteLib.Find( _Route.ID );
				route.IsTemporary = _Route.IsTemporary;
				Core.NavSpace.RouteLib.Rename( route, _Route.Name );

				route.Display = _Route.Display;
				route.MOB = _Route.MOB;

				int len = route.Count;
				for ( int i = 0; i < len; i++ )
				{
					doomed.Add( route.Point( i ) );
				}

				len = _Route.Points.Length;
				SRoutePoint srp;
				for ( int i = 0; i < len; i++ )
				{
					srp = _Route.Points[ i ];
					rp = route.Point( srp.RoutePointID );
					// No stored point has this ID, so it is queued and inserted only after the
					// deletions.
					if ( null == rp )
					{
						//Adding RoutePoint
						added.Add( i );
						added.Add( srp );
						continue;
					}

					rp = route.Point( srp.RoutePointID );
					doomed.Remove( rp );

					rp = route.Point( srp.RoutePointID );
					if ( null == rp )
						throw new ApplicationException("Unknown RoutePoint Guid");
					rp.WayPointID = srp.WaypointID;

					// Moving the point the voyage is currently heading to changes the active leg,
					// so listeners are told only when its position actually differs.
					if ( voyage.RoutePoint( ) == rp )
					{
						if ( !rp.Position.ExactlyEquals( srp.Position ) )
						{
							rp.Position = srp.Position;
							voyage.PublishLegChanged( );
						}
						else
							rp.Position = srp.Position;
					}
					else
						rp.Position = srp.Position;
				}
				
				//delete routepoints
				len = doomed.Count;
				// All deletions happen before any insertion, leaving only the kept points in their
				// existing order.
				while( len-- > 0 )
					route.Delete( doomed[ len ] as IRoutePoint );

				len = added.Count;
				int loc;
				// Pairs are inserted in ascending snapshot index, so each one lands in its final
				// place. Example: stored A,B,C with snapshot A,X,C gives doomed B and added (1,X);
				// deleting B leaves A,C, and inserting at 1 yields A,X,C.
				for ( int i = 0; i < len; i += 2 )
				{
					loc = (int) added[ i ];
					srp = added[ i + 1 ] as SRoutePoint;
					rp = NavSpace.RouteFactory.CreateRoutePoint( srp.RoutePointID, srp.Position );
					rp.TimeCreated = DateTimeProvider.NSDateTime.Instance.UtcNow;
					rp.WayPointID = srp.WaypointID;
					route.InsertAt( loc, rp );
				}
				
				// Check the added/changed waypoints exist in waypoint library, if not remove link
				for( int i = 0; i < route.Count; i++ )
				{
					Guid rpWptId = route.Point(i).WayPointID;
					if( rpWptId != Guid.Empty && !Core.NavSpace.UserObjectManager.Contains(rpWptId) )
					{
						// invalid link - remove it
						route.Point(i).WayPointID = Guid.Empty;
					}
				}
				
				if ( voyage.Route == route )
					voyage.Calc.SetDirty();

				Core.NavSpace.RouteLib.Save();

				EventMediatorFacade.Publish( new RouteEventArgs( RouteEventType.Updated, route.ID, Guid.Empty ) );
			}
			catch ( Exception e )
			{
				//this.Execute( ) == null if the exception is handled
				ExceptionManager.Publish( e );
			}
			// Null is returned both on success and after an exception has been published.
			return null;
		}
	}

	[Serializable]
	public class WaypointReferencesCmd : ICommand
	{
		Guid _WaypointID;
		
		public WaypointReferencesCmd( Guid waypointID )
		{
			_WaypointID = waypointID;
		}

		public object Execute()
		{
			return Core.NavSpace.RouteLib.WaypointReferences(_WaypointID);
		}
	}

	[Serializable]
	public class ShowRoutesSharingWaypointCmd : ICommand
	{
		Guid _WaypointID;
		string _SettingsID;
		
		public ShowRoutesSharingWaypointCmd( Guid waypointID, string settingsID )
		{
			_WaypointID = waypointID;
			_SettingsID = settingsID;
		}

		public object Execute()
		{
			Guid[] referencingRoutes = Core.NavSpace.RouteLib.GetRoutesSharingWaypoint(_WaypointID);
			// Each sharing route gets a redraw event for the given settings ID and is marked
			// visible.
			foreach( Guid routeId in referencingRoutes )
			{
				// Force a re-draw
				EventMediatorFacade.Publish( new RouteEventArgs( RouteEventType.DrawViewSettings, routeId, _SettingsID ) );

				IRoute route = Core.NavSpace.RouteLib.Find(routeId);
				route.Display = true;
			}
			// The library is saved only when at least one route was changed.
			if( referencingRoutes.Length > 0 )
				Core.NavSpace.RouteLib.Save();
			
			// Returns the number of routes sharing the waypoint, or zero if there are none.
			return referencingRoutes.Length;
		}
	}

	[Serializable]
	public class NormalizeRouteCmd : ICommand
	{
		RouteLibNormalization _Policy;
		
		public NormalizeRouteCmd(  RouteLibNormalization policy )
		{
			_Policy = policy;
		}

		public object Execute()
		{
			// The policy chooses which library method normalization applies to route points:
			// moving them or unlinking them. Any other value does nothing.
			switch(_Policy)
			{
			case RouteLibNormalization.SingleRoute:
				Core.NavSpace.RouteLib.NormalizeRoutes(new Core.RouteLib.RouteNormalizingPolicy(Core.NavSpace.RouteLib.MoveRoutePoint));
				break;
			case RouteLibNormalization.StandaloneWaypoint:
				Core.NavSpace.RouteLib.NormalizeRoutes(new Core.RouteLib.RouteNormalizingPolicy(Core.NavSpace.RouteLib.UnlinkRoutePoint));
				break;
			}

			return null;
		}
	}
}
