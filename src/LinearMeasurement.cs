using PelnoTia.GPSToolKit;

namespace PelnoTia.GPSToolKit
{
	/// <summary>Stores the length of a linear measurement.</summary>
	public abstract class LinearMeasurement
	{
		private const double METERS_TO_KM = 0.001;
		private const double METERS_TO_FEET = 3.2808399;
		private const double METERS_TO_MILES = 0.000621371192;
		/// <summary>
		/// The conversion from meters to nautical miles and the one from nautical miles to meters
		/// are separate constants.
		/// </summary>
		private const double METERS_TO_NM = 0.00054;
		private const double NM_TO_METERS = 1852;
		private bool m_IsValid = false;
		private double m_Meters;

		internal static double NauticalMilesToMeters(double NauticalMiles)
		{
			return(NauticalMiles * NM_TO_METERS);
		}
		///<summary>Gets the value in meters.</summary>
		public double ValueInMeters
		{
			get
			{
				// This returns the stored meters even when IsValid is false, unlike the protected
				// Meters getter.
				return(m_Meters);
			}
		}
		///<summary>Gets the value in kilometers.</summary>
		public double ValueInKilometers
		{
			get
			{
				// This goes through Meters, so an invalid measurement converts
				// GPSToolKit.DATA_NOT_VALID rather than the stored value.
				return(Meters * METERS_TO_KM);
			}
		}
		///<summary>Gets the value in feet.</summary>
		public double ValueInFeet
		{
			get
			{
				return(Meters * METERS_TO_FEET);
			}
		}
		///<summary>Gets the value in miles.</summary>
		public double ValueInMiles
		{
			get
			{
				return(Meters * METERS_TO_MILES);
			}
		}
		///<summary>Gets the value in nautical miles.</summary>
		public double ValueInNauticalMiles
		{
			get
			{
				return(Meters * METERS_TO_NM);
			}
		}
		///<summary>Indicates whether the linear measurement is valid.</summary>
		public bool IsValid
		{
			get
			{
				return(m_IsValid);
			}
		}
		///<summary>Gets or sets the value of the measurement in meters, and sets IsValid to true.</summary>
		protected double Meters
		{
			get
			{
				// An invalid measurement reports GPSToolKit.DATA_NOT_VALID instead of its stored
				// value.
				if (!m_IsValid)
				{
					return(GPSToolKit.DATA_NOT_VALID);
				}
				return(m_Meters);
			}
			set 
			{
				m_Meters = value;
				// Any assignment marks the measurement valid, including assigning zero.
				m_IsValid = true;
			}
		}
	}
}
