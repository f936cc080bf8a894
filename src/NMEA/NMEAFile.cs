/*
 * Replays a file's bytes to subscribers one at a time on a background thread. ReadFile starts the
 * thread, which reads the whole stream into memory, raises DataReceived for each byte, then calls
 * the completion handler, marshalling it onto a control's thread when the handler belongs to a
 * Control. Dispose signals the thread to stop early and closes the stream.
 */
using System;
using System.Threading;
using System.IO;
using System.Windows.Forms;


namespace PelnoTia.GPSToolKit.NMEA
{
	/// <summary>
	/// Reads NMEA data from a file, byte by byte, on a background thread.
	/// </summary>
	internal class NMEAFile
	{
		/// <summary>
		/// Set by Dispose; the reading thread polls it before each byte and, once it is set,
		/// returns without calling the completion handler.
		/// </summary>
		private ManualResetEvent m_EndEventHandler = new ManualResetEvent(false);
		internal FileStream m_FileStream;
		private Thread m_EventMonitorThread;
		private GPSToolKit.FileCompleteHandler m_FileComplete;



		public class OnDataReceivedEventArgs
		{
			public byte ReadByte;
			public OnDataReceivedEventArgs(byte b)
			{
				ReadByte = b;
			}
		}

		public delegate void DataReceivedEventHandler(object sender, OnDataReceivedEventArgs e);
		public event DataReceivedEventHandler DataReceived;




		public NMEAFile(System.IO.FileStream fs, GPSToolKit.FileCompleteHandler FileComplete)
		{
			if (fs == null)
				return;
			
			m_FileComplete = FileComplete;
			m_FileStream = fs;
		}





		public void OnFileByteReceived(byte b)
		{
			if (DataReceived != null)
			{
				DataReceived(this, new OnDataReceivedEventArgs(b));
			}
		}


		public void ReadFile()
		{
			m_EndEventHandler = new ManualResetEvent(false);
			m_EventMonitorThread = new Thread(new ThreadStart(EventMonitor));
			// Background, so an unfinished read does not keep the process alive.
			m_EventMonitorThread.IsBackground = true;
			m_EventMonitorThread.Start();
		}


		private void EventMonitor()
		{
			byte[] contents = new byte[m_FileStream.Length];
			m_FileStream.Read(contents, 0, (int)m_FileStream.Length);

			foreach(byte b in contents)
			{
				//Stop if the file has been closed
				if (!m_EndEventHandler.WaitOne(0, true))
				{
					OnFileByteReceived(b);
				}
				else
				{
					return;
				}
			}

			OnFileComplete();
		}






		public void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_EndEventHandler.Set();
				m_FileStream.Close();
			}
		}
		
		
		protected void OnFileComplete()
		{
			try
			{
				if (m_FileComplete != null)
				{
					// Each subscriber is handled on its own, so a Control target gets a
					// BeginInvoke onto its UI thread while the rest run directly on the reader
					// thread.
					Delegate[] eventlist = m_FileComplete.GetInvocationList();

					foreach (Delegate d in eventlist)
					{
						GPSToolKit.FileCompleteHandler handler = (GPSToolKit.FileCompleteHandler)d;
						if (handler.Target != null &&
							handler.Target.GetType().IsSubclassOf(typeof(Control)))
						{
							//raise the event on the control's thread
							//to avoid cross threading
							object[] parameters = new object[2];
							parameters[0] = this;
							parameters[1] = new System.EventArgs();

							Control SyncObject = (Control)handler.Target;
							SyncObject.BeginInvoke(handler, parameters);
						}
						else
						{
							handler(this, new System.EventArgs());
						}
					}
				}
			}
			catch(Exception e)
			{
				// Any handler failure is rewrapped, keeping the original as the inner exception.
				throw new PelnoTia.GPSToolKit.Exceptions.EventHandlerException(e.Message, e);
			}
		}
	}
}
