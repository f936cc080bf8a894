/*
 * Parses one RTE sentence of a numbered set after ValidateChecksum. When fields 1 and 2 are equal,
 * the sentence is the last in its set. Field 3 gives the route mode, field 4 the route name, and
 * every later field a waypoint name.
 */
using System;
using System.Collections.Specialized;

namespace PelnoTia.GPSToolKit.NMEA.Sentences
{
	/// <summary>Active Route and its component waypoints.</summary>
	internal class GPRTESentence : NMEASentence
	{
		public bool RouteContainsAllWpts;
		public bool LastWptInSet;
		public string RouteName = string.Empty;
		public StringCollection WptNames = new StringCollection();
		
		public GPRTESentence(string sentence) : base()
		{
			ValidateChecksum(ref sentence);
			char[] seps = {','};
			string[] x = sentence.Split(seps, 50);
			if (Convert.ToInt16(x[1]) == Convert.ToInt16(x[2]))
			{
				LastWptInSet = true;
			}
			try
			{
				string wptstate = x[3];
				if (wptstate != string.Empty)
				{
					// A letter other than C or W leaves the flag at its default of false.
					if (wptstate == "c" || wptstate == "C")
						RouteContainsAllWpts = true;
					else if (wptstate == "w" || wptstate == "W")
						RouteContainsAllWpts = false;
				}
			}
			catch {}
			try
			{
				RouteName = x[4];
			}
			catch {}
			try
			{
				for (int i = 5; i < x.Length; i ++)
				{
					WptNames.Add(x[i]);
				}
			}
			catch {}
		}
	}
}
