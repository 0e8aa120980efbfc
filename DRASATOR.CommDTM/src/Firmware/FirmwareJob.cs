/*
 * Defines the argument type for info messages and an abstract factory that turns firmware or
 * binary update requests into arrays of FirmwareJob objects. The public Create methods pass their
 * arguments unchanged to abstract On... hooks that subclasses implement. Subclasses also supply
 * OnCreateFileDownloadJob, which CreateFileDownloadJobs calls once per chunk when it splits a byte
 * array into frames. Messages such as file-open errors reach subscribers through the Info event,
 * which OnInfo raises.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Collections;

using DRASATOR.PumpDriveLib;
using DRASATOR.PumpDriveLib.Devices.Fieldbus;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.IDTMLib.Firmware;
using Ixmetia.Common.Localization;

namespace DRASATOR.CommDTM.Firmware
{
	public delegate void InfoEventhandler(object sender, InfoEventArgs args);

  /// <summary>
  /// Holds a message and two flags that are set only by the constructor and are read-only
  /// afterwards.
  /// </summary>
  public class InfoEventArgs : EventArgs
  {
    private bool mIsError;
    private bool mDisplayAsOnError;
    private string mMessage = "";

    public InfoEventArgs( string message, bool isError, bool displayAsOnError )
    {
      mMessage = message;
      mIsError = isError;
      mDisplayAsOnError = displayAsOnError;
    } // InfoEventArgs( string message, bool isError, bool displayAsOnError )

    public string Message
    {
      get { return mMessage; }
    } // Message

    public bool IsError
    {
      get { return mIsError; }
    } // IsError

    public bool DisplayAsOnError
    {
      get { return mDisplayAsOnError; }
    } // DisplayAsOnError

  } // class InfoEventArgs

  public abstract class FirmwareJobFactory
  {
    public event InfoEventhandler Info;

    /// <summary>
    /// Short form of the overload below, with displayAsOnError set to false.
    /// </summary>
    protected virtual void OnInfo( string message, bool isError )
    {
      OnInfo( message, isError, false );
    } // OnInfo

    protected virtual void OnInfo( string message, bool isError, bool displayAsOnError )
    {
    	// When nothing has subscribed to Info, the message is dropped and nothing is raised.
    	if ( Info != null )
      {
    		Info( this, new InfoEventArgs( message, isError, displayAsOnError ) );
    	} // if ( Info != null )
    } // OnInfo

    protected FirmwareJobFactory( ILocalizationManager localization )
    {
      // A null manager is rejected here, so subclasses can use Localization without checking it.
      Localization = localization ?? throw new ArgumentNullException( nameof( localization ) );
    } // FirmwareJobFactory

    protected ILocalizationManager Localization { get; }

    public FirmwareJob[] CreateFirmwareJobsForFirmwareUpdate( int busId, DRASATOR.DTMLib.Communication.SerialNumber serialNumber, string description,
      DTMFirmware firmwareInformation, int firmwareDownloadPacketSize )
    {
      return OnCreateFirmwareJobsForFirmwareUpdate( busId, serialNumber, description, firmwareInformation, firmwareDownloadPacketSize );
    } // CreateFirmwareJobsForFirmwareUpdate

    protected abstract FirmwareJob[] OnCreateFirmwareJobsForFirmwareUpdate( int busId, DRASATOR.DTMLib.Communication.SerialNumber serialNumber, string description,
      DTMFirmware firmwareInformation, int firmwareDownloadPacketSize );

    public FirmwareJob[] CreateFirmwareJobsForBinaryUpdate( DRASATOR.IDTMLib.Firmware.BinaryFileType binaryFileType, int busId, DRASATOR.DTMLib.Communication.SerialNumber serialNumber, string description,
      DTMFirmware firmwareInformation, bool doReset, int waitSecondsAfterReset)
    {
      return OnCreateFirmwareJobsForBinaryUpdate( binaryFileType, busId, serialNumber, description, firmwareInformation, doReset, waitSecondsAfterReset );
    } // CreateFirmwareJobsForBinaryUpdate

    protected abstract FirmwareJob[] OnCreateFirmwareJobsForBinaryUpdate( DRASATOR.IDTMLib.Firmware.BinaryFileType binaryFileType, int busId, DRASATOR.DTMLib.Communication.SerialNumber serialNumber, string description, DTMFirmware firmwareInformation, bool doReset, int waitSecondsAfterReset);

  		/// <summary>
  		/// Splits data into chunks of at most Settings.MaxDownloadBytes bytes and makes one job per
  		/// chunk through OnCreateFileDownloadJob. If data is empty, no job is made and an empty
  		/// array comes back.
  		/// </summary>
  		protected FirmwareJob[] CreateFileDownloadJobs(string filename, string description, int address, SerialNumber addressIsSerialNumber, byte[] data, int baseCounter, bool lastone, bool isFirmwareUpdate)
		{
		ArrayList result = new ArrayList();
		int maxBytesPerFrame = DRASATOR.PumpDriveLib.Devices.Fieldbus.Settings.MaxDownloadBytes;
		uint downloaded = 0;
		byte[] frame;
		int pos, b;
		int eof_flag=1; //1 = no EOF; 0 = EOF;
		uint d;
		
		
		// downloaded is the offset of the next chunk. For example, with a limit of 128, 300 bytes
		// give chunks of 128, 128 and 44 bytes.
		while(downloaded<data.Length)
			{
			d = (uint)data.Length-downloaded;
			if ( d > maxBytesPerFrame ) d = (uint)maxBytesPerFrame;
			// The frame has room for a length field, one flag byte and d data bytes.
			frame = new byte[3 + d];
			for(int i=0; i<frame.Length; i++) frame[i] = 0;
			pos=0;
			// The length value is d+1 because it counts the flag byte as well as the data.
			IOFrame.Add(frame,ref pos,(UInt16)(d+1));
			// Only the final chunk, and only when lastone is true, gets flag 0. Every other frame
			// gets 1, so a caller sending several files passes lastone only for the last one.
			if ( ( downloaded + d >= data.Length ) && (lastone) ){
			eof_flag=0;
			}else{
			eof_flag=1;
			}
			frame[pos++]=(byte)(eof_flag);	
			for(b=0; b<d; b++) frame[pos++] = data[downloaded+b];

				DRASATOR.DTMLib.Firmware.FirmwareJob job = OnCreateFileDownloadJob(frame, filename, description, address, addressIsSerialNumber, isFirmwareUpdate);
				// Der counter in der Beschreibung ist falsch (inkrementiert pro ALLE 2 bytes .. )
				job.Description = job.Description + ":" +(baseCounter+downloaded/2).ToString("X");

			// The offset moves on only after the description suffix has been built. That suffix
			// uses the offset of the current chunk, so with baseCounter 0 the second 128-byte
			// chunk shows 40.
			downloaded += d;
			result.Add(job);
			}
		if (result.Count == 0)
			return new DRASATOR.DTMLib.Firmware.FirmwareJob[]{};
		return (DRASATOR.DTMLib.Firmware.FirmwareJob[])result.ToArray(typeof(DRASATOR.DTMLib.Firmware.FirmwareJob));
		}
		protected abstract DRASATOR.DTMLib.Firmware.FirmwareJob OnCreateFileDownloadJob( byte[] frame, string filename, string description, int address, SerialNumber addressIsSerialNumber, bool isFirmwareUpdate);
		
	  /// <summary>
	  /// Every open failure is caught and reported as an error through Info. The caller then gets
	  /// null and must check for it.
	  /// </summary>
	  protected StreamReader OpenFile( string fnm )
	  {
			StreamReader reader;
		try{
			reader = new StreamReader(fnm);
			}
		catch{
			OnInfo(fnm+": can't open", true);
			reader = null;
			}
	  return reader;
    } // OpenFile

	} // class FirmwareJobFactory

} // DRASATOR.CommDTM.Firmware
