/*
 * Parses a $GPBOD sentence into true and magnetic origin-to-destination bearings and both waypoint
 * IDs. Each field is read in its own try, so a missing or unreadable field keeps its default: an
 * invalid Angle or an empty string.
 */
using System;
using System.Globalization;

namespace PelnoTia.GPSToolKit.NMEA.Sentences
{
	/// <summary>Bearing from origin to destination waypoint.</summary>
	internal class GPBODSentence : NMEASentence
	{
		public Angle OrigToDestTrueBearing = new Angle();
		public Angle OrigToDestMagBearing = new Angle();
		public string DestWptID = string.Empty;
		public string OriginWptID = string.Empty;

		public GPBODSentence(string sentence) : base()
		{
			// Fields: true bearing, T, magnetic bearing, M, destination ID, origin ID.
			ValidateChecksum(ref sentence);
			char[] seps = {','};
			string[] x = sentence.Split(seps, 50);
			try
			{
				// x[0] holds the "$GPBOD" ID, so the true bearing is x[1] and the magnetic bearing
				// is x[3].
				if (x[1] != string.Empty)
					OrigToDestTrueBearing = new Angle(Convert.ToDouble(x[1], CultureInfo.InvariantCulture));
			}
			catch {}
			try
			{
				if (x[3] != string.Empty)
					OrigToDestMagBearing = new Angle(Convert.ToDouble(x[3], CultureInfo.InvariantCulture));
			}
			catch {}
			try
			{
				// If the sentence ends after the destination ID, x[6] throws after DestWptID is
				// set, leaving OriginWptID empty.
				DestWptID = x[5];
				OriginWptID = x[6];
			}
			catch {}
		}
	}
}
