/*
 * Holds a latitude and longitude in decimal degrees and converts them from and to radians and the
 * signed 32-bit semicircle units used in device packets. Every constructor assigns through the
 * Latitude and Longitude setters, so the range checks apply whatever unit comes in. The semicircle
 * properties convert back on each read.
 */
using System;

namespace PelnoTia.GPSToolKit.Garmin
{
	/// <summary>
	/// Summary description for Garmin_Position.
	/// </summary>
	internal class GarminPosition
	{
		/// <summary>
		/// 2^31 semicircles span 180 degrees, so one semicircle is 180/2147483648 degrees; for
		/// example, 0x40000000 semicircles becomes 90.0 degrees.
		/// </summary>
		protected const double SEMICIRCLES_TO_DECIMAL_DEGREES = (180.0d / 0x80000000);
		protected const double DECIMAL_DEGREES_TO_SEMICIRCLES  = 0x80000000 / 180.0;
		protected const double RAD_TO_DEG = 180.0 / Math.PI;

		private double m_Latitude;
		private double m_Longitude;

		public GarminPosition(Position Position)
		{
			Latitude = Position.Latitude.ValueInDegrees;
			Longitude = Position.Longitude.ValueInDegrees;
		}

		public GarminPosition(double LatitudeInDecimalDegrees, double LongitudeInDecimalDegrees)
		{
			Latitude = LatitudeInDecimalDegrees;
			Longitude = LongitudeInDecimalDegrees;
		}

		/// <summary>
		/// The bool only sets this overload apart from the degree overload; its value is ignored.
		/// </summary>
		public GarminPosition(double LatitudeInRadians, double LongitudeInRadians, bool IsRad)
		{
			Latitude = LatitudeInRadians * RAD_TO_DEG;
			Longitude = LongitudeInRadians * RAD_TO_DEG;
		}
		
		public GarminPosition(int LatitudeInSemicircles, int LongitudeInSemiCircles)
		{
			Latitude = LatitudeInSemicircles * SEMICIRCLES_TO_DECIMAL_DEGREES;
			Longitude = LongitudeInSemiCircles * SEMICIRCLES_TO_DECIMAL_DEGREES;
		}

		/// <summary>
		/// The cast truncates toward zero, so 45.0 degrees gives 0x20000000 = 536870912
		/// semicircles.
		/// </summary>
		public int LatitudeInSemicircles
		{
			get
			{
				return ((int) (Latitude * DECIMAL_DEGREES_TO_SEMICIRCLES));
			}
		}

		public int LongitudeInSemicircles
		{
			get
			{
				return ((int) (Longitude * DECIMAL_DEGREES_TO_SEMICIRCLES));
			}
		}

		public double Latitude
		{
			get
			{
				return (m_Latitude);
			}
			set
			{
				// The bounds are inclusive, so exactly -90 and 90 are accepted; anything outside
				// them throws before the field changes.
				if (value < -90.0 || value > 90.0)
					throw new ArgumentException("Latitude must be between -90 and 90 degrees.");
				else
				{
					m_Latitude = value;
				}
			}
		}

		public double Longitude
		{
			get
			{
				return (m_Longitude);
			}
			set
			{
				// The bounds are inclusive from -180 to 180, and a rejected value leaves the
				// stored longitude as it was.
				if (value < -180.0 || value > 180.0)
					throw new ArgumentException("Longitude must be between -180 and 180 degrees.");
				else
				{
					m_Longitude = value;
				}
			}
		}
	}
}
