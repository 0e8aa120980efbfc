/*
 * Decodes one fixed-layout failure record from raw bytes and renders it as the semicolon-separated
 * strings of the service protocol. The constructor reads each field at a fixed offset and hands
 * the three timestamps to RtcTimestamp as 10-byte slices. The four formatting methods differ only
 * in which fields they emit.
 */
using System;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	public struct Failure
	{
		public uint Id;
		public uint OccurHours;
		public uint AckHours;
		public uint ClearHours;
		public RtcTimestamp OccurTime;
		public RtcTimestamp AckTime;
		public RtcTimestamp ClearTime;
		public uint Count;
		public uint Data;
		public ushort Status;

		/// <summary>
		/// Layout: uints at 0, 4, 8 and 12, three 10-byte timestamps at 16, 26 and 36, Count at 46,
		/// Data at 50 and a ushort Status at 54, so the array must hold at least 56 bytes or
		/// BitConverter throws; byte order follows BitConverter on this machine.
		/// </summary>
		public Failure(byte[] bytes)
		{
			this.Id = BitConverter.ToUInt32(bytes, 0);
			this.OccurHours = BitConverter.ToUInt32(bytes, 4);
			this.AckHours = BitConverter.ToUInt32(bytes, 8);
			this.ClearHours = BitConverter.ToUInt32(bytes, 12);

			//Occur Time
			byte[] occurTimeBytes = new byte[10];
			System.Buffer.BlockCopy(bytes, 16, occurTimeBytes, 0, occurTimeBytes.Length);
			this.OccurTime = new RtcTimestamp(occurTimeBytes);

			//Ack Time
			byte[] ackTimeBytes = new byte[10];
			System.Buffer.BlockCopy(bytes, 26, ackTimeBytes, 0, ackTimeBytes.Length);
			this.AckTime = new RtcTimestamp(ackTimeBytes);

			//Clear Time
			byte[] clearTimeBytes = new byte[10];
			System.Buffer.BlockCopy(bytes, 36, clearTimeBytes, 0, clearTimeBytes.Length);
			this.ClearTime = new RtcTimestamp(clearTimeBytes);
			
			this.Count = BitConverter.ToUInt32(bytes, 46);
			this.Data = BitConverter.ToUInt32(bytes, 50);
			this.Status = BitConverter.ToUInt16(bytes, 54);
		}

		public string ToServiceProtocolFailureLog()
		{
			// Six fields, the last always the literal 0; the hour counters and Data are not
			// included.
			return string.Format("{0};{1};{2};{3};{4};{5}",
								Id, OccurTime.ToServiceProtocolTimestamp(), AckTime.ToServiceProtocolTimestamp(), ClearTime.ToServiceProtocolTimestamp(), Count, 0);
		}

		public string ToServiceProtocolFailureLogFull()
		{
			return string.Format("{0};{1};{2};{3};{4};{5};{6};{7};{8}", 
                                 Id, OccurHours, AckHours, ClearHours, OccurTime.ToServiceProtocolTimestamp(), AckTime.ToServiceProtocolTimestamp(), ClearTime.ToServiceProtocolTimestamp(), Count, 0);
		}

		public string ToServiceProtocolFailureState()
		{
			return string.Format("{0};{1};{2};{3}", OccurTime.ToServiceProtocolTimestamp(), AckTime.ToServiceProtocolTimestamp(), ClearTime.ToServiceProtocolTimestamp(), Count);
		}

		public string ToServiceProtocolFailureStateFull()
		{
			// Same nine fields as the full log form, except that the Id is replaced by the bit
			// index derived from Status.
			return string.Format("{0};{1};{2};{3};{4};{5};{6};{7};{8}", 
                                 FailureStateServiceProtocol, OccurHours, AckHours, ClearHours, OccurTime.ToServiceProtocolTimestamp(), AckTime.ToServiceProtocolTimestamp(), ClearTime.ToServiceProtocolTimestamp(), Count, 0);
		}

		private int FailureStateServiceProtocol
		{
			get
			{
				// Truncates the base-2 logarithm of Status, giving the index of its highest set
				// bit, e.g. Status 4 gives 2 and Status 6 also gives 2.
				return (int)Math.Log(Status, 2);
			}
		}
	}
}
