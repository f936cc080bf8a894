using System;
using System.Collections;

namespace PelnoTia.GPSToolKit.Collections
{
	/// <summary>A collection of satellites.</summary>
	public class SatelliteCollection : CollectionBase
	{
		///<summary>Constructor. Instantiates a new SatelliteCollection.</summary>
		public SatelliteCollection()
		{
		}
		///<summary>Constructor.  Creates a new SatelliteCollection from a SortedList.</summary>
		///<remarks>The SortedList passed to the Constructor must be filled with Satellites as values.</remarks>
		public SatelliteCollection(SortedList SatelliteHash)
		{
			// Entries are added in SortedList key order.
			foreach (DictionaryEntry d in SatelliteHash)
			{
				Add((Satellite)d.Value);
			}
		}
		///<summary>Gets or sets the Satellites in the collection by index.</summary>
		public Satellite this[int index] 
		{
			get 
			{
				// A null slot is read back as a placeholder Satellite(-1) rather than null.
				if (List[index] == null)
				{
					return(new Satellite(-1));
				}
				else
				{
					return ((Satellite)List[index]);
				}
			}
			set 
			{
				List[index] = value;
			}
		}
		///<summary>Adds a Satellite to the collection.</summary>
		///<param name="value">The Satellite to add.</param>
		///<returns>Returns the index in the collection where the item was added.</returns>
		internal int Add(Satellite value) 
		{
			// Add is internal, so outside code can fill the collection only through Insert or the
			// indexer.
			return List.Add(value);
		}
		///<summary>Gets the index in the collection of the specified satellite.</summary>
		///<param name="value">The desier SPN satellite.</param>
		///<returns>Returns the index, or -1 if not found.</returns>
		public int IndexOf(Satellite value) 
		{
			return List.IndexOf(value);
		}
		///<summary>Inserts an item at the specified index in the collection.</summary>
		///<param name="index">The index to insert.</param>
		///<param name="value">The satellite to insert.</param>
		public void Insert(int index, Satellite value) 
		{			
			List.Insert(index, value);
		}
		///<summary>Removes a specific Satellite from the collection.</summary>
		///<param name="value">The Satellite</param>
		public void Remove(Satellite value) 
		{
			List.Remove(value);
		}
		///<summary>Clones the collection.</summary>
		///<returns>Returns a shallow copy of the collection.  Should use the Copy() command in the future.</returns>
		public SatelliteCollection Clone()
		{
			SatelliteCollection NewList = new SatelliteCollection();
			// The satellites are shared with the new collection, not copied.
			foreach (Satellite o in List)
			{
				NewList.Add(o);
			}
			return (NewList);
		}
	}
}
