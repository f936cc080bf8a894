/*
 * Talks to a Garmin unit over a serial port. The constructor opens the port, hooks the link's
 * packet events, asks for product data and the position stream, and starts a one-shot watchdog
 * timer that repeats those two requests. OnPacketReceived sorts each incoming packet by its exact
 * type and updates shared state: device info, the supported-protocol set, the download collections
 * and the current route or track. It then sets an event in m_UpdateEvents, and the blocking
 * request methods wait on those events. Uploads send a record count, then a header, the data
 * packets and a transfer-complete packet, and each packet must be acknowledged. Every encode and
 * decode picks its data format from the protocol array, so the constructor's device-info request
 * must finish before any transfer.
 */
namespace PelnoTia.GPSToolKit.Garmin
{

	#region Using Directives

	using System;
	using System.Threading;
	using System.Timers;
	using PelnoTia.GPSToolKit.Collections;
	using PelnoTia.GPSToolKit.Garmin.LinkProtocol;
	using PelnoTia.GPSToolKit.Garmin.Packets;
	using PelnoTia.GPSToolKit.Garmin.Protocols;
	using PelnoTia.GPSToolKit.Garmin.Exceptions;
	using PelnoTia.GPSToolKit.Exceptions;
	using PelnoTia.GPSToolKit.Garmin.Waypoints;
	using PelnoTia.GPSToolKit.Garmin.Routes;
	using PelnoTia.GPSToolKit.Garmin.Tracks;
	using GPSToolKit = PelnoTia.GPSToolKit;

	#endregion

	/// <summary>
	/// Concrete implementation of a Garmin GPSDevice; inherits from GPSDevice
	/// </summary>
	class GarminDevice : GPSDevice
	{
		#region CONSTANTS

		/// <summary>
		/// Used as the acknowledgement wait for each sent packet and as the longest gap allowed
		/// between packets during a download, so a long download fails only when the unit goes
		/// quiet for 4 s.
		/// </summary>
		const int RequestTimeoutMsecs = 4000;
		
		#endregion

		/// <summary>
		/// Set only by a product data packet. The constructor throws unless one arrives, so any
		/// device that was built has it.
		/// </summary>
		private GarminDeviceInfo m_DeviceInfo;
		/// <summary>
		/// Empty until a protocol array packet arrives, so a device that never sends one supports
		/// no protocol here.
		/// </summary>
		private SupportedApplicationProtocols m_SupportedAppProtocols = new SupportedApplicationProtocols(new ProtocolArrayPacket());
		/// <summary>
		/// One-shot 5 s watchdog. Each time it fires it repeats the device-info and PVT requests,
		/// and a failure there counts as a disconnect.
		/// </summary>
		private System.Timers.Timer ConnectionTimer;

		/// <summary>
		/// Link layer; its serial member supplies both the raw frames and the port itself.
		/// </summary>
		internal Link m_Link;

		/// <summary>
		/// Signals set by the packet handler and waited on by the request and download methods.
		/// </summary>
		private UpdateEvents m_UpdateEvents = new UpdateEvents();
		/// <summary>
		/// Download results. They are replaced on each RecordsPacket and handed out by reference,
		/// which is why the GetAll methods clone them.
		/// </summary>
		private WaypointCollection m_Waypoints = new WaypointCollection();
		private RouteCollection m_Routes = new RouteCollection();
		/// <summary>
		/// Route that route waypoint packets are appended to; each route header replaces it.
		/// </summary>
		private Route m_Route = new Route(String.Empty);
		/// <summary>
		/// Track that track points are appended to. It starts unnamed, so points that arrive before
		/// any header still have a place to go.
		/// </summary>
		private Track m_Track = new Track(String.Empty);
		private TrackCollection m_Tracks = new TrackCollection();
	    
