/*
 * Keeps Track objects in a typed list built on CollectionBase, with each member casting or
 * forwarding to the inner List.
 */
using System;
using System.Collections;

namespace PelnoTia.GPSToolKit.Collections
{
	/// <summary>
	/// A list of tracks.
	/// </summary>
	public class TrackCollection : CollectionBase
	{

		public Track this[int index]
		{
			get { return (Track)List[index]; }
			set { List[index] = value; }
		}

		public int Add(Track value)
		{
			return List.Add(value);
		}
  
		public int IndexOf(Track value)
		{
			return List.IndexOf(value);
		}
  
		public void Insert(int index, Track value)
		{
			List.Insert(index, value);
		}
  
		public void Remove(Track value)
		{
			List.Remove(value);
		}
  
		/// <summary>
		/// This is a shallow copy: the new collection holds the same Track instances in the same
		/// order, so editing a Track through either collection shows in both.
		/// </summary>
		public TrackCollection Clone()
		{
			TrackCollection clone = new TrackCollection();
			foreach (Track t in List)
			{
				clone.Add(t);
			}
			return clone;
		}
	}
}
