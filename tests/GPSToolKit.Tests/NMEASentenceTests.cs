/*
 * Parses single NMEA 0183 sentences and checks their fields. It then folds sequences of parsed
 * sentences into satellite lists, position-velocity-time data and navigation data; each merge
 * takes the previous result and returns the next one. The sentence constants are shared with the
 * job tests, which replay them from a log. The worked values follow from the ddmm.mmm coordinate
 * form and the knot and nautical-mile factors.
 */
using System;
using System.Collections;
using System.Globalization;
using Xunit;
using PelnoTia.GPSToolKit.NMEA;
using PelnoTia.GPSToolKit.NMEA.Exceptions;
using PelnoTia.GPSToolKit.NMEA.Sentences;

namespace PelnoTia.GPSToolKit.Tests
{
	/// <summary>NMEA 0183 sentences and the merges of their data.</summary>
	public class NMEASentenceTests
	{
		/// <summary>
		/// Coordinates take the form ddmm.mmm, so 4807.038 N is 48 + 7.038 / 60 = 48.1173 degrees.
		/// GSA3D and GSA2D differ only in the mode field and therefore in their checksums.
		/// </summary>
		internal const string GGA = "$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47";
		internal const string RMB = "$GPRMB,A,0.66,L,003,004,4917.24,N,12309.57,W,001.3,052.5,000.5,V*20";
		internal const string RMC = "$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6A";
		internal const string GSA3D = "$GPGSA,A,3,04,05,,09,12,,,24,,,,,2.5,1.3,2.1*39";
		internal const string GSA2D = "$GPGSA,A,2,04,05,,09,12,,,24,,,,,2.5,1.3,2.1*38";
		internal const string GSV1 = "$GPGSV,2,1,08,01,40,083,46,02,17,308,41,12,07,344,39,14,22,228,45*75";
		internal const string GSV2 = "$GPGSV,2,2,08,04,40,083,46,05,17,308,41,09,07,344,39,24,22,228,45*7D";

		[Fact]
		public void ChecksumIsCheckedAndTakenOff()
		{
			// A wrong hexadecimal checksum and a checksum that is not hex at all are both refused.
			Assert.Throws<InvalidNMEASentenceException>(delegate { new GPGGASentence(GGA.Replace("*47", "*48")); });
			Assert.Throws<InvalidNMEASentenceException>(delegate { new GPRMCSentence(RMC.Replace("*6A", "*ZZ")); });
			// Without the checksum, the last field still parses.
			GPGLLSentence gll = new GPGLLSentence("$GPGLL,4916.45,N,12311.12,W,225444,A");
			Assert.True(gll.FixGood);
			// With *31 attached, the status field A must still be read without the checksum for
			// the fix to count as good.
			Assert.True(new GPGLLSentence("$GPGLL,4916.45,N,12311.12,W,225444,A*31").FixGood);
		}

		[Fact]
		public void GgaGivesFixPositionAndQuality()
		{
			GPGGASentence gga = new GPGGASentence(GGA);
			Assert.True(gga.FixGood);
			// GGA quality 1 on its own gives only Fix_2D, and a 3D fix needs GSA. Longitude
			// 01131.000 E is 11 + 31 / 60 = 11.516667, and 123519 is 12:35:19.
			Assert.Equal(ExtendedFixData.FixModeValue.Fix_2D, gga.FixMode);
			Position p = gga.NmeaPosition.ToPosition();
			Assert.Equal(48.1173, p.Latitude.ValueInDegrees, 6);
			Assert.Equal(11.516667, p.Longitude.ValueInDegrees, 6);
			Assert.Equal(545.4, p.Altitude.ValueInMeters, 6);
			Assert.Equal(8, gga.NumSatellites);
			Assert.Equal(new TimeSpan(12, 35, 19), gga.FixDateTime.TimeOfDay);

			// Quality 0 means no fix, and quality 2 means a differential fix.
			GPGGASentence noFix = new GPGGASentence("$GPGGA,123520,4807.038,N,01131.000,E,0,00,,,M,,M,,*58");
			Assert.False(noFix.FixGood);
			Assert.Equal(ExtendedFixData.FixModeValue.Fix_2D_diff, new GPGGASentence("$GPGGA,123521,4807.038,N,01131.000,E,2,08,0.9,545.4,M,46.9,M,3,0120*7F").FixMode);
		}

		[Fact]
		public void DecimalsReadAlikeInEveryCulture()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			// Here a comma separates the decimals, and a dot the thousands.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				GPGGASentence gga = new GPGGASentence(GGA);
				Assert.Equal(0.9, gga.HDOP);
				Assert.Equal(46.9, gga.GeoidHeightAboveWGS84);
				GPRMBSentence rmb = new GPRMBSentence(RMB);
				Assert.Equal(-1222.32, rmb.CrossTrackError.ValueInMeters, 2);
				Assert.Equal(52.5, rmb.TrueBearingToDest.ValueInDegrees, 6);
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}