		/// <summary>
		/// Constructor
		/// </summary>
		public GarminDevice(string PortName, 
			int BaudRate, GPSConnectedHandler GPSConnected, 
			GPSDisconnectedHandler GPSDisconnected,
			PositionUpdateHandler PositionUpdate,
			RawDataReceivedHandler RawDataReceived	)
		{
			// Any failure during setup disposes the device, closing the port, before the exception
			// is rethrown.
			try
			{
			    m_PositionUpdateHandler = PositionUpdate;
			    m_GPSConnectedHandler = GPSConnected;
			    m_GPSDisconnectedHandler = GPSDisconnected;
			    m_RawDataReceivedHandler = RawDataReceived;

			    // The raw-frame handler is hooked before the port opens, so the first frames
			    // already reach RawDataReceived. The baud rate is set before Open.
			    m_Link = new Link(); 
			    m_Link.m_GarminSerial.OnRawPacketReceived +=
			        new LinkProtocol.PhysicalProtocol.GarminSerial.OnRawPacketReceivedHandler(this.OnRawPacketReceived);

			    m_Link.m_GarminSerial.SerialPort.BaudRate = BaudRate; 
			    m_BaudRate = BaudRate;

			    m_Link.m_GarminSerial.SerialPort.Open(PortName);

			    // Hooked before GetDeviceInfo, which blocks until this handler sets
			    // ProductDataUpdate. Hooking it later would make the constructor time out.
			    m_Link.OnPacketReceived +=
			        new Link.OnPacketReceivedHandler(this.OnPacketReceived);

			    // GetDeviceInfo also waits for the protocol array, which decides every later data
			    // format. Both calls throw if the unit does not acknowledge within 4 s.
			    GetDeviceInfo(); 
			    RequestPVTData();

			    // AutoReset is false, so the handler restarts the timer itself after each poll.
			    ConnectionTimer = new System.Timers.Timer(5000); 
			    ConnectionTimer.Elapsed +=
			        new System.Timers.ElapsedEventHandler(OnConnectionTimer);
			    ConnectionTimer.AutoReset = false;
			    // Setting Enabled already starts the timer; the Start call that follows repeats
			    // it.
			    ConnectionTimer.Enabled = true;
			    ConnectionTimer.Start();
			}
			catch (Exception e)
			{
			    this.Dispose(true); 
			    throw e; 
			}
		}

		/// <summary>
		/// Runs on a thread-pool thread. Because m_GPSConnected is checked first, the disconnected
		/// event fires once per drop and not on every failed poll, and the position data is reset
		/// to empty.
		/// </summary>
		private void OnConnectionTimer(object sender, ElapsedEventArgs e)
		{
			try
			{
			    GetDeviceInfo();
			    RequestPVTData();
			}
			catch
			{ 
			    // Timer or device has been disconnected from the serial port. 
			    if( this.m_GPSConnected ) 
			    {
			        m_GPSConnected = false;
			        OnGPSDisconnected();
			        m_PVT = new PVTData();
			    }
			}

			// AutoReset is false, so the timer is restarted by hand whether or not the poll
			// succeeded, until the device is disposed.
			if (!m_disposed)
				ConnectionTimer.Start();
		}

		/// <summary>
		/// Hands each raw frame that arrives to RawDataReceived.
		/// </summary>
		private void OnRawPacketReceived(object sender, LinkProtocol.PhysicalProtocol.GarminSerial.OnRawPacketReceivedEventArgs e)
		{
			OnRawDataReceived(e.RawPacket);
		}

