/*
 * Declares two enumerations for route handling: the operations that can be applied to a route, and
 * the ways routes can be queried.
 */
using System.Reflection;

namespace Torrimex.Navsuite.RoutesTracks
{
	[Obfuscation(Feature = "renaming")]
	public enum RouteAction
	{
		Create,
		CreateTemp,
		Delete,
		Import,
		Reverse,
		Split,
		Copy,
		Join,
		Show,
		Hide,
		BeginEdit,
		EndEdit,
		InsertRoutePoint,
		LinkWayPoint,
		UnlinkWayPoint,
		DeleteRoutePoint,
		MoveRoutePoint,
		References,
		Name }
	;

	[Obfuscation(Feature = "renaming")]
	public enum RouteQueryType
	{
		ID,
		All,
		Display,
		NameMatch,
		RoutePointInArea
	}
}
