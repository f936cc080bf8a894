using System;
using System.Collections;
using PelnoTia.GPSToolKit;

namespace PelnoTia.GPSToolKit.Collections
{
	/// <summary>
	/// A Collection of GPS routes
	/// </summary>
	public class RouteCollection : CollectionBase
	{
		/// <summary>
		/// Gets or sets a Route
		/// </summary>
		public Route this[int index]
		{
			get
			{
				return (Route)List[index];
			}
			set
			{
				List[index] = value;
			}
		}


		/// <summary>
		/// Adds an Item to the collection
		/// </summary>
		/// <param name="value">The Route Object to add.</param>
		/// <returns>The Index of the Nemly added link.</returns>
		public int Add(Route value)
		{
			return List.Add(value);
		}


		/// <summary>
		/// Gets the Index of a specific route in a collectin.
		/// </summary>
		/// <param name="value">The Route Object to find.</param>
		/// <returns>The Index of the route, or -1 if not found.</returns>
		public int IndexOf(Route value)
		{
			return List.IndexOf(value);
		}


		/// <summary>
		/// Inserts an Route Link at a specific point in 
		/// a route collection.
		/// </summary>
		/// <param name="value">The Route Object to insert.</param>
		public void Insert(int index, Route value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// Remove Route from a RouteCollection.
		/// </summary>
		public void Remove(Route value)
		{
			// Removes only the first matching entry; a route not in the collection is ignored.
			List.Remove(value);
		}

		/// <summary>
		/// A shallow copy of the RouteCollection
		/// </summary>
		public RouteCollection Clone()
		{
			// The new collection holds the same Route objects, so a change made to a route through
			// either collection shows in both.
			RouteCollection c = new RouteCollection();
			//iterate through the existing collection and add each reference
			//to the new collection..
			foreach(Route r in List)
			{
				c.Add(r);
			}
			return c;
		}
	}
}
