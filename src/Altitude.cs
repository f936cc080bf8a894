namespace PelnoTia.GPSToolKit
{
	/// <summary>A measurement of altitude.</summary>
	public class Altitude : LinearMeasurement
	{
		///<summary>Constructor. Creates an invalid altitude object.</summary>
		public Altitude()
		{
		}
		///<summary>Constructor. Creates a new altitude object with the specified altitude.</summary>
		///<param name="AltitudeInMeters">The altitude in meters.</param>
		public Altitude(double AltitudeInMeters)
		{
			// This constructor always produces a valid Altitude.
			Meters = AltitudeInMeters;
		}
	}
}