		/// <summary>
		/// A packet matches a branch only when its runtime type is exactly that class, and every
		/// branch returns, so the first match handles it. An exception thrown here for an
		/// unsupported format leaves the waiting download to time out.
		/// </summary>
		private void OnPacketReceived(object sender, Link.OnPacketReceivedEventArgs e)
		{

			// Reset connection timer as a packet has been received.
			if( ConnectionTimer != null )
				ConnectionTimer.Interval = 5000;

			// Any packet at all counts as proof of connection; the connected event fires only on
			// the change from disconnected.
			if( !m_GPSConnected )
			{
				m_GPSConnected = true;
				OnGPSConnected();
			}

			if (e.Packet.GetType() == typeof(ProductDataPacket))
			{
				m_DeviceInfo =
					new GarminDeviceInfo((ProductDataPacket) e.Packet);
				
				// Releases GetDeviceInfo, which is waiting on this signal.
				m_UpdateEvents.ProductDataUpdate.Set();
				return; 																									
			}
			
			if (e.Packet.GetType() == typeof(ProtocolArrayPacket))
			{
				// CommandIDTable is rebuilt from the new protocol set, so the command IDs used for
				// transfers and compared for transfer-complete packets depend on this packet
				// having arrived.
				m_SupportedAppProtocols = new SupportedApplicationProtocols((ProtocolArrayPacket) e.Packet);
				CommandIDTable.Update(m_SupportedAppProtocols); 
				m_UpdateEvents.ProtocolArrayUpdate.Set();
				return; 							
			}

			if (e.Packet.GetType() == typeof(PVTDataPacket))
			{
				GarminPVTData garminPVT = new GarminPVTData((PVTDataPacket) e.Packet);
				// m_PVT is stored before PositionUpdate is raised, so handlers that read the
				// device's position see the new fix.
				m_PVT = garminPVT.ToPVTData(); 
				
				OnPositionUpdate(new PositionUpdateEventArgs(m_PVT));
				return; 							
			}
			#region TRANSFER_WAYPOINT
			// A records packet starts every download. All collections are cleared, so downloading
			// waypoints also drops routes and tracks kept from earlier. m_Route is kept, since
			// each route header replaces it.
			if (e.Packet.GetType() == typeof(RecordsPacket))
			{
				// We use this packet as a means of flushing any old waypoints
				m_Waypoints = new WaypointCollection();  
				m_Routes = new RouteCollection();
				m_Tracks = new TrackCollection();
				m_Track = new Track(String.Empty);
				return; 
			}
			#endregion

			#region TRANSFER_TRACK
			if (e.Packet.GetType() == typeof(TrackHeaderPacket))
			{

				GarminTrackHeader garminTrackHeader = null;
			
				// Only D310 headers are decoded here. A header of any other type still starts a
				// new track, with no name.
				if (m_SupportedAppProtocols.Contains(DataTypes.D310_TrkHdrType))
				{
					garminTrackHeader = new D310_TrackHeader((TrackHeaderPacket)e.Packet);
				} 
				
				// The new track is added to the collection right away, and the points that follow
				// go into it until the next header.
				m_Track = new Track(garminTrackHeader != null ? garminTrackHeader.Name : String.Empty); 
				m_Tracks.Add(m_Track); 

				return;
				
			}
			#endregion

			#region TRANSFER_TRACK
			// D300 is used when listed, even if D301 is also listed.
			if (e.Packet.GetType() == typeof(TrackPointDataPacket))
			{

				GarminTrackPoint garminTrackPoint = null;
			
				if (m_SupportedAppProtocols.Contains(DataTypes.D300_TrkPointType))
				{
					garminTrackPoint = new D300_TrackPoint((TrackPointDataPacket)e.Packet);
				} 
				else if	(m_SupportedAppProtocols.Contains(DataTypes.D301_TrkPointType))
				{
					garminTrackPoint = new D301_TrackPoint((TrackPointDataPacket)e.Packet);
				}
				else
				{
					throw new GPSToolKit.Exceptions.ProtocolNotSupportedException(m_SupportedAppProtocols); 
				}

				// Goes into the most recent header's track, or into the unnamed track when no
				// header came.
				m_Track.TrackPoints.Add(garminTrackPoint.ToTrackPoint()); 

				// Keeps TransferTracksFromGPS waiting, since each point restarts its 4 s wait.
				m_UpdateEvents.TrackPointPacketReceived.Set();

				return;
				
			}
			#endregion

			#region TRANSFER_ROUTE
			// Formats are tried in the order D200, D201, D202, and the first one listed is used.
			if (e.Packet.GetType() == typeof(RouteHeaderPacket))
			{

				GarminRouteHeader garminRouteHeader = null;
				
				if (m_SupportedAppProtocols.Contains(DataTypes.D200_RteHeaderType))
				{
					garminRouteHeader = new D200_RouteHeader((RouteHeaderPacket)e.Packet);
				}
				else if (m_SupportedAppProtocols.Contains(DataTypes.D201_RteHeaderType))
				{
					garminRouteHeader = new D201_RouteHeader((RouteHeaderPacket)e.Packet);
				}
				else if (m_SupportedAppProtocols.Contains(DataTypes.D202_RteHeaderType))
				{
					garminRouteHeader = new D202_RouteHeader((RouteHeaderPacket)e.Packet);
				}
				else
				{
					throw new GPSToolKit.Exceptions.ProtocolNotSupportedException(m_SupportedAppProtocols); 
				}

				m_Route = new Route(garminRouteHeader.Name);
				m_Routes.Add(m_Route);
				return;
				
			}
#endregion
			
			#region TRANSFER_ROUTE
			// Because matching is by exact type, route waypoints come here and never reach the
			// WaypointDataPacket branch below. D108 is used before D155.
			if (e.Packet.GetType() == typeof(RouteWaypointDataPacket))
			{

				GarminWaypoint garminWpt = null;

				if (m_SupportedAppProtocols.Contains(DataTypes.D108_WptType))
				{
					garminWpt = new D108_Waypoint(
						(WaypointDataPacket)e.Packet);
				} 
				else if	(m_SupportedAppProtocols.Contains(DataTypes.D155_WptType))
				{
					garminWpt = new D155_Waypoint(
						(WaypointDataPacket)e.Packet);
				}
				else
				{
					throw new GPSToolKit.Exceptions.ProtocolNotSupportedException(m_SupportedAppProtocols); 
				}

				m_Route.Waypoints.Add( garminWpt.ToWaypoint() );

				// Only route waypoints signal. Route headers set no event, so a header does not
				// restart the download's wait.
				m_UpdateEvents.RouteWaypointPacketReceived.Set();
				return;
				
			}
			#endregion
			#region TRANSFER_WAYPOINT
			if (e.Packet.GetType() == typeof(WaypointDataPacket))
			{

				GarminWaypoint garminWpt = null;

				if (m_SupportedAppProtocols.Contains(DataTypes.D108_WptType))
				{
					garminWpt = new D108_Waypoint((WaypointDataPacket)e.Packet);
				} 
				else if	(m_SupportedAppProtocols.Contains(DataTypes.D155_WptType))
				{
					garminWpt = new D155_Waypoint((WaypointDataPacket)e.Packet);
				}
				else
				{
					throw new GPSToolKit.Exceptions.ProtocolNotSupportedException(m_SupportedAppProtocols); 
				}
				

				// Covers the field being null before any records packet has come in.
				if (m_Waypoints == null)
				{
					m_Waypoints = new WaypointCollection(); 
				}

				m_Waypoints.Add(garminWpt.ToWaypoint());

				m_UpdateEvents.WaypointPacketReceived.Set();
				return;
				
			}
			#endregion
			
			#region TRANSFER_TRACK/WPT/RTE COMPLETE
			// The command ID in the packet says which download has ended, and the matching
			// completion signal ends that method's wait loop.
			if (e.Packet.GetType() == typeof(TransferCompletePacket))
			{
				TransferCompletePacket tcp = (TransferCompletePacket) e.Packet; 
				if (tcp.CommandID == CommandIDTable.GetCommandID(
					CommandIDTable.Commands.Transfer_Wpt))
				{
					m_UpdateEvents.WaypointTransferComplete.Set(); 
					return; 
				}				
				else if (tcp.CommandID == CommandIDTable.GetCommandID(
					CommandIDTable.Commands.Transfer_Rte))
				{
					m_UpdateEvents.RouteTransferComplete.Set();	
					return;
				}
				else if (tcp.CommandID == CommandIDTable.GetCommandID(
    				CommandIDTable.Commands.Transfer_Trk))
				{
					// Points that came without a header are in the unnamed track, which is added
					// only if it holds points.
					if(m_Track.TrackPoints.Count > 0 && m_Tracks.IndexOf(m_Track) < 0)
						m_Tracks.Add(m_Track); 

					m_UpdateEvents.TrackTransferComplete.Set();
				}
			}
			#endregion
		}

