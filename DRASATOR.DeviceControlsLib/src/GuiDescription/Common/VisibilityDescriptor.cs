using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.FDT;
using DRASATOR.DTMLib.Parameter;
using IAccessRights = Ixmetia.DTMKit.DeviceDescription.IAccessRights;


namespace DRASATOR.DeviceControlsLib.GuiDescription.Common {

    /// <summary>
    /// Decides whether a GUI element is shown, by online or offline state, parameter dependencies
    /// and the user's read rights.
    /// </summary>
    [DataContract(Namespace = "")] public class VisibilityDescriptor {
        #region Constructor
        public VisibilityDescriptor() {
            DependencyGuiParameterDescription = new List<DependencyGuiParameterDescriptor>();
        }
        #endregion Constructor

        ///<remarks> Container is initialized with new in constructor. Deserialization does not run the constructor, so it is null when the element DependencyGuiParameterDescription is unset in the xml-file.</remarks>
        [DataMember] public List<DependencyGuiParameterDescriptor> DependencyGuiParameterDescription { get; private set; }

        [DataMember] public UserRightsDescriptor UserRightsDescription { get; set; }
        /// <summary> If the elements is not set in the xml-file it is null, else it is bool.</summary>
        [DataMember] public bool? IsAvailableWhenOnline { get; set; }
        /// <summary> If the element is not set in the xml-file it is null, else it is bool.</summary>
        [DataMember] public bool? IsAvailableWhenOffline { get; set; }

        #region Public methods

        /// <summary>
        /// An empty or missing dependency list yields true, because All over no elements is true.
        /// </summary>
        public bool CheckDependencyGuiParameter()
        {
            return DependencyGuiParameterDescription == null
                || DependencyGuiParameterDescription.All(dependencyGuiParameterDescriptor => dependencyGuiParameterDescriptor.Check());
        }

        /// <summary>
        /// A missing rights description or missing read rights means access is granted without
        /// checking the user.
        /// </summary>
        public bool CheckUserReadRights(IAccessRights userRights)
        {
            return UserRightsDescription == null
                || UserRightsDescription.ReadRights == null
                || CheckUserRights(MapDescriptorAccessRightsToDtmAccessRights(false), userRights);
        }

        /// <summary>
        /// Takes the concrete AccessRights type, unlike the read check, which takes the interface.
        /// </summary>
        public bool CheckUserWriteRights(AccessRights userRights)
        {
            return UserRightsDescription == null
                || UserRightsDescription.WriteRights == null
                || CheckUserRights(MapDescriptorAccessRightsToDtmAccessRights(true), userRights);
        }

        private bool CheckUserRights(IAccessRights requiredUserRights, IAccessRights currentUserRights)
        {
            return requiredUserRights.Check(currentUserRights);
        }

        /// <summary>
        /// Only called after the callers have checked that UserRightsDescription and the chosen
        /// rights are non-null.
        /// </summary>
        private IAccessRights MapDescriptorAccessRightsToDtmAccessRights(bool mapWriteRights)
        {
            AccessRightsDescriptor accessRightsDescriptor = null;
            if (mapWriteRights)
            {
                accessRightsDescriptor = UserRightsDescription.WriteRights;
            }
            else
            {
                accessRightsDescriptor = UserRightsDescription.ReadRights;
            }
            return new DRASATORAccessRights(accessRightsDescriptor.AccessLevel);
        }

        /// <summary>
        /// Checks run in order: the availability for the current state, then dependencies, then
        /// read rights. Write rights are not part of this check.
        /// </summary>
        public bool CheckAll(bool isOnline, IAccessRights userRights)
        {
            if (isOnline)
            {
                if (!CheckIsAvailableWhenOnline(isOnline))
                {
                    return false;
                }
            }
            else
            {
                if (!CheckIsAvailableWhenOffline(isOnline))
                {
                    return false;
                }
            }

            return CheckDependencyGuiParameter() && CheckUserReadRights(userRights);
        }
        /// <summary>
        /// With IsAvailableWhenOnline = false, an online call fails. Used only when online, so a
        /// false value hides the element online.
        /// </summary>
        public bool CheckIsAvailableWhenOnline(bool isOnline)
        {
            if (IsAvailableWhenOnline.HasValue)
            {
                if (IsAvailableWhenOnline.Value != isOnline)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// The comparison is inverted: IsAvailableWhenOffline = true passes only when isOnline is
        /// false, and false passes only when online.
        /// </summary>
        public bool CheckIsAvailableWhenOffline(bool isOnline)
        {
            if (IsAvailableWhenOffline.HasValue)
            {
                if (IsAvailableWhenOffline.Value == isOnline)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion Public methods
    }
}
