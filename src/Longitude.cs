using System;

namespace PelnoTia.GPSToolKit
{
	/// <summary>
	/// A longitude angle with hemisphere-aware formatting.
	/// </summary>
	public class Longitude : Angle
	{
		/// <summary>
		/// Default comparison constructor.
		/// This lat/lng will have an invalid value.
		/// </summary>
		public Longitude()
		{
		}


		/// <summary>
		/// Create a new Longitude object, specifying an initial position value.
		/// </summary>
		/// <param name="LonInDecimalDegrees">The initial longitude value.</param>
		public Longitude(double LonInDecimalDegrees)
		{
			// Both ends are excluded, so exactly 180 and -180 are rejected along with anything
			// outside the range.
			if(LonInDecimalDegrees >= 180 || LonInDecimalDegrees <= -180)
			{
				throw new ArgumentException("Longitude must be between -180 and 180 degrees.");
			}

			// The value is stored as given, sign included. The formatters below print the absolute
			// value and show the sign as a hemisphere label.
			Degrees = LonInDecimalDegrees;
		}
      
		/// <summary>
		/// These defaults are used by the overloads that take no hemisphere labels.
		/// </summary>
		private static string DefaultWesternHemisphereLabel = "W";
		private static string DefaultEasternHemisphereLabel = "E";
      
		/// <summary>
		/// Get the abosulte value of this longitude in decimal degrees, without a hemisphere indicator of any kind, e.g.:
		/// 122.393817* E
		/// </summary>
		/// <returns>A string with the absolute value of this longitude plus the degree symbol.</returns>
		public string ToDecimalDegreesString()
		{
			// The default degree label and hemisphere labels are passed through, so the output
			// does carry a hemisphere label.
			return ToDecimalDegreesString(DefaultDegLabel, DefaultWesternHemisphereLabel, DefaultEasternHemisphereLabel);
		}
      

		/// <summary>
		/// Get the longitude value in decimal degrees, e.g.:
		///    122.393817* E
		/// <param name="WesternHemisphereLabel">A label (characters or punctuation) to return after the label, if the longitude is in the western hemisphere.</param>
		/// <param name="EasternHemisphereLabel">A label (characters or punctuation) to return after the label, if the longitude is in the eastern hemisphere.</param>
		/// </summary>
		/// <returns>A string with the absolute value of this longitude plus the degree symbol and the hemisphere label.</returns>
		public string ToDecimalDegreesString(string WesternHemisphereLabel, string EasternHemisphereLabel)
		{
			return ToDecimalDegreesString(DefaultDegLabel, WesternHemisphereLabel, EasternHemisphereLabel);
		}

    
		/// <summary>
		/// Get the longitude value in decimal degrees, e.g.:
		///    122.393817* E
		/// <param name="DegreeLabel">A label (often degrees symbol, etc.)</param>
		/// <param name="WesternHemisphereLabel">A label (characters or punctuation) to return after the label, if the longitude is in the western hemisphere.</param>
		/// <param name="EasternHemisphereLabel">A label (characters or punctuation) to return after the label, if the longitude is in the eastern hemisphere.</param>
		/// </summary>
		/// <returns>A string with the absolute value of this latitude plus the degree symbol and the hemisphere label.</returns>
		public string ToDecimalDegreesString(string DegreeLabel, string WesternHemisphereLabel, string EasternHemisphereLabel)
		{
			// An unset longitude produces a fixed text instead of a number, so callers can format
			// any instance without checking it first.
			if(!IsValid)
			{
				return "Longitude not available";
			}

			if(IsWesternHemisphere)
			{
				// The "000.000000" format pads to three integer digits, so 5.5 prints as
				// "005.500000". Two spaces separate the degree label from the hemisphere label.
				return Math.Abs(ValueInDegrees).ToString("000.000000") + DegreeLabel + "  " + WesternHemisphereLabel;
			}
			else
			{
				return Math.Abs(ValueInDegrees).ToString("000.000000") + DegreeLabel + "  " + EasternHemisphereLabel;
			}       
		}
      
      
		/// <summary>
		/// Get the longitude value in degrees and decimal minutes, e.g.:
		///    122* 23.56934' E
		/// </summary>
		/// <returns>A string with the absolute value of this longitude displayed minutes and seconds.</returns>
		public string ToDegreesMinutesString()
		{
			return ToDegreesMinutesString(DefaultWesternHemisphereLabel, DefaultEasternHemisphereLabel);
		}
      
      
		/// <summary>
		/// Get the longitude value in degrees and decimal minutes, e.g.:
		///    122* 23.56934' E
		/// <param name="WesternHemisphereLabel">A label (characters or punctuation) to return after the label, if the longitude is in the western hemisphere.</param>
		/// <param name="EasternHemisphereLabel">A label (characters or punctuation) to return after the label, if the longitude is in the eastern hemisphere.</param>
		/// </summary>
		/// <returns>A string with the absolute value of this longitude plus the degree symbol and the hemisphere label.</returns>
		public string ToDegreesMinutesString(string WesternHemisphereLabel, string EasternHemisphereLabel)
		{
			return ToDegreesMinutesString(DefaultDegLabel, DefaultMinLabel, WesternHemisphereLabel, EasternHemisphereLabel);
		}

      
		/// <summary>
		/// Get the longitude value in degrees, minutes, and seconds, e.g.:
		///    122* 23.56934' E
		/// <param name="DegreesLabel">A label (often degrees symbol, etc.)</param>
		/// <param name="MinutesLabel">A label (often minutes symbol, etc.)</param>
		/// <param name="WesternHemisphereLabel">A label (characters or punctuation) to return after the label, if the longitude is in the western hemisphere.</param>
		/// <param name="EasternHemisphereLabel">A label (characters or punctuation) to return after the label, if the longitude is in the eastern hemisphere.</param>
		/// </summary>
		/// <returns>A string with the absolute value of this latitude plus the degree symbol and the hemisphere label.</returns>
		public string ToDegreesMinutesString(string DegreesLabel, string MinutesLabel, string WesternHemisphereLabel, string EasternHemisphereLabel)
		{
			// This is the same fixed text as in the decimal form, so every format reports an unset
			// value the same way.
			if(!IsValid)
			{
				return "Longitude not available";
			}

			// The sign is removed before the split into degrees and minutes, so floor truncates
			// toward zero for both hemispheres.
			double dbl = Math.Abs(ValueInDegrees);

			// Example: 122.392822 gives 122 degrees and a remainder of 0.392822.
			int degrees = (int)Math.Floor(dbl);
         
			// Continuing the example, 0.392822 * 60 = 23.56932 minutes, always below 60.
			double minutes = Math.Abs((dbl - degrees) * 60);

			// Minutes are padded to two integer digits with five decimals, so 3.5 minutes prints
			// as "03.50000".
			string output = degrees.ToString("000") + DegreesLabel + " " + minutes.ToString("00.00000") + MinutesLabel;
         
			if(IsWesternHemisphere)
			{
				return output + " " + WesternHemisphereLabel;
			}
			else
			{
				return output + " " + EasternHemisphereLabel;
			}       
		}
      
