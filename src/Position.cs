using System;

namespace PelnoTia.GPSToolKit
{
	///<summary>Represents a position on latitude, longitude, and altitude.</summary>
	public class Position
	{
		///<summary>The latitude of the position.</summary>
		public Latitude Latitude;
		///<summary>The longitude of the position.</summary>
		public Longitude Longitude;
		///<summary>The altitude of the position.</summary>
		public Altitude Altitude;
		///<summary>Constructor. Creates an invalid position.</summary>
		public Position()
		{
			Latitude = new Latitude();
			Longitude = new Longitude();
			// All three parts start invalid, so IsValid is false.
			Altitude = new Altitude();
		}
		///<summary>Constructor. Creates a position with the given latitude and longitude.</summary>
		public Position(double LatitudeInDecimalDegrees, double LongitudeInDecimalDegrees)
		{
			Latitude = new Latitude(LatitudeInDecimalDegrees);
			Longitude = new Longitude(LongitudeInDecimalDegrees);
			Altitude = new Altitude();
		}
		///<summary>Constructor. Creates a position with the given latitude, longitude, and altitude.</summary>
		public Position(double LatitudeInDecimalDegrees, double LongitudeInDecimalDegrees, double Altitude)
		{
			Latitude = new Latitude(LatitudeInDecimalDegrees);
			Longitude = new Longitude(LongitudeInDecimalDegrees);
			this.Altitude = new Altitude(Altitude);
		}
		///<summary>Indicates whether or not the position is valid.</summary>
		public bool IsValid
		{
			get
			{
				// Altitude is not required for a position to be valid.
				return ((Latitude.IsValid && Longitude.IsValid));
			}
		}
		///<summary>Calculates the distance between two positions.</summary>
		///<param name="Pos">The end position.</param>
		///<returns>Returns the distance.</returns>
		public Distance DistanceTo(Position Pos)
		{
			if (!(Pos.IsValid && IsValid))
			{
				// If either position is invalid, the result is an invalid Distance.
				return (new Distance());
			}
			double lon1,lon2,lat1,lat2;
			double dlon,dlat,c,dist;
			lon1 = (Math.PI/180)*Longitude.ValueInDegrees;
			lon2 = (Math.PI/180)*Pos.Longitude.ValueInDegrees;
			lat1 = (Math.PI/180)*Latitude.ValueInDegrees;
			lat2 = (Math.PI/180)*Pos.Latitude.ValueInDegrees;
			dlon = (lon2-lon1);
			dlat = (lat2-lat1);
			// This is the haversine central angle in radians, computed from radian coordinates.
			c = 2* Math.Asin(Math.Sqrt(Math.Pow(Math.Sin(dlat/2),2)+ Math.Cos(lat1)*Math.Cos(lat2)*Math.Pow(Math.Sin(dlon/2),2)));
			// The factor is 60 times 180 divided by pi, which is nautical miles per radian. For
			// example, one degree of latitude gives 60 NM, or 111120 m.
			dist = 3437.7467707849396*c; 
			return new Distance(LinearMeasurement.NauticalMilesToMeters(dist));
		}
		///<summary>Calculates the bearing from this position to another.</summary>
		///<param name="Pos">The end position.</param>
		///<returns>Returns the bearing in an Angle.</returns>
		public Angle BearingTo(Position Pos)
		{
			// If either position is invalid, the result is an invalid Angle.
			if (!(Pos.IsValid && IsValid))
			{
				return (new Angle());
			}
			double lon1,lon2,lat1,lat2, dlon, bearing;
			lon1 = (Math.PI/180)*Longitude.ValueInDegrees;
			lat1 = (Math.PI/180)*Latitude.ValueInDegrees;
			lon2 = (Math.PI/180)*Pos.Longitude.ValueInDegrees;
			lat2 = (Math.PI/180)*Pos.Latitude.ValueInDegrees;
			dlon = (lon2-lon1);
			// Atan2 returns a value from -pi to pi. Adding 2 pi and taking the remainder maps it
			// to 0 up to 2 pi. For example, due east along the equator gives 90 degrees.
			bearing = ((Math.Atan2(Math.Sin(dlon)*Math.Cos(lat2), Math.Cos(lat1)*Math.Sin(lat2)-Math.Sin(lat1)*Math.Cos(lat2)*Math.Cos(dlon))+ 2*Math.PI)% (2*Math.PI));
			return new Angle(bearing*(180/Math.PI));
		}
		///<summary>Calculates the bearing from another position to this one.</summary>
		///<param name="Pos">The starting position.</param>
		///<returns>Returns the bearing in an Angle.</returns>
		public Angle BearingFrom(Position Pos)
		{
			// The argument and this object are swapped, so the bearing is measured at Pos.
			return (Pos.BearingTo(this));
		}
		///<summary>Calculates the distance from this position to a waypoint.</summary>
		///<param name="Wpt">The destination waypoint.</param>
		///<returns>Returns a Distance object.</returns>
		public Distance DistanceTo(Waypoint Wpt)
		{
			return DistanceTo(Wpt.Position);
		}
		///<summary>Calculates the bearing from this position to a waypoint.</summary>
		///<param name="Wpt">The destination waypoint.</param>
		///<returns>Returns the bearing in an Angle.</returns>
		public Angle BearingTo(Waypoint Wpt)
		{
			return (BearingTo(Wpt.Position));
		}
		///<summary>Calculates the bearing from a waypoint to this position.</summary>
		///<param name="Wpt">The origin waypoint.</param>
		///<returns>Returns the bearing in an Angle.</returns>
		public Angle BearingFrom(Waypoint Wpt)
		{
			return (BearingFrom(Wpt.Position));
		}
	}
}
