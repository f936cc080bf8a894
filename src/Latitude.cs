using System;

namespace PelnoTia.GPSToolKit
{
	/// <summary>
	/// A latitude angle with hemisphere-aware formatting.
	/// </summary>
	public class Latitude : Angle
	{
		/// <summary>
		/// These defaults are used by the overloads that take no hemisphere labels.
		/// </summary>
		private static string DefaultNorthernHemisphereLabel = "N";
		private static string DefaultSouthernHemisphereLabel = "S";
      
		
		/// <summary>
		/// This constructor creates a new Latitude initially without any real value (IsVaild == false)
		/// </summary>
		public Latitude()
		{
		}


		/// <summary>
		/// The constructor creates a new Latitude setting the initial value.
		/// </summary>
		/// <param name="LatInDecimalDegrees">Latitude value in decimal degrees.</param>
		public Latitude(double LatInDecimalDegrees)
		{
			// Both ends are included, so the poles at exactly 90 and -90 are taken.
			if(LatInDecimalDegrees > 90 || LatInDecimalDegrees < -90)
			{
				throw new ArgumentException("Latitude must be between -90 and 90 degrees.");
			}

			// The value is stored as given, sign included. The formatters print its absolute value
			// with a hemisphere label.
			Degrees = LatInDecimalDegrees;
		}
      
      
		/// <summary>
		/// Get the abosulte value of this latitude in decimal degrees, without a hemisphere indicator of any kind, e.g.:
		///    37.8101971*
		/// </summary>
		/// <returns>A string with the absolute value of this latitude plus the degree symbol.</returns>
		public string ToDecimalDegreesString()
		{
			// The default hemisphere labels are passed through, so this output does include a
			// hemisphere label.
			return ToDecimalDegreesString(DefaultDegLabel, DefaultNorthernHemisphereLabel, DefaultSouthernHemisphereLabel);
		}
      

		/// <summary>
		/// Get the latitude value in decimal degrees, e.g.:
		///    37.8101971* N
		/// <param name="NorthernHemisphereLabel">A label (characters or punctuation) to return after the label, if the latitude is in the northern hemisphere.</param>
		/// <param name="SouthernHemisphereLabel">A label (characters or punctuation) to return after the label, if the latitude is in the southern hemisphere.</param>
		/// </summary>
		/// <returns>A string with the absolute value of this latitude plus the degree symbol and the hemisphere label.</returns>
		public string ToDecimalDegreesString(string NorthernHemisphereLabel, string SouthernHemisphereLabel)
		{
			return ToDecimalDegreesString(DefaultDegLabel, NorthernHemisphereLabel, SouthernHemisphereLabel);
		}

    
		/// <summary>
		/// Get the latitude value in decimal degrees, e.g.:
		///    37.8101971* N
		/// <param name="DegreeLabel">A label (often degrees symbol, etc.)</param>
		/// <param name="NorthernHemisphereLabel">A label (characters or punctuation) to return after the label, if the latitude is in the northern hemisphere.</param>
		/// <param name="SouthernHemisphereLabel">A label (characters or punctuation) to return after the label, if the latitude is in the southern hemisphere.</param>
		/// </summary>
		/// <returns>A string with the absolute value of this latitude plus the degree symbol and the hemisphere label.</returns>
		public string ToDecimalDegreesString(string DegreeLabel, string NorthernHemisphereLabel, string SouthernHemisphereLabel)
		{
			// An unset latitude produces a fixed text instead of a number.
			if(!IsValid)
			{
				return "Latitude not available";
			}

			if(IsNorthernHemisphere)
			{
				// The "00.000000" format pads to two integer digits, so 7.25 prints as
				// "07.250000".
				return Math.Abs(Degrees).ToString("00.000000") + DegreeLabel + "  " + NorthernHemisphereLabel;
			}
			else
			{
				return Math.Abs(Degrees).ToString("00.000000") + DegreeLabel + "  " + SouthernHemisphereLabel;
			}       
		}
      
      
		/// <summary>
		/// Get the latitude value in degrees and decimal minutes, e.g.:
		///    37* 48.6118" N
		/// </summary>
		/// <returns>A string with the absolute value of this latitude displayed minutes and seconds.</returns>
		public string ToDegreesMinutesString()
		{
			return ToDegreesMinutesString(DefaultNorthernHemisphereLabel, DefaultSouthernHemisphereLabel);
		}
      
      
		/// <summary>
		/// Get the latitude value in degrees and decimal minutes, e.g.:
		///    37* 48.6118" N
		/// <param name="NorthernHemisphereLabel">A label (characters or punctuation) to return after the label, if the latitude is in the northern hemisphere.</param>
		/// <param name="SouthernHemisphereLabel">A label (characters or punctuation) to return after the label, if the latitude is in the southern hemisphere.</param>
		/// </summary>
		/// <returns>A string with the absolute value of this latitude plus the degree symbol and the hemisphere label.</returns>
		public string ToDegreesMinutesString(string NorthernHemisphereLabel, string SouthernHemisphereLabel)
		{
			return ToDegreesMinutesString(DefaultDegLabel, DefaultMinLabel, NorthernHemisphereLabel, SouthernHemisphereLabel);
		}

      
		/// <summary>
		/// Get the latitude value in degrees, minutes, and seconds, e.g.:
		///    122* 23.56934' E
		/// <param name="DegreesLabel">A label (often degrees symbol, etc.)</param>
		/// <param name="MinutesLabel">A label (often minutes symbol, etc.)</param>
		/// <param name="NorthernHemisphereLabel">A label (characters or punctuation) to return after the label, if the latitude is in the northern hemisphere.</param>
		/// <param name="SouthernHemisphereLabel">A label (characters or punctuation) to return after the label, if the latitude is in the southern hemisphere.</param>
		/// </summary>
		/// <returns>A string with the absolute value of this latitude plus the degree symbol and the hemisphere label.</returns>
		public string ToDegreesMinutesString(string DegreesLabel, string MinutesLabel, string NorthernHemisphereLabel, string SouthernHemisphereLabel)
		{
			// This is the same fixed text as in the decimal form.
			if(!IsValid)
			{
				return "Latitude not available";
			}

			// Taking the absolute value first makes floor truncate toward zero for southern values
			// too.
			double dbl = Math.Abs(ValueInDegrees);

			int degrees = (int)Math.Floor(dbl);
			// Example: 37.810197 gives 37 degrees and 0.810197 * 60 = 48.61182 minutes.
			double minutes = Math.Abs((dbl - degrees) * 60);

			// Latitude degrees are padded to two digits, while longitude uses three.
			string output = degrees.ToString("00") + DegreesLabel + " " + minutes.ToString("00.00000") + MinutesLabel;
         
			if(IsNorthernHemisphere)
			{
				return output + " " + NorthernHemisphereLabel;
			}
			else
			{
				return output + " " + SouthernHemisphereLabel;
			}       
		}
      
