using System;
using System.Windows.Forms;

using PelnoTia.GPSToolKit.Collections;
using PelnoTia.GPSToolKit.Exceptions;

namespace PelnoTia.GPSToolKit
{
	/// <summary>
	/// Base of the devices a GPS is reached through. It holds the handlers and the latest data,
	/// and raises the events; each protocol overrides what it can serve.
	/// </summary>
	internal abstract class GPSDevice : IDisposable
	{
		protected PositionUpdateHandler m_PositionUpdateHandler;
		protected GPSConnectedHandler m_GPSConnectedHandler;
		protected GPSDisconnectedHandler m_GPSDisconnectedHandler;
		protected RawDataReceivedHandler m_RawDataReceivedHandler;
		protected int m_BaudRate;
		protected bool m_GPSConnected = false;
		protected PVTData m_PVT = new PVTData();
		protected bool m_disposed = false;

		///<summary>Raises GPSConnected.</summary>
		protected void OnGPSConnected()
		{
			RaiseEvent(m_GPSConnectedHandler, new EventArgs());
		}
		///<summary>Raises GPSDisconnected.</summary>
		protected void OnGPSDisconnected()
		{
			RaiseEvent(m_GPSDisconnectedHandler, new EventArgs());
		}
		///<summary>Raises PositionUpdate.</summary>
		protected void OnPositionUpdate(PositionUpdateEventArgs e)
		{
			RaiseEvent(m_PositionUpdateHandler, e);
		}
		///<summary>Raises RawDataReceived with the bytes of a packet or sentence.</summary>
		protected void OnRawDataReceived(byte[] RawData)
		{
			RaiseEvent(m_RawDataReceivedHandler, RawData);
		}
		///<summary>
		///Calls each handler of the event. A handler on a Windows Forms control runs on the control's
		///thread; an exception in a handler comes back as an EventHandlerException.
		///</summary>
		protected void RaiseEvent(Delegate Handler, object e)
		{
			if (Handler == null)
			{
				return;
			}
			object[] parameters = new object[2];
			parameters[0] = this;
			parameters[1] = e;
			try
			{
				foreach (Delegate d in Handler.GetInvocationList())
				{
					if (d.Target != null && d.Target.GetType().IsSubclassOf(typeof(Control)))
					{
						((Control)d.Target).BeginInvoke(d, parameters);
					}
					else
					{
						d.DynamicInvoke(parameters);
					}
				}
			}
			catch (System.Reflection.TargetInvocationException ex)
			{
				throw new EventHandlerException(ex.InnerException.Message, ex.InnerException);
			}
		}

		///<summary>Switches the GPS off.</summary>
		public virtual void ShutOffGPS()
		{
			throw new NotSupportedException();
		}
		///<summary>Gets the product ID, software version and description of the GPS.</summary>
		public virtual GPSInfo GetGPSInfo()
		{
			throw new NotSupportedException();
		}
		///<summary>Closes the device.</summary>
		public void Dispose()
		{
			Dispose(true);
		}
		///<summary>Closes the port or file the device reads.</summary>
		protected abstract void Dispose(bool disposing);
		///<summary>Writes raw bytes to the GPS.</summary>
		///<returns>The number of bytes written.</returns>
		public virtual int WriteRawBinaryToGPS(byte[] WriteBuffer)
		{
			throw new NotSupportedException();
		}
		///<summary>Indicates whether the port is open.</summary>
		public abstract bool IsPortOpen { get; }
		///<summary>Gets the name of the port.</summary>
		public abstract string PortName { get; }
		///<summary>Indicates whether the GPS is connected.</summary>
		public abstract bool IsGPSConnected { get; }
		///<summary>Gets the navigation data the GPS reports.</summary>
		public virtual NavData NavData
		{
			get
			{
				throw new NotSupportedException();
			}
		}
		///<summary>Downloads the waypoints of the GPS.</summary>
		public virtual WaypointCollection GetAllWaypoints()
		{
			throw new NotSupportedException();
		}
		///<summary>Uploads a waypoint to the GPS.</summary>
		public virtual void AddWaypoint(Waypoint wpt)
		{
			throw new NotSupportedException();
		}
		///<summary>Downloads the routes of the GPS.</summary>
		public virtual RouteCollection GetAllRoutes()
		{
			throw new NotSupportedException();
		}
		///<summary>Uploads a route to the GPS.</summary>
		public virtual void AddRoute(Route route)
		{
			throw new NotSupportedException();
		}
		///<summary>Downloads the tracks of the GPS.</summary>
		public virtual TrackCollection GetAllTracks()
		{
			throw new NotSupportedException();
		}
		///<summary>Uploads a track to the GPS.</summary>
		public virtual void AddTrack(Track track)
		{
			throw new NotSupportedException();
		}
	}
}
