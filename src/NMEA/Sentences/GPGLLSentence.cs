/*
 * Parses a GLL sentence after ValidateChecksum. Fields 1 to 4 give the position, field 5 the time
 * as hhmmss and field 6 the status. Each part has its own try block, so a bad field keeps its
 * default and does not stop the rest.
 */
using System;

namespace PelnoTia.GPSToolKit.NMEA.Sentences
{
	/// <summary>Geographic latitude and longitude.</summary>
	internal class GPGLLSentence : NMEASentence
	{
		public DateTime FixDateTime;
		public bool FixGood;
		public NMEAPosition NmeaPosition = new NMEAPosition ();

		public GPGLLSentence(string sentence) : base()
		{
			ValidateChecksum(ref sentence);
			char[] seps = {','};
			string[] x = sentence.Split(seps, 50);
			try
			{
				NmeaPosition = new NMEAPosition (x[1],x[2],x[3],x[4]);
			}
			catch {}
			try
			{
				string timestr = x[5];
				int hour = 0, min = 0, sec = 0;
				// A time shorter than six characters leaves hour, minute and second at zero. The
				// date part is always year 1, month 1, day 1.
				if (timestr.Length > 5)
				{
					hour = Convert.ToInt32(timestr.Substring(0, 2));
					min = Convert.ToInt32(timestr.Substring(2, 2));
					sec = Convert.ToInt32(timestr.Substring(4,2));
				}
				FixDateTime = new DateTime(1,1,1,hour,min,sec);
			}
			catch{}
			try
			{
				string fixstatus = x[6];
				if (fixstatus.Length == 1)
				{
					if (fixstatus == "A" || fixstatus == "a")
						FixGood = true;
					else
						FixGood = false;
				}
			}
			catch {}
		}
	}
}
