namespace PelnoTia.GPSToolKit
{
	/// <summary>Stores an angle in degrees: a course, bearing, elevation, azimuth, latitude or longitude.</summary>
	public class Angle
	{
		/// <summary>
		/// The labels the text formats of Latitude and Longitude put after degrees, minutes and
		/// seconds.
		/// </summary>
		protected static string DefaultDegLabel = "°";
		protected static string DefaultMinLabel = "'";
		protected static string DefaultSecLabel = "\"";
		private bool m_IsValid = false;
		private double m_Degrees;

		///<summary>Constructor. Creates an invalid Angle.</summary>
		public Angle()
		{
		}
		///<summary>Constructor. Creates an Angle with the given value in degrees.</summary>
		///<param name="AngleInDegrees">The angle in degrees.</param>
		public Angle(double AngleInDegrees)
		{
			Degrees = AngleInDegrees;
		}
		///<summary>Gets the value in degrees.</summary>
		public double ValueInDegrees
		{
			get
			{
				return(Degrees);
			}
		}
		///<summary>Indicates whether the angle is valid.</summary>
		public bool IsValid
		{
			get
			{
				return(m_IsValid);
			}
		}
		///<summary>Gets or sets the value of the angle in degrees, and sets IsValid to true.</summary>
		protected double Degrees
		{
			get
			{
				// An invalid angle reports GPSToolKit.DATA_NOT_VALID instead of its stored value.
				if (!m_IsValid)
				{
					return(GPSToolKit.DATA_NOT_VALID);
				}
				return(m_Degrees);
			}
			set
			{
				m_Degrees = value;
				m_IsValid = true;
			}
		}
	}
}
