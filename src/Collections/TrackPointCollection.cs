/*
 * Narrows the waypoint collection so the items it adds are TrackPoint objects. Waypoint inputs are
 * wrapped in new TrackPoint instances before storage, while TrackPoint inputs are stored as given.
 */
namespace PelnoTia.GPSToolKit.Collections
{
	/// <summary>
	/// Summary description for TrackPointCollection.
	/// </summary>
	public class TrackPointCollection : WaypointCollection
	{
		public TrackPoint this[int index]
		{
			get { return (TrackPoint)List[index]; }
			set { List[index] = value; }
		}
 
		/// <summary>
		/// Wraps the waypoint in a new TrackPoint so that the indexer's cast holds for this item,
		/// and returns the index that List.Add gives.
		/// </summary>
		public int Add(Waypoint value)
		{
			TrackPoint tp = new TrackPoint(value);

			return List.Add(tp);
		}

		public int Add(TrackPoint value)
		{
			return List.Add(value);
		}

		/// <summary>
		/// Wraps and appends each waypoint in enumeration order; an empty collection adds nothing.
		/// </summary>
		public void Add(WaypointCollection value)
		{
			foreach (Waypoint wpt in value)
				List.Add(new TrackPoint(wpt));
		}
  
		public int IndexOf(TrackPoint value)
		{
			return List.IndexOf(value);
		}
  
		public void Insert(int index, TrackPoint value)
		{
			List.Insert(index, value);
		}
  
		public void Remove(TrackPoint value)
		{
			List.Remove(value);
		}

		/// <summary>
		/// Entries are added through the TrackPoint overload, so the clone shares the same
		/// TrackPoint objects and none are rewrapped.
		/// </summary>
		public TrackPointCollection Clone()
		{
			TrackPointCollection clone = new TrackPointCollection();
			foreach (TrackPoint pt in this.List)
			{
				clone.Add(pt);
			}
			return clone;
		}
 	}
}