		/// <summary>
		/// Get the latitude value in degrees, minutes, and seconds, e.g.:
		///    37* 23' 34.072" N
		/// </summary>
		/// <returns>A string with the absolute value of this latitude displayed minutes and seconds.</returns>
		public string ToDegreesMinutesSecondsString()
		{
			return ToDegreesMinutesSecondsString(DefaultDegLabel, DefaultMinLabel, DefaultSecLabel, DefaultNorthernHemisphereLabel, DefaultSouthernHemisphereLabel);
		}
      
      
		/// <summary>
		/// Get the latitude value in degrees, minutes, and seconds, e.g.:
		///    37* 23'* 34.072" N
		/// <param name="NorthernHemisphereLabel">A label (characters or punctuation) to return after the label, if the latitude is in the northern hemisphere.</param>
		/// <param name="SouthernHemisphereLabel">A label (characters or punctuation) to return after the label, if the latitude is in the southern hemisphere.</param>
		/// </summary>
		/// <returns>A string with the absolute value of this latitude plus the degree symbol and the hemisphere label.</returns>
		public string ToDegreesMinutesSecondsString(string NorthernHemisphereLabel, string SouthernHemisphereLabel)
		{
			return ToDegreesMinutesSecondsString(DefaultDegLabel, DefaultMinLabel, DefaultSecLabel, NorthernHemisphereLabel, SouthernHemisphereLabel);
		}

      
		/// <summary>
		/// Get the latitude value in degrees, minutes, and seconds, e.g.:
		///    122* 23.56934' E
		/// <param name="DegreesLabel">A label (often degrees symbol, etc.)</param>
		/// <param name="MinutesLabel">A label (often minutes symbol, etc.)</param>
		/// <param name="SecondsLabel">A label (often seconds symbol, etc.)</param>
		/// <param name="NorthernHemisphereLabel">A label (characters or punctuation) to return after the label, if the latitude is in the northern hemisphere.</param>
		/// <param name="SouthernHemisphereLabel">A label (characters or punctuation) to return after the label, if the latitude is in the southern hemisphere.</param>
		/// </summary>
		/// <returns>A string with the absolute value of this latitude plus the degree symbol and the hemisphere label.</returns>
		public string ToDegreesMinutesSecondsString(string DegreesLabel, string MinutesLabel, string SecondsLabel, string NorthernHemisphereLabel, string SouthernHemisphereLabel)
		{
			if(!IsValid)
			{
				return "Latitude not available";
			}

			// The sign is removed first so each component comes out non-negative.
			double dbl = Math.Abs(ValueInDegrees);

			int degrees = (int)Math.Floor(dbl);
			double minutes = Math.Abs((dbl - degrees) * 60);
			// Only the fraction of the minutes becomes seconds. For example, 48.61182 minutes
			// leaves 0.61182 * 60 = 36.7092 seconds.
			double seconds = Math.Abs((minutes - Math.Floor(minutes)) * 60);

			// Whole minutes are printed with floor so the fraction appears only as seconds.
			string output = degrees.ToString("00") + DegreesLabel + " " + Math.Floor(minutes).ToString("00") + MinutesLabel + " " + seconds.ToString("00.0000") + SecondsLabel;
         
			if(IsNorthernHemisphere)
			{
				return output + " " + NorthernHemisphereLabel;
			}
			else
			{
				return output + " " + SouthernHemisphereLabel;
			}       
		}

		/// <summary>
		/// Gets a value indicating whether this instance is northern hemisphere.
		/// </summary>
		/// <returns><c>true</c> if this instance is northern hemisphere; otherwise, <c>false</c>.</returns>
		public bool IsNorthernHemisphere
		{
			get
			{
				// Zero latitude counts as northern.
				return ValueInDegrees >= 0;
			}
		}
	}
}
