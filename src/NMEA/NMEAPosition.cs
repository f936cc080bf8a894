/*
 * Parses NMEA latitude and longitude strings in degrees-and-minutes form with hemisphere letters,
 * plus an optional altitude in metres, and turns them into a Position. Parse errors are swallowed,
 * so a bad field leaves that value at its default. ToPosition then uses IsValid to choose which
 * Position constructor to call.
 */
using System.Globalization;
using PelnoTia.GPSToolKit.NMEA.Exceptions;

namespace PelnoTia.GPSToolKit.NMEA
{
	/// <summary>
	/// Summary description for NMEAPosition.
	/// </summary>
	internal class NMEAPosition
	{
		/// <summary>
		/// These start as default instances, so ToPosition always has objects to test even when
		/// parsing fails.
		/// </summary>
		public Latitude Latitude = new PelnoTia.GPSToolKit.Latitude();
		public Longitude Longitude = new PelnoTia.GPSToolKit.Longitude();
		public Altitude Altitude = new PelnoTia.GPSToolKit.Altitude();

		public NMEAPosition()
		{

		}

		public NMEAPosition(Position Position)
		{

		}

		public NMEAPosition(double LatitudeInDecimalDegrees, double LongitudeInDecimalDegrees)
		{
			Latitude = new Latitude(LatitudeInDecimalDegrees);
			Longitude = new Longitude(LongitudeInDecimalDegrees);
		}

		public NMEAPosition(string strLat, string strLatHemisphere, string strLon, string strLonHemisphere)
		{
			SetPoint(strLat, strLatHemisphere, strLon, strLonHemisphere);
		}

		public NMEAPosition(string strLat, string strLatHemisphere, string strLon, string strLonHemisphere, string strAltitude, string strAltUnits)
		{
			// An empty altitude string skips altitude altogether. A unit other than metres, or a
			// non-numeric value, throws inside the try and is swallowed, which leaves the default
			// altitude. Coordinates are parsed in every case.
			if (strAltitude != string.Empty)
			{
				try
				{
					if (strAltUnits != "M" && strAltUnits != "m")
						throw new InvalidNMEASentenceException();
					else
						Altitude = new Altitude(System.Convert.ToDouble(strAltitude, CultureInfo.InvariantCulture));
				}
				catch
				{
				}
			}

			SetPoint(strLat, strLatHemisphere, strLon, strLonHemisphere);
		}

		private void SetPoint(string strLat,  string strLatHemisphere,  string strLon,  string strLonHemisphere)
		{
			try
			{
				// If any field is empty, the current coordinates are left as they are.
				if (strLat != string.Empty && strLatHemisphere != string.Empty && strLon != string.Empty && strLonHemisphere != string.Empty)
				{
					// The decimal point locates the minutes: the two digits before it and
					// everything after it are minutes, and the rest is degrees. For example,
					// "4807.038" gives 48 + 7.038/60 = 48.1173 degrees.
					int i = strLat.IndexOf("."); 
					// A missing point or a leading point is rejected here. A point at index 1
					// makes Substring throw, so at least two digits must come before the point.
					if (i < 1)
						throw new InvalidNMEASentenceException();
				
					string sDeg = strLat.Substring(0, i-2);
					string sMin = strLat.Substring(i-2);

					double dLat = System.Convert.ToDouble(sDeg, CultureInfo.InvariantCulture) + (System.Convert.ToDouble(sMin, CultureInfo.InvariantCulture) / 60.0) ;

					// The value is checked before any sign is applied, so a minus sign in the
					// digits is rejected and direction comes only from the hemisphere letter.
					if (dLat < 0)
						throw new InvalidNMEASentenceException();

					// Hemisphere letters are matched in either case; any other letter throws and
					// is swallowed.
					if(strLatHemisphere == "S" || strLatHemisphere == "s")
						dLat *= -1;
					else if (strLatHemisphere != "N" && strLatHemisphere != "n")
						throw new InvalidNMEASentenceException();

					i = strLon.IndexOf(".");
					if (i < 1)
						throw new InvalidNMEASentenceException();
				
					sDeg = strLon.Substring(0, i-2);
					sMin = strLon.Substring(i-2);

					double dLon = System.Convert.ToDouble(sDeg, CultureInfo.InvariantCulture) + (System.Convert.ToDouble(sMin, CultureInfo.InvariantCulture) / 60.0);

					if (dLon < 0)
						throw new InvalidNMEASentenceException();
					
					if(strLonHemisphere == "W" || strLonHemisphere == "w")
						dLon *= -1;
					else if (strLonHemisphere != "E" && strLonHemisphere != "e")
						throw new InvalidNMEASentenceException();

					// Both values are assigned only after both have parsed, so a failure anywhere
					// keeps the earlier pair intact.
					Latitude = new PelnoTia.GPSToolKit.Latitude(dLat);
					Longitude = new PelnoTia.GPSToolKit.Longitude(dLon);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Without valid coordinates an empty Position is returned; with them, altitude is included
		/// only when it is valid.
		/// </summary>
		public Position ToPosition()
		{
			if (!Latitude.IsValid || !Longitude.IsValid)
				return (new Position());
			
			if (Latitude.IsValid && Longitude.IsValid && !Altitude.IsValid)
				return (new Position(Latitude.ValueInDegrees, Longitude.ValueInDegrees));

			return (new Position(Latitude.ValueInDegrees, Longitude.ValueInDegrees, Altitude.ValueInMeters));
		}
	}
}