		/// <summary>
		/// The send result is ignored, so the method does not throw when the unit fails to
		/// acknowledge.
		/// </summary>
		public override void ShutOffGPS()
		{
			CommandDataPacket cdp = new CommandDataPacket(
				CommandIDTable.Commands.Turn_Off_Pwr); 
			m_Link.SendPacket(cdp, 0);
			 
		}

		/// <summary>
		/// Sends the command and then loops on the two signals: each waypoint packet restarts the 4
		/// s wait, and the completion signal ends it.
		/// </summary>
		public WaypointCollection TransferWaypointsFromGPS()
		{
			CommandDataPacket cDataPacket = new CommandDataPacket(
				CommandIDTable.Commands.Transfer_Wpt);
			if (!m_Link.SendPacket(cDataPacket, RequestTimeoutMsecs))
			{
				throw new ACKNotReceivedException();
			}

			// WaitAny reports the lowest signaled index, so when both handles are set, the
			// waypoint signal is seen before completion.
			WaitHandle[] waitHandles = new WaitHandle[2]; 
			waitHandles[0] = m_UpdateEvents.WaypointPacketReceived; 
			waitHandles[1] = m_UpdateEvents.WaypointTransferComplete; 

			int ndx; 
			do
			{
				ndx = WaitHandle.WaitAny(
					waitHandles, RequestTimeoutMsecs, true); 
				// Index 1 means the transfer is complete; index 0 loops again.
				if (ndx == WaitHandle.WaitTimeout)
				{
					throw new TransferTimeoutException();
				}
			}
			while (ndx != 1);

			// The live collection the handler filled; GetAllWaypoints returns a clone of it.
			return m_Waypoints;
		}

