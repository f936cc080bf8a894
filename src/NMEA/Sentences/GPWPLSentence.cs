/*
 * Parses a WPL sentence after ValidateChecksum. Fields 1 to 4 give the waypoint position and field
 * 5 its name, each read in its own try block.
 */
using System;

namespace PelnoTia.GPSToolKit.NMEA.Sentences
{
	/// <summary>Waypoint Location Information.</summary>
	internal class GPWPLSentence : NMEASentence
	{
		public string WptName;
		public NMEAPosition WptPosition = new NMEAPosition ();

		public GPWPLSentence(string sentence) : base()
		{
			ValidateChecksum(ref sentence);
			char[] seps = {','};
			string[] x = sentence.Split(seps, 50);
			try
			{
				WptPosition = new NMEAPosition(x[1], x[2], x[3], x[4]);
			}
			catch {}
			try
			{
				WptName = x[5];
			}
			catch {}
		}
	}
}
