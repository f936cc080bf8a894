using System;
using System.Globalization;

namespace PelnoTia.GPSToolKit.NMEA.Sentences
{
	/// <summary>Recommended Minimum Specific GPS/Transit Data.</summary>
	internal class GPRMCSentence : NMEASentence
	{
		public DateTime FixDateTime;
		public bool FixGood;
		public NMEAPosition NmeaPosition = new NMEAPosition();
		/// <summary>
		/// Speed, TrueCourse and MagVariation stay null where their field is empty.
		/// </summary>
		public Speed Speed;
		public Angle TrueCourse;
		public Angle MagVariation;

		public GPRMCSentence(string sentence) : base()
		{
			// Fields: time, status, latitude, N/S, longitude, E/W, speed in knots, true course,
			// date (ddmmyy), magnetic variation, E/W.
			ValidateChecksum(ref sentence);
			char[] seps = {','};
			string[] x = sentence.Split(seps, 50);
			try
			{
				string fixstatus = x[2];
				FixGood = (fixstatus == "A" || fixstatus == "a");
			}
			catch {}
			try
			{
				NmeaPosition = new NMEAPosition(x[3], x[4], x[5], x[6]);
			}
			catch {}
			try
			{
				string timestr = x[1], datestr = x[9];
				if (timestr.Length > 5 && datestr.Length > 5)
				{
					int year = Convert.ToInt32(datestr.Substring(4, 2));
					// Two-digit years before 80 are taken as 20yy.
					year += (year < 80) ? 2000 : 1900;
					FixDateTime = new DateTime(year, Convert.ToInt32(datestr.Substring(2, 2)), Convert.ToInt32(datestr.Substring(0, 2)),
						Convert.ToInt32(timestr.Substring(0, 2)), Convert.ToInt32(timestr.Substring(2, 2)), Convert.ToInt32(timestr.Substring(4, 2)), DateTimeKind.Utc);
				}
			}
			catch {}
			try
			{
				if (x[7] != string.Empty)
					Speed = new Speed(SpeedMeasurement.KnotsToKPH(Convert.ToDouble(x[7], CultureInfo.InvariantCulture)));
			}
			catch {}
			try
			{
				if (x[8] != string.Empty)
					TrueCourse = new Angle(Convert.ToDouble(x[8], CultureInfo.InvariantCulture));
			}
			catch {}
			try
			{
				if (x[10] != string.Empty)
				{
					double variation = Convert.ToDouble(x[10], CultureInfo.InvariantCulture);
					// A westerly variation is negative.
					if (x[11] == "W" || x[11] == "w")
						variation = -variation;
					MagVariation = new Angle(variation);
				}
			}
			catch {}
		}
	}
}