		public void TransferWaypointToGPS(Waypoint wpt)
		{
			WaypointCollection w = new WaypointCollection(); 
			w.Add(wpt); 
			TransferWaypointsToGPS(w); 
		}

		/// <summary>
		/// Sends the record count, each waypoint, and a transfer-complete packet. Each must be
		/// acknowledged within 4 s, or the method throws partway through, after the unit has
		/// already received the packets before it.
		/// </summary>
		public void TransferWaypointsToGPS(WaypointCollection WptColl)
		{

			// The count is cast to ushort, so above 65535 it wraps: 65536 waypoints give 0.
			RecordsPacket recordsPacket = new RecordsPacket(
				(ushort)WptColl.Count);
			if (!m_Link.SendPacket(recordsPacket, RequestTimeoutMsecs))
			{
				throw new ACKNotReceivedException();
			}
			
			WaypointDataPacket wDataPacket = null; 

			GarminWaypoint garminWpt;
			
			foreach (Waypoint wpt in WptColl)
			{
				garminWpt = null; 

				// D108 is used when listed, even if D155 is also listed.
				if (m_SupportedAppProtocols.Contains(DataTypes.D108_WptType))
				{
					garminWpt = new D108_Waypoint(wpt);
				} 
				else if	(m_SupportedAppProtocols.Contains(DataTypes.D155_WptType))
				{
					garminWpt = new D155_Waypoint(wpt);
				}
				else
				{
					throw new GPSToolKit.Exceptions.ProtocolNotSupportedException(m_SupportedAppProtocols); 
				}

				wDataPacket = new WaypointDataPacket(garminWpt);
				if (!m_Link.SendPacket(wDataPacket, RequestTimeoutMsecs))
				{
					throw new ACKNotReceivedException();
				}
			}

			TransferCompletePacket transferCompletePacket = new TransferCompletePacket(CommandIDTable.Commands.Transfer_Wpt); 
			if (!m_Link.SendPacket(transferCompletePacket, RequestTimeoutMsecs))
			{
				throw new ACKNotReceivedException();
			}
		}

		/// <summary>
		/// Sends the waypoints as an unnamed route. The caller's collection itself becomes the
		/// route's waypoints.
		/// </summary>
		public void TransferRouteToGPS(WaypointCollection WptColl)
        {
            Route r = new Route(string.Empty);
            r.Waypoints = WptColl;
            TransferRouteToGPS(r);
        }

