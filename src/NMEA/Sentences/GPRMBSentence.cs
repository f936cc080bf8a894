/*
 * Parses an RMB navigation sentence after ValidateChecksum. Each field is read in its own try
 * block, so a missing or malformed field keeps the default set at its declaration, such as an
 * invalid Distance or an empty string. Distances arrive in nautical miles and are stored in
 * meters. Closing velocity arrives in knots and is stored as kilometers per hour.
 */
using System;
using System.Globalization;

namespace PelnoTia.GPSToolKit.NMEA.Sentences
{
	/// <summary>Recommended Minimum Navigation Information Sentence.</summary>
	internal class GPRMBSentence : NMEASentence
	{
		public bool NavGood;
		public bool ArrivedAtDest;
		public Distance CrossTrackError = new Distance();
		public string OriginWptID = string.Empty;
		public string DestWptID = string.Empty;
		public NMEAPosition NmeaPosition = new NMEAPosition();
		public Distance RangeToDest = new Distance();
		public Angle TrueBearingToDest = new Angle();
		public Speed DestClosingVelocity = new Speed();

		public GPRMBSentence(string sentence) : base()
		{
			ValidateChecksum(ref sentence);
			char[] seps = {','};
			string[] x = sentence.Split(seps, 50);
			try
			{
				string navstatus = x[1];
				// NavGood stays false for any status other than a single A or a.
				if (navstatus.Length == 1)
				{
					if (navstatus == "A" || navstatus == "a")
						NavGood = true;
				}
			}
			catch {}
			try
			{
				string crosstrackdist = x[2], direction = x[3];
				if (crosstrackdist != string.Empty && direction.Length == 1)
				{
					double distance;
					// A left steering direction makes the cross-track error negative. For example,
					// 0.5 with L becomes -0.5 nautical miles, which is stored as -926 meters.
					if (direction == "L" || direction == "l")
						distance = -(Convert.ToDouble(crosstrackdist, CultureInfo.InvariantCulture));
					else
						distance = Convert.ToDouble(crosstrackdist, CultureInfo.InvariantCulture);
					CrossTrackError = new Distance(LinearMeasurement.NauticalMilesToMeters(distance));
				}
			}
			catch {}
			try
			{
				if (!(x[4] == null) || x[4] != string.Empty)
					OriginWptID = x[4];
				if (!(x[5] == null) || x[5] != string.Empty)
					DestWptID = x[5];
			}
			catch {}
			try
			{
				NmeaPosition = new NMEAPosition (x[6],x[7],x[8],x[9]);
			}
			catch {}
			try
			{
				string rangetodest = x[10];
				if (rangetodest != string.Empty)
					RangeToDest = new Distance(LinearMeasurement.NauticalMilesToMeters(Convert.ToDouble(rangetodest, CultureInfo.InvariantCulture)));
			}
			catch {}
			try
			{
				string truebearingtodest = x[11];
				if (truebearingtodest != string.Empty)
					TrueBearingToDest = new Angle(Convert.ToDouble(truebearingtodest, CultureInfo.InvariantCulture));
			}
			catch {}
			try
			{
				string destclosingvelocity = x[12];
				if (destclosingvelocity != string.Empty)
					DestClosingVelocity = new Speed(SpeedMeasurement.KnotsToKPH(Convert.ToDouble(destclosingvelocity, CultureInfo.InvariantCulture)));
			}
			catch {}
			try
			{
				string arrivalstatus = x[13];
				// Any arrival status other than A or a leaves ArrivedAtDest false.
				if (arrivalstatus == "A" || arrivalstatus == "a")
					ArrivedAtDest = true;
			}
			catch {}
		}
	}
}
