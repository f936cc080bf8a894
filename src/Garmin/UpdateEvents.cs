using System.Threading;

namespace PelnoTia.GPSToolKit.Garmin
{
	///<summary>Events used to signal between the GPS and receiving code.</summary>
	/// <remarks>
	///<para>This class contains a series of events used to signal an application when certain commands have been completed by the GPS.</para>
	///<para>The protocol is designed so that a packet is requested, and the response event is expected.  There error checking is performed to ensure that the response received is expected.</para>
	/// </remarks>
	internal class UpdateEvents
	{
		/// <summary>
		/// Each event is an AutoResetEvent, so one Set releases a single waiter and then resets.
		/// </summary>
		public AutoResetEvent ProductDataUpdate = new AutoResetEvent(false);
		public AutoResetEvent ProtocolArrayUpdate = new AutoResetEvent(false);
		public AutoResetEvent WaypointTransferComplete = new AutoResetEvent(false);
		public AutoResetEvent WaypointPacketReceived = new AutoResetEvent(false);
		/// <summary>
		/// A Set that happens before anyone waits stays signalled until the next wait consumes it.
		/// </summary>
		public AutoResetEvent RouteTransferComplete = new AutoResetEvent(false);
		public AutoResetEvent RouteWaypointPacketReceived = new AutoResetEvent(false);
		public AutoResetEvent TrackPointPacketReceived = new AutoResetEvent(false);
		public AutoResetEvent TrackTransferComplete = new AutoResetEvent(false);
	}
}
