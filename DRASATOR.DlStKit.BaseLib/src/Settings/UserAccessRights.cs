/*
 * Computes the effective NTFS rights that the current Windows user has on one file or folder. The
 * constructor creates an Allow/Deny pair for each FileSystemRights name. InitializeRights then
 * walks the access rules on the path and sets flags from rules that name the user's SID or one of
 * the user's group SIDs. Each Can property reads one pair and is true only when that right is
 * allowed and not denied. Setting Path resets and recomputes every pair. GetAllowedRights and
 * GetDeniedRights list the Can properties by reflection.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Security.Principal;
using System.Security.AccessControl;
using System.IO;
using System.Reflection;

namespace DRASATOR.DlStKit.BaseLib.Settings
{
    /// <summary>
    /// This class gets and sets the permissions a user has or should have on a file or 
    /// directory. It encapsulates both the inheritable and not-inheritable 
    /// permissions that a Windows FileSystem supports.
    /// </summary>
    public class UserAccessRights
    {
        /// <summary>
        /// Each Can property looks up pRights by the enum value's ToString name. The constructor
        /// added every name, so the lookup does not throw. Deny wins: a right granted by one rule
        /// and denied by another yields false.
        /// </summary>
        public bool CanAppendData
        {
            get
            {
                return !pRights[FileSystemRights.AppendData.ToString()].Deny && pRights[FileSystemRights.AppendData.ToString()].Allow;
            }
        }

        public bool CanChangePermissions
        {
            get
            {
                return !pRights[FileSystemRights.ChangePermissions.ToString()].Deny && pRights[FileSystemRights.ChangePermissions.ToString()].Allow;
            }
        }

        /// <summary>
        /// CreateDirectories has the same value as AppendData in FileSystemRights, so this reads
        /// the same pair as CanAppendData.
        /// </summary>
        public bool CanCreateDirectories
        {
            get
            {
                return !pRights[FileSystemRights.AppendData.ToString()].Deny && pRights[FileSystemRights.AppendData.ToString()].Allow;
            }
        }

        /// <summary>
        /// CreateFiles has the same value as WriteData, so this reads the WriteData pair.
        /// </summary>
        public bool CanCreateFiles
        {
            get
            {
                return !pRights[FileSystemRights.WriteData.ToString()].Deny && pRights[FileSystemRights.WriteData.ToString()].Allow;
            }
        }

        public bool CanDelete
        {
            get
            {
                return !pRights[FileSystemRights.Delete.ToString()].Deny && pRights[FileSystemRights.Delete.ToString()].Allow;
            }
        }

        public bool CanDeleteSubdirectoriesAndFiles
        {
            get
            {
                return !pRights[FileSystemRights.DeleteSubdirectoriesAndFiles.ToString()].Deny && pRights[FileSystemRights.DeleteSubdirectoriesAndFiles.ToString()].Allow;
            }
        }

        public bool CanExecuteFile
        {
            get
            {
                return !pRights[FileSystemRights.ExecuteFile.ToString()].Deny && pRights[FileSystemRights.ExecuteFile.ToString()].Allow;
            }
        }

        /// <summary>
        /// FullControl is set only when a single rule carries all of its bits (see Contains). The
        /// same bits spread over several rules still give false here.
        /// </summary>
        public bool CanFullControl
        {
            get
            {
                return !pRights[FileSystemRights.FullControl.ToString()].Deny && pRights[FileSystemRights.FullControl.ToString()].Allow;
            }
        }

        /// <summary>
        /// ListDirectory has the same value as ReadData, so this reads the ReadData pair.
        /// </summary>
        public bool CanListDirectory
        {
            get
            {
                return !pRights[FileSystemRights.ReadData.ToString()].Deny && pRights[FileSystemRights.ReadData.ToString()].Allow;
            }
        }

        public bool CanModify
        {
            get
            {
                return !pRights[FileSystemRights.Modify.ToString()].Deny && pRights[FileSystemRights.Modify.ToString()].Allow;
            }
        }

        /// <summary>
        /// Read combines ReadData, ReadExtendedAttributes, ReadAttributes and ReadPermissions. It
        /// is true only when one rule contains all four and no rule denies all four.
        /// </summary>
        public bool CanRead
        {
            get
            {
                return !pRights[FileSystemRights.Read.ToString()].Deny && pRights[FileSystemRights.Read.ToString()].Allow;
            }
        }

        public bool CanReadAndExecute
        {
            get
            {
                return !pRights[FileSystemRights.ReadAndExecute.ToString()].Deny && pRights[FileSystemRights.ReadAndExecute.ToString()].Allow;
            }
        }

        public bool CanReadAttributes
        {
            get
            {
                return !pRights[FileSystemRights.ReadAttributes.ToString()].Deny && pRights[FileSystemRights.ReadAttributes.ToString()].Allow;
            }
        }

        public bool CanReadData
        {
            get
            {
                return !pRights[FileSystemRights.ReadData.ToString()].Deny && pRights[FileSystemRights.ReadData.ToString()].Allow;
            }
        }

        public bool CanReadExtendedAttributes
        {
            get
            {
                return !pRights[FileSystemRights.ReadExtendedAttributes.ToString()].Deny && pRights[FileSystemRights.ReadExtendedAttributes.ToString()].Allow;
            }
        }

        public bool CanReadPermissions
        {
            get
            {
                return !pRights[FileSystemRights.ReadPermissions.ToString()].Deny && pRights[FileSystemRights.ReadPermissions.ToString()].Allow;
            }
        }

        public bool CanSynchronize
        {
            get
            {
                return !pRights[FileSystemRights.Synchronize.ToString()].Deny && pRights[FileSystemRights.Synchronize.ToString()].Allow;
            }
        }

        public bool CanTakeOwnership
        {
            get
            {
                return !pRights[FileSystemRights.TakeOwnership.ToString()].Deny && pRights[FileSystemRights.TakeOwnership.ToString()].Allow;
            }
        }

        /// <summary>
        /// Traverse has the same value as ExecuteFile, so this reads the ExecuteFile pair.
        /// </summary>
        public bool CanTraverse
        {
            get
            {
                return !pRights[FileSystemRights.ExecuteFile.ToString()].Deny && pRights[FileSystemRights.ExecuteFile.ToString()].Allow;
            }
        }

        public bool CanWrite
        {
            get
            {
                return !pRights[FileSystemRights.Write.ToString()].Deny && pRights[FileSystemRights.Write.ToString()].Allow;
            }
        }

        public bool CanWriteAttributes
        {
            get
            {
                return !pRights[FileSystemRights.WriteAttributes.ToString()].Deny && pRights[FileSystemRights.WriteAttributes.ToString()].Allow;
            }
        }

        public bool CanWriteData
        {
            get
            {
                return !pRights[FileSystemRights.WriteData.ToString()].Deny && pRights[FileSystemRights.WriteData.ToString()].Allow;
            }
        }

        public bool CanWriteExtendedAttributes
        {
            get
            {
                return !pRights[FileSystemRights.WriteExtendedAttributes.ToString()].Deny && pRights[FileSystemRights.WriteExtendedAttributes.ToString()].Allow;
            }
        }

        private FileInfo pFileInfo;
        /// <summary>
        /// Keyed by every FileSystemRights name. The values are mutable objects that are updated in
        /// place.
        /// </summary>
        private Dictionary<string, AccessRight> pRights;
        /// <summary>
        /// The identity of the process's current Windows user, taken once at construction. Changing
        /// Path keeps the same user.
        /// </summary>
        private WindowsIdentity pUser;

        /// <summary>
        /// Initializes a new instance of the UserAccessRights class with the folder or file to 
        /// check.
        /// </summary>
        /// <param name="path">folder or file path</param>
        public UserAccessRights(string path)
        {
            // A missing path throws DirectoryNotFoundException when it has no extension and
            // FileNotFoundException otherwise. A missing folder named "logs.old", for example, is
            // therefore reported as a missing file.
            if ((!File.Exists(path)) && (!Directory.Exists(path)))
            {
                if (string.IsNullOrEmpty(System.IO.Path.GetExtension(path)))
                {
                    throw new DirectoryNotFoundException();
                }

                throw new FileNotFoundException();
            }

            pFileInfo = new FileInfo(path);
            pUser = WindowsIdentity.GetCurrent();

            pRights = new Dictionary<string, AccessRight>();

            // Enum.GetNames also returns aliases, such as both ReadData and ListDirectory. Each
            // alias gets its own pair, and a rule sets every alias whose bits it contains, so
            // alias pairs stay in step.
            foreach (string right in Enum.GetNames(typeof(FileSystemRights)))
            {
                pRights.Add(right, new AccessRight());
            }

            this.InitializeRights();
        }

        /// <summary>
        /// Gets or sets the folder or file path
        /// </summary>
        public string Path
        {
            get
            {
                return pFileInfo.FullName;
            }
            set
            {
                // ResetRights must run before InitializeRights, because InitializeRights only ever
                // sets flags to true; without the reset, results for the old path would remain.
                pFileInfo = new FileInfo(value);
                this.ResetRights();
                this.InitializeRights();
            }
        }

        /// <summary>
        /// Retrieves whether this right is set by this ACE rule.
        /// </summary>
        /// <param name="right"></param>
        /// <param name="rule"></param>
        /// <returns></returns>
        private bool Contains(string right, FileSystemAccessRule rule)
        {
            // True only when every bit of the named right is present in the rule. For example, a
            // rule granting Modify contains Read, Write and Delete but not FullControl. A
            // composite right needs all its bits in a single rule.
            FileSystemRights fsr = (FileSystemRights)Enum.Parse(typeof(System.Security.AccessControl.FileSystemRights), right);
            return (fsr & rule.FileSystemRights) == fsr;
        }

        /// <summary>
        /// Retrieves a string of all Can-properties of this class with 
        /// rights on this folder or file information and returns True.
        /// </summary>
        /// <returns></returns>
        public string GetAllowedRights()
        {
            return GetRights(true);
        }

        /// <summary>
        /// Retrieves a string of all Can-properties of this class with
        /// no rights on this folder or file information and returns False.
        /// </summary>
        /// <returns></returns>
        public string GetDeniedRights()
        {
            return GetRights(false);
        }

        /// <summary>
        /// Retrieves a string of all Can-properties of this class
        /// </summary>
        /// <param name="rightState">Gets either allowed or denied versions.</param>
        /// <returns></returns>
        private string GetRights(bool rightState)
        {
            StringBuilder rights = new StringBuilder();
            // Walks the public properties whose names start with "Can". Each value is a bool, so
            // its string always parses, and the prefix is cut off: CanRead being true gives
            // "Read". The order is whatever reflection returns.
            foreach (object member in (this.GetType()).GetProperties())
            {
                PropertyInfo prop = member as PropertyInfo;
                if (prop.Name.StartsWith("Can") && prop.CanRead)
                {
                    string right = prop.GetValue(this, null).ToString();
                    bool result = false;
                    if (bool.TryParse(right, out result))
                    {
                        if (result == rightState)
                            rights.Append(prop.Name.Substring(3) + "; ");
                    }
                }
            }

            // Removes the trailing "; ", so "Read; Write; " becomes "Read; Write". An empty result
            // stays empty.
            if (rights.Length > 2)
                rights.Remove(rights.Length - 2, 2);

            return rights.ToString();
        }

        /// <summary>
        /// Inititializes the rights of this current user.
        /// </summary>
        private void InitializeRights()
        {
            // Without a user SID, every flag stays false.
            if (pUser.User == null)
                return;

            if (String.IsNullOrEmpty(this.Path))
            {
                this.ResetRights();
                return;
            }
            FileSecurity security = pFileInfo.GetAccessControl();

            // Includes both explicit and inherited rules, and returns the identities as SIDs so
            // they can be compared directly with the user's SID and the group SIDs.
            AuthorizationRuleCollection aclRules = security.GetAccessRules(true, true, typeof(SecurityIdentifier));

            for (int i = 0; i <= aclRules.Count - 1; i++)
            {
                FileSystemAccessRule fileRule = (FileSystemAccessRule)aclRules[i];

                // Rules for the user's own SID are applied first. The group pass below adds to the
                // same flags, and neither pass ever clears a flag.
                if (pUser.User.Equals(fileRule.IdentityReference))
                {
                    foreach (string right in Enum.GetNames(typeof(FileSystemRights)))
                    {
                        if (this.Contains(right, fileRule))
                        {
                            if (AccessControlType.Deny == fileRule.AccessControlType)
                            {
                                pRights[right].Deny = true;
                            }
                            else
                            {
                                pRights[right].Allow = true;
                            }
                        }
                    }
                }
            }

            // Groups holds the group SIDs from the user's token. A deny rule for any of these
            // groups marks the right as denied even when the user's own SID is allowed.
            IdentityReferenceCollection groups = pUser.Groups;
            for (int i = 0; i <= groups.Count - 1; i++)
            {
                for (int j = 0; j <= aclRules.Count - 1; j++)
                {
                    FileSystemAccessRule fileRule = (FileSystemAccessRule)aclRules[j];

                    if (groups[i].Equals(fileRule.IdentityReference))
                    {
                        foreach (string right in Enum.GetNames(typeof(FileSystemRights)))
                        {
                            if (this.Contains(right, fileRule))
                            {
                                if (AccessControlType.Deny == fileRule.AccessControlType)
                                {
                                    pRights[right].Deny = true;
                                }
                                else
                                {
                                    pRights[right].Allow = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets rights dictionary.
        /// </summary>
        private void ResetRights()
        {
            foreach (KeyValuePair<string, AccessRight> pair in pRights)
            {
                // AccessRight is a class, so changing ar changes the object stored in the
                // dictionary. Only the values change, never the dictionary itself, so the
                // enumeration stays valid.
                KeyValuePair<string, AccessRight> p = pair;
                AccessRight ar = p.Value;
                ar.Allow = false;
                ar.Deny = false;
            }
        }

        /// <summary>
        /// Represents an allow state to an access right and 
        /// a deny version.
        /// </summary>
        private class AccessRight
        {
            /// <summary>
            /// The two flags are independent, so a right can be both allowed and denied at once.
            /// The Can properties treat that case as denied.
            /// </summary>
            public bool Deny
            {
                get { return pDeny; }
                set { pDeny = value; }
            }

            public bool Allow
            {
                get { return pAllow; }
                set { pAllow = value; }
            }

            private bool pAllow;
            private bool pDeny;
        }
    }
}
