using PelnoTia.GPSToolKit.Collections;

namespace PelnoTia.GPSToolKit
{
	/// <summary>
	/// Represents a GPS route.
	/// </summary>
	public class Route
	{
		/// <summary>
		/// The name of the route.
		/// </summary>
		public string Name;
      
		/// <summary>
		/// The ordered series of waypoints that make 
		/// up the route.
		/// </summary>
		public WaypointCollection Waypoints = 
			new WaypointCollection();



		/// <summary>
		/// Create a new Route.
		/// </summary>
		public Route()
		{
		}



		/// <summary>
		/// Create a new route with a name.
		/// </summary>
		/// <param name="RouteName"></param>
		public Route(string RouteName)
		{
			// A null name is stored as given.
			Name = RouteName;
		}
	}
}