		[Fact]
		public void RmcGivesDateSpeedCourseAndVariation()
		{
			GPRMCSentence rmc = new GPRMCSentence(RMC);
			Assert.True(rmc.FixGood);
			// 230394 gives 23 March 1994, joined to the time as UTC. 22.4 knots × 1.852 = 41.4848
			// km/h, and a variation of 3.1 W becomes -3.1.
			Assert.Equal(new DateTime(1994, 3, 23, 12, 35, 19, DateTimeKind.Utc), rmc.FixDateTime);
			Assert.Equal(DateTimeKind.Utc, rmc.FixDateTime.Kind);
			Assert.Equal(41.4848, rmc.Speed.ValueInKPH, 4);
			Assert.Equal(84.4, rmc.TrueCourse.ValueInDegrees, 6);
			Assert.Equal(-3.1, rmc.MagVariation.ValueInDegrees, 6);
			Assert.Equal(48.1173, rmc.NmeaPosition.ToPosition().Latitude.ValueInDegrees, 6);

			// With status V and empty speed, course and variation fields, those properties are
			// null rather than invalid measurements.
			GPRMCSentence empty = new GPRMCSentence("$GPRMC,123519,V,4807.038,N,01131.000,E,,,230394,,*0A");
			Assert.False(empty.FixGood);
			Assert.Null(empty.Speed);
			Assert.Null(empty.TrueCourse);
			Assert.Null(empty.MagVariation);
		}

		[Fact]
		public void GsaAndGsvGiveSatellites()
		{
			GPGSASentence gsa = new GPGSASentence(GSA3D);
			// Empty PRN slots are skipped, which leaves five satellites in the order given.
			Assert.Equal(new short[] { 4, 5, 9, 12, 24 }, gsa.SatPRNArray.ToArray(typeof(short)));
			Assert.Equal(ExtendedFixData.FixModeValue.Fix_3D, gsa.FixMode);
			Assert.Equal(2.5, gsa.PDOP);
			Assert.True(gsa.HDOP_Valid);
			Assert.Equal(1.3, gsa.HDOP);
			Assert.Equal(2.1, gsa.VDOP);

			// The list is keyed by PRN as a short. GSA and the first GSV only stage data, so the
			// merge returns an empty list until the GSV marked last of its set (2 of 2) arrives.
			// The list then holds all eight satellites, with UsedInFix set only for PRNs that GSA
			// listed.
			SortedList current = new SortedList();
			current = new NMEASatData(gsa).MergeSatData(current);
			current = new NMEASatData(new GPGSVSentence(GSV1)).MergeSatData(current);
			Assert.Empty(current);
			GPGSVSentence last = new GPGSVSentence(GSV2);
			Assert.True(last.LastSentenceInSet);
			current = new NMEASatData(last).MergeSatData(current);
			Assert.Equal(8, current.Count);
			Satellite sat = (Satellite)current[(short)1];
			Assert.Equal(40, sat.Elevation.ValueInDegrees);
			Assert.Equal(83, sat.Azimuth.ValueInDegrees);
			Assert.Equal(46, sat.SNR);
			Assert.False(sat.UsedInFix);
			Assert.True(((Satellite)current[(short)24]).UsedInFix);

			// Satellite 31 is not tracked: its empty SNR is not satellite 22's.
			GPGSVSentence untracked = new GPGSVSentence("$GPGSV,2,2,06,22,25,090,35,31,05,180,*79");
			Assert.Equal(GPSToolKit.DATA_NOT_VALID, ((Satellite)untracked.SatelliteArray[1]).SNR);
		}

