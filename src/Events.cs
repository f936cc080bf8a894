using System;
using System.Collections;

using PelnoTia.GPSToolKit.Collections;

namespace PelnoTia.GPSToolKit
{
	///<summary>Handles the GPSConnected event, raised when the GPS starts to answer.</summary>
	public delegate void GPSConnectedHandler(object sender, EventArgs e);
	///<summary>Handles the GPSDisconnected event, raised when the GPS stops answering.</summary>
	public delegate void GPSDisconnectedHandler(object sender, EventArgs e);
	///<summary>Handles the PositionUpdate event, raised with each new position.</summary>
	public delegate void PositionUpdateHandler(object sender, PositionUpdateEventArgs e);
	///<summary>Handles the RawDataReceived event, raised with the raw bytes of each packet or sentence received.</summary>
	public delegate void RawDataReceivedHandler(object sender, byte[] RawData);
	///<summary>Handles the NewSatelliteFix event, raised with each completed set of satellites.</summary>
	public delegate void NewSatelliteFixHandler(object sender, SatelliteUpdateEventArgs e);
	///<summary>Contains the event args for the PositionUpdate event.</summary>
	///<remarks>This object contains the Position, LastPositionUpdateTime, TrueCourse, and Speed.  Note that there is no DateTime property associated with this object, as PVT packets are not guaranteed to contain a valid date, and because the DateTime is often not important to most applications.  You can have a date assigned automatically.  See the GPS.AutomaticallyAssignPositionDate property and GPS.GPSTodayDate method.</remarks>
	/// <seealso cref="PelnoTia.GPSToolKit.GPS.PositionUpdate">GPS.PositionUpdate Event</seealso>
	/// <seealso cref="PelnoTia.GPSToolKit.GPS.PositionUpdateEventArgs">GPS.PositionUpdateEventArgs</seealso>
	/// <seealso cref="PelnoTia.GPSToolKit.GPS.AutomaticallyAssignPositionDate">GPS.AutomaticallyAssignPositionDate Property</seealso>
	/// <seealso cref="PelnoTia.GPSToolKit.GPS.GPSTodayDate">GPS.GPSTodayDate Method</seealso>
	public class PVTUpdateEventArgs : EventArgs
	{
		///<summary>The last Position received from the GPS.</summary>
		public readonly Position Position;
		///<summary>The time the last Position was updated.</summary>
		public readonly DateTime LastPositionUpdateTime;
		///<summary>The most recent true course (degrees from True north) received from the GPS.</summary>
		public readonly Angle TrueCourse;
		///<summary>The most recent ground speed received from the GPS unit.</summary>
		public readonly Speed Speed;
		/// <summary>
		/// The fields are readonly, but the objects they reference are shared with the caller, not
		/// copied.
		/// </summary>
		public readonly ExtendedFixData ExtendedFixData;
		///<summary>Constructor.  Creates a new PVTUpdateEventArgs.</summary>
		internal PVTUpdateEventArgs(Position position, DateTime positionupdatetime, Angle truecourse, Speed speed, ExtendedFixData extendedfixdata)
		{
			Position = position;
			LastPositionUpdateTime = positionupdatetime;
			TrueCourse = truecourse;
			Speed = speed;
			ExtendedFixData = extendedfixdata;
		}
	}
	///<summary>Contains the event args for the NewSatelliteFix event.</summary>
	/// <seealso cref="PelnoTia.GPSToolKit.GPS.NewSatelliteFix">GPS.NewSatelliteFix Event</seealso>
	/// <remarks>
	///<para>The satellite event args contain the collection of satellites used in the fix.</para>
	///<para>The Satelite Collection contains the following information for each satellite: SPN, Elevation, Azimuth, and SNR.</para>
	/// </remarks>
	public class SatelliteUpdateEventArgs : EventArgs
	{
		///<summary>The list of satellites used in the fix.</summary>
		public readonly SatelliteCollection Satellites;
		public SatelliteUpdateEventArgs(SortedList SatelliteHash) 
		{
			// The satellites are copied into a new collection in key order. SatelliteHash must
			// hold only Satellite values.
			Satellites = new SatelliteCollection(SatelliteHash);
		}
	}
	
}
