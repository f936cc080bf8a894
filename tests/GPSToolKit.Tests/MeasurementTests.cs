/*
 * Checks the measurement types against hand-worked conversions, unset values, coordinate text, and
 * distance and bearing between positions. Values built without an argument must report themselves
 * invalid and carry the sentinel instead of a number.
 */
using System;
using Xunit;

namespace PelnoTia.GPSToolKit.Tests
{
	/// <summary>Units, angles, coordinate text, distance and bearing.</summary>
	public class MeasurementTests
	{
		[Fact]
		public void UnitsConvert()
		{
			// 1000 m is 1000 / 0.3048 = 3280.8399 ft and 1000 / 1609.344 = 0.621371 mi. Speeds are
			// built in km/h, so 100 km/h is 100 / 1.609344 = 62.137 mph and 100 / 1.852 = 53.996
			// knots.
			Distance d = new Distance(1000);
			Assert.Equal(1, d.ValueInKilometers, 6);
			Assert.Equal(3280.8399, d.ValueInFeet, 4);
			Assert.Equal(0.621371, d.ValueInMiles, 6);
			Assert.Equal(1, new Distance(1852).ValueInNauticalMiles, 3);
			Assert.Equal(328.08399, new Altitude(100).ValueInFeet, 5);
			Speed s = new Speed(100);
			Assert.Equal(62.137, s.ValueInMPH, 3);
			Assert.Equal(53.996, s.ValueInKnots, 3);
			Assert.Equal(18.52, new Speed(SpeedMeasurement.KnotsToKPH(10)).ValueInKPH, 6);
			Assert.Equal(36, SpeedMeasurement.MetersPerSecToKPH(10), 6);
		}

		[Fact]
		public void UnsetMeasurementsAreInvalid()
		{
			Assert.False(new Distance().IsValid);
			// The sentinel is scaled like any metre value, so an unset distance read in kilometres
			// gives DATA_NOT_VALID × 0.001.
			Assert.Equal(GPSToolKit.DATA_NOT_VALID * 0.001, new Distance().ValueInKilometers, 6);
			Assert.False(new Speed().IsValid);
			Assert.Equal(GPSToolKit.DATA_NOT_VALID, new Speed().ValueInKPH);
			Angle a = new Angle();
			Assert.False(a.IsValid);
			Assert.Equal(GPSToolKit.DATA_NOT_VALID, a.ValueInDegrees);
			Assert.True(new Angle(0).IsValid);
			Assert.Equal(45.5, new Angle(45.5).ValueInDegrees);
		}

		[Fact]
		public void CoordinatesAsText()
		{
			// 0.8101971 degrees × 60 = 48.61183 minutes, and 0.61183 minutes × 60 = 36.7096
			// seconds. Decimal degrees pad a latitude to two integer digits and a longitude to
			// three.
			Latitude lat = new Latitude(37.8101971);
			Assert.Equal("37.810197°  N", lat.ToDecimalDegreesString());
			Assert.Equal("37° 48.61183' N", lat.ToDegreesMinutesString());
			Assert.Equal("37° 48' 36.7096\" N", lat.ToDegreesMinutesSecondsString());
			Assert.Equal("07.250000°  S", new Latitude(-7.25).ToDecimalDegreesString());

			Longitude lon = new Longitude(-122.393817);
			Assert.True(lon.IsWesternHemisphere);
			Assert.Equal("122.393817°  W", lon.ToDecimalDegreesString());
			Assert.Equal("122° 23.62902' W", lon.ToDegreesMinutesString());
			Assert.Equal("122° 23' 37.7412\" W", lon.ToDegreesMinutesSecondsString());
			Assert.Equal("005.500000°  E", new Longitude(5.5).ToDecimalDegreesString());
			Assert.False(new Longitude(0).IsWesternHemisphere);

			Assert.Equal("Latitude not available", new Latitude().ToDegreesMinutesString());
			Assert.Equal("Longitude not available", new Longitude().ToDecimalDegreesString());
		}

		[Fact]
		public void CoordinatesOutOfRangeAreRefused()
		{
			// Latitude 90.5 and longitude -180 both lie outside the accepted ranges.
			Assert.Throws<ArgumentException>(delegate { new Latitude(90.5); });
			Assert.Throws<ArgumentException>(delegate { new Longitude(-180); });
		}

		[Fact]
		public void DistanceAndBearing()
		{
			Position origin = new Position(0, 0);
			Position north = new Position(1, 0);
			// One degree along a meridian or along the equator is 60 nautical miles, so 60 × 1852
			// = 111120 m.
			Assert.Equal(111120, origin.DistanceTo(north).ValueInMeters, 0);
			Assert.Equal(0, origin.BearingTo(north).ValueInDegrees, 6);
			Waypoint east = new Waypoint("EAST", 0, 1);
			Assert.Equal(90, origin.BearingTo(east).ValueInDegrees, 6);
			Assert.Equal(270, origin.BearingFrom(east).ValueInDegrees, 6);
			Assert.Equal(60, origin.DistanceTo(east).ValueInNauticalMiles, 1);
			Assert.Equal(45, new Position(-1, -1).BearingTo(origin).ValueInDegrees, 1);

			// An unset position on either side yields an invalid result rather than an exception.
			Assert.False(origin.DistanceTo(new Position()).IsValid);
			Assert.False(new Position().BearingTo(origin).IsValid);
		}
	}
}
