using System.IO;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using AccessRights = Ixmetia.IDTMKitRemote.AccessRights;

namespace DRASATOR.HartLib
{
    /// <summary>
    /// Function list of the HART DTMs: the standard functions plus the service login.
    /// </summary>
    public abstract class Functions : DRASATOR.DTMLib.StandardFunctions
    {
        protected Functions(DTMBObase bo) : base(bo)
        {
        }

        protected abstract string OCXProgIdLogin { get; }

        protected abstract string OCXProgIDTrendView { get; }

        /// <summary>
        /// A HART device gets no firmware through its DTM.
        /// </summary>
        protected override FirmwareZipfileManager FirmwareZipfileManager
        {
            get { return null; }
        }

        protected override FileInfo XmlFunctionsFileInfo
        {
            get { return ((DRASATOR.LevelControlLib.DTMBO)mBO).Settings.DtmFileSettings.FunctionsFile; }
        }

        public override bool OnSetDevice(DTMDeviceType devicetype)
        {
            base.OnSetDevice(devicetype);

            base.List.Add(new Function(Localization)
            {
                HasGUI = true,
                Name = "Login",
                FunctionId = (int)FunctionIds.Login,
                IsStandard = false,
                Label = { Text = { ResourceID = DRASATOR.DTMLib.Config.DefaultResource + "LBL_FUNCTIONS_LOGIN" } },
                Rights = new DRASATORAccessRights(AccessRights.All),
                OCXProgId = OCXProgIdLogin,
                ApplicationId = ApplicationID.fdtConfiguration
            });
            return true;
        }

        /// <summary>
        /// Checks the service password of the login control. The service password is not part of
        /// this source tree, so no entry is accepted.
        /// </summary>
        public bool CheckLoginPW(string password)
        {
            return false;
        }
    }
}
