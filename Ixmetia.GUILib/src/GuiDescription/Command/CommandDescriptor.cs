/*
 * Serializable description of one command, naming its handler type and flags. Equality over these
 * fields lets MenuBuilder reuse one handler for several controls.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Ixmetia.GUILib.GuiDescription.Command
{
    [DataContract(Namespace = "")]
    public class CommandDescriptor : Common.Descriptor
    {
        public CommandDescriptor()
        {
           // Only instances constructed in code start with an empty list. DataContractSerializer
           // does not run constructors, so after deserialization Parameters is null unless the
           // data holds it.
           Parameters = new List<object>();
        }

        [DataMember]
        public string Handler { get; set; }

        [DataMember]
        public bool RequiresOnline { get; set; }

        [DataMember]
        public bool IsDefaultCommand { get; set; }

        [DataMember]
        public List<object> Parameters { get; set; }

        [DataMember]
        public bool DoCheckIfExecutionIsAllowed { get; set; }

        [DataMember]
        public GUILib.Common.AccessRightsDescriptor RequiredReadLevel { get; set; }

        /// <summary>
        /// Compares Handler and the three flags and ignores RequiredReadLevel and
        /// LanguageDescription. A null or non-CommandDescriptor argument throws
        /// InvalidCastException instead of returning false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var cmd = obj as CommandDescriptor;
            if (cmd != null)
            {
                if (cmd.Handler != Handler)
                    return false;

                if (cmd.RequiresOnline != RequiresOnline)
                    return false;

                if (cmd.IsDefaultCommand != IsDefaultCommand)
                    return false;

                if(cmd.DoCheckIfExecutionIsAllowed != DoCheckIfExecutionIsAllowed)
                    return false;

                if (Parameters != null)
                {
                    // Only positions in this instance's list are walked, so extra trailing
                    // parameters on obj do not matter, and parameters not of type int, string or
                    // bool are skipped: [5, x] equals [5, y, 7] for any other-typed x and y.
                    for (int i = 0; i < Parameters.Count; i++)
                    {
                        var o = Parameters[i];
                        if (typeof (int) == o.GetType() || typeof (string) == o.GetType() || typeof (bool) == o.GetType())
                        {
                            // A compared position that is missing on obj makes the descriptors unequal.
                            if (cmd.Parameters == null || i >= cmd.Parameters.Count || !Equals(cmd.Parameters[i], o))
                                return false;
                        }
                    }
                }
            }
            else
                throw new System.InvalidCastException();

            return true;
        }

        public override int GetHashCode()
        {
            int hashCode = 328474118;
            // Parameters contributes by list reference, not by contents, and a null Handler adds
            // 0.
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Handler);
            hashCode = hashCode * -1521134295 + RequiresOnline.GetHashCode();
            hashCode = hashCode * -1521134295 + IsDefaultCommand.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<List<object>>.Default.GetHashCode(Parameters);
            hashCode = hashCode * -1521134295 + DoCheckIfExecutionIsAllowed.GetHashCode();
            return hashCode;
        }
    }
}