		/// <summary>
		/// Get the longitude value in degrees, minutes, and seconds, e.g.:
		///    122* 23' 34.072"
		/// </summary>
		/// <returns>A string with the absolute value of this longitude displayed minutes and seconds.</returns>
		public string ToDegreesMinutesSecondsString()
		{
			return ToDegreesMinutesSecondsString(DefaultDegLabel, DefaultMinLabel, DefaultSecLabel, DefaultWesternHemisphereLabel, DefaultEasternHemisphereLabel);
		}
      
      
		/// <summary>
		/// Get the longitude value in degrees, minutes, and seconds, e.g.:
		///    122* 23' 34.072" E
		/// <param name="WesternHemisphereLabel">A label (characters or punctuation) to return after the label, if the longitude is in the western hemisphere.</param>
		/// <param name="EasternHemisphereLabel">A label (characters or punctuation) to return after the label, if the longitude is in the eastern hemisphere.</param>
		/// </summary>
		/// <returns>A string with the absolute value of this longitude plus the degree symbol and the hemisphere label.</returns>
		public string ToDegreesMinutesSecondsString(string WesternHemisphereLabel, string EasternHemisphereLabel)
		{
			return ToDegreesMinutesSecondsString(DefaultDegLabel, DefaultMinLabel, DefaultSecLabel, WesternHemisphereLabel, EasternHemisphereLabel);
		}

      
		/// <summary>
		/// Get the longitude value in degrees, minutes, and seconds, e.g.:
		///    122* 23' 34.072" E
		/// <param name="DegreesLabel">A label (often degrees symbol, etc.)</param>
		/// <param name="MinutesLabel">A label (often minutes symbol, etc.)</param>
		/// <param name="SecondsLabel">A label (often seconds symbol, etc.)</param>
		/// <param name="WesternHemisphereLabel">A label (characters or punctuation) to return after the label, if the latitude is in the western hemisphere.</param>
		/// <param name="EasternHemisphereLabel">A label (characters or punctuation) to return after the label, if the latitude is in the eastern hemisphere.</param>
		/// </summary>
		/// <returns>A string with the absolute value of this longitude plus the degree symbol and the hemisphere label.</returns>
		public string ToDegreesMinutesSecondsString(string DegreesLabel, string MinutesLabel, string SecondsLabel, string WesternHemisphereLabel, string EasternHemisphereLabel)
		{
			if(!IsValid)
			{
				return "Longitude not available";
			}

			// The sign is removed first so each component comes out non-negative.
			double dbl = Math.Abs(ValueInDegrees);

			int degrees = (int)Math.Floor(dbl);
			// Example: 122.392822 gives 23.56932 minutes.
			double minutes = Math.Abs((dbl - degrees) * 60);
			// Only the fraction of the minutes becomes seconds, so 0.56932 * 60 = 34.1592 seconds.
			double seconds = Math.Abs((minutes - Math.Floor(minutes)) * 60);

			// Whole minutes are printed with floor, so the fraction is not counted twice once it
			// appears as seconds.
			string output = degrees.ToString("000") + DegreesLabel + " " + Math.Floor(minutes).ToString("00") + MinutesLabel + " " + seconds.ToString("00.0000") + SecondsLabel;
         
			if(IsWesternHemisphere)
			{
				return output + " " + WesternHemisphereLabel;
			}
			else
			{
				return output + " " + EasternHemisphereLabel;
			}       
		}

		/// <summary>
		/// Gets a value indicating whether this instance is western hemisphere.
		/// </summary>
		/// <returns><c>true</c> if this instance is western hemisphere; otherwise, <c>false</c>.</returns>
		public bool IsWesternHemisphere
		{
			get
			{
				// West is negative; zero counts as eastern.
				return ValueInDegrees < 0;
			}
		}
	}
}