        public void TransferRouteToGPS(Route Route)
		{
			WaypointCollection WptColl = Route.Waypoints; 
			// Waypoints plus one header, and under D202 one link per gap. For 5 waypoints that is
			// 6 records, or 5 + 1 + 4 = 10 with D202.
			int nRecordCount = WptColl.Count + 1; 

			// add route link overhead
			if (m_SupportedAppProtocols.Contains(DataTypes.D202_RteHeaderType))
			{
				nRecordCount += (WptColl.Count - 1); 
			}
			
			RecordsPacket recordsPacket = new RecordsPacket((ushort)nRecordCount);
			if (!m_Link.SendPacket(recordsPacket, RequestTimeoutMsecs))
			{
				throw new ACKNotReceivedException();
			}
			
			// With D200, the header carries route number 0 and no name.
			GarminRouteHeader 
				garminRouteHeader = new D200_RouteHeader(0); 

			// With D200, the header created above, route number 0, is sent unchanged. Otherwise a
			// D201 or D202 header carrying the route name is used.
			if (!m_SupportedAppProtocols.Contains(DataTypes.D200_RteHeaderType))
			{
				if (m_SupportedAppProtocols.Contains(DataTypes.D201_RteHeaderType))
				{
					garminRouteHeader = new D201_RouteHeader(Route.Name);
				}
				else if (m_SupportedAppProtocols.Contains(DataTypes.D202_RteHeaderType))
				{
					garminRouteHeader = new D202_RouteHeader(Route.Name);
				}
				else
				{
					throw new GPSToolKit.Exceptions.ProtocolNotSupportedException(m_SupportedAppProtocols); 
				}
			}


			if(garminRouteHeader != null)
			{
				RouteHeaderPacket rHeaderPacket = new RouteHeaderPacket(garminRouteHeader);
				if (!m_Link.SendPacket(rHeaderPacket, RequestTimeoutMsecs))
				{
					throw new ACKNotReceivedException();
				}
			}


			RouteWaypointDataPacket rwDataPacket = null; 
			
			GarminWaypoint garminWpt;
			
			// Counting from 1, a link is sent after every waypoint but the last. With 3 waypoints,
			// links follow the first and the second.
			int wptCounter = 1; 

			foreach (Waypoint wpt in WptColl)
			{
				garminWpt = null; 
				

				if (m_SupportedAppProtocols.Contains(DataTypes.D108_WptType))
				{
					garminWpt = new D108_Waypoint(wpt);
				} 
				else if	(m_SupportedAppProtocols.Contains(DataTypes.D155_WptType))
				{
					garminWpt = new D155_Waypoint(wpt);
				}
				else
				{
					throw new GPSToolKit.Exceptions.ProtocolNotSupportedException(m_SupportedAppProtocols); 
				}

				rwDataPacket = new RouteWaypointDataPacket(garminWpt);
				if (!m_Link.SendPacket(rwDataPacket, RequestTimeoutMsecs))
				{
					throw new ACKNotReceivedException();
				}
				
				// Links are sent only under A201, and A201 without D210 throws after the waypoint
				// has already been sent.
				if( (wptCounter < WptColl.Count) && 
				  m_SupportedAppProtocols.Contains(ApplicationProtocols.A201_RouteTransferProtocol) ) 
				{ 
					if (m_SupportedAppProtocols.Contains(DataTypes.D210_RteLinkType))
					{
						D210_RouteLink garminLink = new D210_RouteLink();

						RouteLinkPacket linkPacket = new RouteLinkPacket(garminLink);
						if (linkPacket != null)
						{
							if (!m_Link.SendPacket(linkPacket, RequestTimeoutMsecs))
							{
								throw new ACKNotReceivedException();
							}
						}
					}
					else
					{
						throw new GPSToolKit.Exceptions.ProtocolNotSupportedException(m_SupportedAppProtocols); 
					}
				}
				wptCounter++;
			}

			// The transfer-complete packet carries the route command, so the unit can tell which
			// transfer it closes.
			TransferCompletePacket transferCompletePacket = 
				new TransferCompletePacket(CommandIDTable.Commands.Transfer_Rte); 
			if (!m_Link.SendPacket(transferCompletePacket, RequestTimeoutMsecs))
			{
				throw new ACKNotReceivedException();
			}
		}

		/// <summary>
		/// Works like the waypoint download. Route headers set no event, so only route waypoints
		/// restart the 4 s wait, and a route with no waypoints is still collected, since its header
		/// adds it.
		/// </summary>
		public RouteCollection TransferRoutesFromGPS()
		{
			CommandDataPacket cDataPacket = new CommandDataPacket(
				CommandIDTable.Commands.Transfer_Rte);
			if (!m_Link.SendPacket(cDataPacket, RequestTimeoutMsecs))
			{
				throw new ACKNotReceivedException();
			}

			WaitHandle[] waitHandles = new WaitHandle[2]; 
			waitHandles[0] = m_UpdateEvents.RouteWaypointPacketReceived; 
			waitHandles[1] = m_UpdateEvents.RouteTransferComplete;

			int ndx; 
			do
			{
				ndx = WaitHandle.WaitAny(
					waitHandles, RequestTimeoutMsecs, true); 
				if (ndx == WaitHandle.WaitTimeout)
				{
					throw new TransferTimeoutException();
				}
			}
			while (ndx != 1);
			
			// The live collection the handler filled; GetAllRoutes clones it.
			return m_Routes;
		}

