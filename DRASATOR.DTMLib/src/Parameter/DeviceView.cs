/*
 * Parameter view bound to one sub-device. It holds the description XML text, firmware version and
 * DDF version that loading fills in, alarm and warning enumerations, and an optional binary
 * bundle. The sub-device is fixed by the constructor and has no setter.
 */
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.DTMLib.DeviceTypes;

namespace DRASATOR.DTMLib.Parameter
{
	public class DeviceView : ParameterView
	{
		/// <summary>
		/// Starts empty; the description manager stores the full XML text here before parsing.
		/// </summary>
		private string mDeviceXML = "";

		private string mDeviceFirmwareVersion = "";
		/// <summary>
		/// Stays -1 until a DDF version is assigned.
		/// </summary>
		private int mDDFVersion = -1;
		private DRASATORSubDevice mSubDevice = null;
		private Enumeration mAlarms = new Enumeration();
		private Enumeration mWarnings = new Enumeration();

		/// <summary>
		/// Always visible, whatever the view holds.
		/// </summary>
		public override bool Visible
		{
			get { return true; }
		}

		public string DeviceXML
		{
			get { return mDeviceXML; }
			set { mDeviceXML = value; }
		}

		public string DeviceFirmwareVersion
		{
			get { return mDeviceFirmwareVersion; }
			set { mDeviceFirmwareVersion = value; }
		}

		public int DDFVersion
		{
			get
			{
				return mDDFVersion;
			}
			set
			{
				mDDFVersion = value;
			}
		}

		public DRASATORSubDevice SubDevice
		{
			get
			{
				return mSubDevice;
			}
		}

		public DeviceView(DRASATORSubDevice dev, string name, Label label, Label ident) : base(name, label, ident)
		{
			mSubDevice = dev;
		}

		/// <summary>Parameter, unit and help binaries of the sub-device (binary loaded devices).</summary>
		public DRASATOR.IDTMLib.BinaryLoading.DeviceBinary Binary { get; set; }

		public Enumeration Alarms
		{
			get { return mAlarms; }
			set { mAlarms = value; }
		}

		public Enumeration Warnings
		{
			get { return mWarnings; }
			set { mWarnings = value; }
		}
	}
}