		[Fact]
		public void PvtMergeCombinesGgaGsaAndRmc()
		{
			// Each merge takes the previous PVTData and returns the combined data. GGA supplies
			// altitude and geoid height. A GSA mode of 3 lifts the fix to 3D, and a mode of 2
			// lowers it again.
			PVTData pvt = new NMEAPVTData(new GPGGASentence(GGA)).MergePVTData(new PVTData());
			Assert.Equal(ExtendedFixData.FixModeValue.Fix_2D, pvt.ExtendedFixData.FixMode);
			Assert.Equal(545.4, pvt.Position.Altitude.ValueInMeters, 6);
			Assert.Equal(46.9, pvt.ExtendedFixData.GeoidHeightAboveWGS84.ValueInMeters, 6);
			pvt = new NMEAPVTData(new GPGSASentence(GSA3D)).MergePVTData(pvt);
			Assert.Equal(ExtendedFixData.FixModeValue.Fix_3D, pvt.ExtendedFixData.FixMode);
			pvt = new NMEAPVTData(new GPGSASentence(GSA2D)).MergePVTData(pvt);
			Assert.Equal(ExtendedFixData.FixModeValue.Fix_2D, pvt.ExtendedFixData.FixMode);

			// After a differential GGA, GSA modes keep the differential part: mode 3 gives
			// Fix_3D_diff and mode 2 gives Fix_2D_diff. The station field 0120 reads as 120.
			pvt = new NMEAPVTData(new GPGGASentence("$GPGGA,123521,4807.038,N,01131.000,E,2,08,0.9,545.4,M,46.9,M,3,0120*7F")).MergePVTData(pvt);
			pvt = new NMEAPVTData(new GPGSASentence(GSA3D)).MergePVTData(pvt);
			Assert.Equal(ExtendedFixData.FixModeValue.Fix_3D_diff, pvt.ExtendedFixData.FixMode);
			pvt = new NMEAPVTData(new GPGSASentence(GSA2D)).MergePVTData(pvt);
			Assert.Equal(ExtendedFixData.FixModeValue.Fix_2D_diff, pvt.ExtendedFixData.FixMode);
			Assert.Equal(120, pvt.ExtendedFixData.DGPSRefStationID);

			// RMC sets the date, time and course but leaves the GGA altitude in place.
			pvt = new NMEAPVTData(new GPRMCSentence(RMC)).MergePVTData(pvt);
			Assert.Equal(new DateTime(1994, 3, 23, 12, 35, 19), pvt.LastPositionUpdateTime);
			Assert.Equal(545.4, pvt.Position.Altitude.ValueInMeters, 6);
			Assert.Equal(84.4, pvt.TrueCourse.ValueInDegrees, 6);
			// GLL carries no date, so its time 22:54:44 is joined to the 23 March 1994 from RMC.
			// Longitude 12311.12 W is -(123 + 11.12 / 60) = -123.185333.
			pvt = new NMEAPVTData(new GPGLLSentence("$GPGLL,4916.45,N,12311.12,W,225444,A*31")).MergePVTData(pvt);
			Assert.Equal(-123.185333, pvt.Position.Longitude.ValueInDegrees, 6);
			Assert.Equal(new DateTime(1994, 3, 23, 22, 54, 44), pvt.LastPositionUpdateTime);

			// A no-fix GGA marks the merged fix as unusable, whatever came before.
			pvt = new NMEAPVTData(new GPGGASentence("$GPGGA,123520,4807.038,N,01131.000,E,0,00,,,M,,M,,*58")).MergePVTData(pvt);
			Assert.Equal(ExtendedFixData.FixModeValue.Fix_Unusable, pvt.ExtendedFixData.FixMode);
		}

		[Fact]
		public void NavMergeCombinesRmbBodRteAndWpl()
		{
			// The merge accepts null as its starting point. RMB gives 1.3 NM = 2407.6 m, 0.5 knots
			// = 0.926 km/h and 4917.24 N = 49.287333 degrees, and its arrival status V leaves
			// ArrivedAtDest false.
			NavData nav = new NMEANavData(new GPRMBSentence(RMB)).MergeNavData(null);
			Assert.True(nav.IsValid);
			Assert.Equal("003", nav.OriginWptName);
			Assert.Equal("004", nav.DestWptName);
			Assert.Equal(-1222.32, nav.CrossTrackError.ValueInMeters, 2);
			Assert.Equal(2407.6, nav.DistanceToDestWpt.ValueInMeters, 1);
			Assert.Equal(52.5, nav.TrueBearingToDestWpt.ValueInDegrees, 6);
			Assert.Equal(0.926, nav.VelocityTowardDestWpt.ValueInKPH, 6);
			Assert.Equal(49.287333, nav.DestWptPosition.Latitude.ValueInDegrees, 6);
			Assert.False(nav.ArrivedAtDest);

			nav = new NMEANavData(new GPBODSentence("$GPBOD,099.3,T,105.6,M,004,003*41")).MergeNavData(nav);
			Assert.Equal(99.3, nav.TrueBearingFromOriginToDest.ValueInDegrees, 6);
			Assert.Equal(105.6, nav.MagBearingFromOriginToDest.ValueInDegrees, 6);

			// WPL entries are kept for later routes. A two-sentence RTE yields no route until its
			// second sentence arrives. The route then lists 003, placed by its WPL at 49 + 17.16 /
			// 60 = 49.286, and 005, which had no WPL and so has an invalid position.
			nav = new NMEANavData(new GPWPLSentence("$GPWPL,4917.16,N,12310.64,W,003*65")).MergeNavData(nav);
			nav = new NMEANavData(new GPRTESentence("$GPRTE,2,1,c,0,003*1B")).MergeNavData(nav);
			Assert.Null(nav.ActiveRoute);
			nav = new NMEANavData(new GPRTESentence("$GPRTE,2,2,c,0,005*1E")).MergeNavData(nav);
			Assert.Equal("0", nav.ActiveRoute.Name);
			Assert.Equal(2, nav.ActiveRoute.Waypoints.Count);
			Assert.Equal("003", nav.ActiveRoute.Waypoints[0].Name);
			Assert.Equal(49.286, nav.ActiveRoute.Waypoints[0].Position.Latitude.ValueInDegrees, 6);
			Assert.False(nav.ActiveRoute.Waypoints[1].Position.IsValid);
		}
	}
}