        public void TransferTrackToGPS(Track track)
		{
			// Points plus one, with one more for a D310 header under A301 or A302: 10 points with
			// a header gives 12. A D311 header is not sent, so it is not counted.
			int nRecordCount = track.TrackPoints.Count + 1; 

			if (m_SupportedAppProtocols.Contains( 
				ApplicationProtocols.A301_TrackLogTransferProtocol) || 
				m_SupportedAppProtocols.Contains( 
				ApplicationProtocols.A302_TrackLogTransferProtocol) )
			{
				if (m_SupportedAppProtocols.Contains(DataTypes.D310_TrkHdrType))
					nRecordCount++; // Add extra if using track header
			}

			RecordsPacket recordsPacket = new RecordsPacket((ushort)nRecordCount);
			
			if (!m_Link.SendPacket(recordsPacket, RequestTimeoutMsecs))
			{
				throw new ACKNotReceivedException();
			}

			// The header is sent only under A301 or A302. A D310 header carries the name, colour
			// and display flag. With only D311 listed, no header is sent, and with neither listed
			// the method throws after the record count was acknowledged.
			if (m_SupportedAppProtocols.Contains( 
				ApplicationProtocols.A301_TrackLogTransferProtocol) || 
				m_SupportedAppProtocols.Contains( 
				ApplicationProtocols.A302_TrackLogTransferProtocol) )
			{			

				GarminTrackHeader garminTrackHeader = null; 

				if (m_SupportedAppProtocols.Contains(DataTypes.D310_TrkHdrType))
				{
					garminTrackHeader = new D310_TrackHeader(
						track.Name, track.Color, track.DisplayTrack); 
				}
				else if (!m_SupportedAppProtocols.Contains(DataTypes.D311_TrkHdrType))
				{
					throw new GPSToolKit.Exceptions.ProtocolNotSupportedException(m_SupportedAppProtocols); 
				}

				if(garminTrackHeader != null)
				{
					TrackHeaderPacket trkHeaderPacket = new TrackHeaderPacket(garminTrackHeader);
					if (!m_Link.SendPacket(trkHeaderPacket, RequestTimeoutMsecs))
					{
						throw new ACKNotReceivedException();
					}
				}
			} 
			
			TrackPointDataPacket tpDataPacket = null; 
			GarminTrackPoint garminTrackPoint;

			foreach (TrackPoint trkPt in track.TrackPoints)
			{

				garminTrackPoint = null; 

				// D300 is used when listed, even if D301 is also listed.
				if (m_SupportedAppProtocols.Contains(DataTypes.D300_TrkPointType))
				{
					garminTrackPoint = new D300_TrackPoint(trkPt);
				} 
				else if	(m_SupportedAppProtocols.Contains(DataTypes.D301_TrkPointType))
				{
					garminTrackPoint = new D301_TrackPoint(trkPt);
				}
				else
				{ 
					throw new GPSToolKit.Exceptions.ProtocolNotSupportedException(m_SupportedAppProtocols); 
				}

				tpDataPacket = new TrackPointDataPacket(garminTrackPoint);
				if (!m_Link.SendPacket(tpDataPacket, RequestTimeoutMsecs))
				{
					throw new ACKNotReceivedException();
				}
			}

			TransferCompletePacket transferCompletePacket = new TransferCompletePacket(CommandIDTable.Commands.Transfer_Trk); 
			if (!m_Link.SendPacket(transferCompletePacket, RequestTimeoutMsecs))
			{
				throw new ACKNotReceivedException();
			}
		}

		/// <summary>
		/// Track headers set no event, so only track points and the completion signal keep this
		/// loop alive. Headerless points are added as an unnamed track when the transfer completes.
		/// </summary>
		public TrackCollection TransferTracksFromGPS()
		{
			CommandDataPacket cDataPacket = new CommandDataPacket(
				CommandIDTable.Commands.Transfer_Trk);
			if (!m_Link.SendPacket(cDataPacket, RequestTimeoutMsecs))
			{
				throw new ACKNotReceivedException();
			}
			
			WaitHandle[] waitHandles = new WaitHandle[2]; 
			waitHandles[0] = this.m_UpdateEvents.TrackPointPacketReceived; 
			waitHandles[1] = this.m_UpdateEvents.TrackTransferComplete; 

			int ndx; 
			do
			{
				ndx = WaitHandle.WaitAny(
					waitHandles, RequestTimeoutMsecs, true); 
				if (ndx == WaitHandle.WaitTimeout)
				{
					throw new TransferTimeoutException();
				}
			}
			while (ndx != 1); 
			
			return m_Tracks;
		}

