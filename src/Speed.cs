namespace PelnoTia.GPSToolKit
{
	/// <summary>Stores speed measurements.</summary>
	public class Speed : SpeedMeasurement
	{
		///<summary>Constructor. Creates an invalid Speed object.</summary>
		public Speed()
		{
		}
		///<summary>Constructor. Creates a Speed object with the given speed in kilometers per hour.</summary>
		///<param name="SpeedInKPH">The speed in kilometers per hour.</param>
		public Speed(double SpeedInKPH)
		{
			// The speed is stored in kilometres per hour. Callers with knots convert them first
			// with KnotsToKPH.
			KPH = SpeedInKPH;
		}
	}
}
