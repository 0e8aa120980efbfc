/*
 * Carries a finished transfer's identifier and upload and cyclic flags, either given directly or
 * copied from existing finished-transfer arguments.
 */
using System;
using Ixmetia.DTMKit.DeviceDescription;

namespace DRASATOR.DTMLib.Communication.CyclicUpdateManager
{
	public class CyclicUploadFinishedEventArgs : UpDownloadFinishedEventArgs
	{
		public CyclicUploadFinishedEventArgs(String uuid, Boolean isUpload, Boolean isCyclicalUpload) : base(uuid, isUpload, isCyclicalUpload)
		{
		}

		public CyclicUploadFinishedEventArgs(UpDownloadFinishedEventArgs args) : this(args.Uuid, args.IsUpload, args.IsCyclic)
		{
		}
	}
}
