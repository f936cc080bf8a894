namespace PelnoTia.GPSToolKit
{
	/// <summary>Stores distance measurements.</summary>
	public class Distance : LinearMeasurement
	{
		///<summary>Constructor. Creates an invalid Distance object.</summary>
		public Distance()
		{
		}
		///<summary>Constructor. Creates a Distance object with the given distance in meters.</summary>
		///<param name="DistanceInMeters">The distance in meteres.</param>
		public Distance(double DistanceInMeters)
		{
			// This constructor always produces a valid Distance, whatever value is passed.
			Meters = DistanceInMeters;
		}
	}
}
