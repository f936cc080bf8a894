using System;
using System.Collections;

namespace PelnoTia.GPSToolKit.Collections
{	
	/// <summary>
	/// A collection of GPSToolKit Waypoint objects
	/// </summary>
	public class WaypointCollection : CollectionBase 
	{
		/// <summary>
		/// Casting on get throws if the underlying list holds something other than a Waypoint.
		/// </summary>
		public Waypoint this[int index] 
		{			
			get{ return ((Waypoint)List[index]); }
			set{ List[index] = value; }   
		}

		public int Add(Waypoint value)
		{
			return(List.Add(value));
		}

		public int IndexOf(Waypoint value)
		{
			return(List.IndexOf(value));
		}

		public void Insert(int index, Waypoint value)
		{
			List.Insert(index, value);     
		}

		public void Remove(Waypoint value)
		{
			List.Remove(value);            
		}

		/// <summary>
		/// Returns a shallow copy of this collection
		/// </summary>
		/// <returns></returns>
		public WaypointCollection Clone()
		{
			WaypointCollection c = new WaypointCollection();
			foreach(Waypoint wpt in this.List)
			{
				c.Add(wpt);
			}
			return c;
		}
	}
}