		/// <summary>
		/// Called by the constructor and by each watchdog poll. The PVT packets that follow reach
		/// PositionUpdate through the packet handler.
		/// </summary>
		public void RequestPVTData()
		{
			CommandDataPacket cDataPacket = new CommandDataPacket( 
				CommandIDTable.Commands.Start_Pvt_Data); 

			if (!m_Link.SendPacket(cDataPacket, RequestTimeoutMsecs))
			{
				throw new ACKNotReceivedException();
			}
		}

		private  GarminDeviceInfo GetDeviceInfo()
		{
			ProductRequestPacket productRequestPacket = new ProductRequestPacket();
			
			// An unacknowledged request throws, and the watchdog treats that as a disconnect.
			if (!m_Link.SendPacket(productRequestPacket, RequestTimeoutMsecs, 0))
			{
				throw new ACKNotReceivedException();
			}

			if (!m_UpdateEvents.ProductDataUpdate.WaitOne(RequestTimeoutMsecs, true))
			{
				throw new DeviceInfoNotAvailableException();
			}
		
			// Failure on this should not prevent other functions from operating
			// However, the other protocols will not be supported. 
			m_UpdateEvents.ProtocolArrayUpdate.WaitOne(RequestTimeoutMsecs, true);
			
			// Should always have a valid DeviceInfo object if connected
			if (m_DeviceInfo == null)
			{
				throw new DeviceInfoNotAvailableException();
			}
			
			return this.m_DeviceInfo;		
		}

		/// <summary>
		/// Depends on m_DeviceInfo, which a successful constructor guarantees is set.
		/// </summary>
		public override GPSInfo GetGPSInfo()
		{
			return m_DeviceInfo.ToGPSInfo();
		} 

		protected override void Dispose(bool disposing)
		{
			// The serial port is closed only on the first call; later calls do nothing. The
			// watchdog stops polling and no more packets are handled.
			if (!m_disposed)
			{
				if (ConnectionTimer != null)
					ConnectionTimer.Stop();
				// Removing a handler with a new delegate works because delegates compare equal
				// when their target and method match.
				m_Link.OnPacketReceived -= new Link.OnPacketReceivedHandler(this.OnPacketReceived);
				m_Link.m_GarminSerial.SerialPort.Close();
			}

			m_disposed = true;
		}

		/// <summary>
		/// Writes directly to the port, past the link layer, and returns what the port's write
		/// returns.
		/// </summary>
		public override int WriteRawBinaryToGPS(byte[] WriteBuffer)
		{
			return m_Link.m_GarminSerial.SerialPort.WriteBinary(WriteBuffer);
		}

		public override bool IsPortOpen
		{
			get
			{
				// The port counts as open while its handle is non-zero.
				return (m_Link.m_GarminSerial.SerialPort.m_hCom 
					!= IntPtr.Zero? true:false); 
			}
		}

		public override string PortName
		{
			get
			{
				return m_Link.m_GarminSerial.SerialPort.m_strPortName;
			}
		}

		public override bool IsGPSConnected
		{
			get
			{
				return m_GPSConnected; 
			}
		}

		#region WAYPOINT-TRANSFER METHODS

		public override WaypointCollection GetAllWaypoints()
		{
			// Returns a clone, not the collection the packet handler keeps filling.
			return TransferWaypointsFromGPS().Clone(); 
		}

		public override void AddWaypoint(Waypoint wpt)
		{
			TransferWaypointToGPS(wpt); 
		}

		#endregion

		#region ROUTE-TRANSFER METHODS

		public override RouteCollection GetAllRoutes()
		{
			// Returns a clone, not the collection the packet handler keeps filling.
			return TransferRoutesFromGPS().Clone(); 
		}

		public override void AddRoute(Route route)
		{
			TransferRouteToGPS(route);
		}

		#endregion

		#region TRACK-TRANSFER METHODS

		public override TrackCollection GetAllTracks()
		{
			// Returns a clone, not the collection the packet handler keeps filling.
			return TransferTracksFromGPS().Clone(); 
		}

		public override void AddTrack(Track track)
		{
			TransferTrackToGPS(track);
		}

		#endregion

	}
}
