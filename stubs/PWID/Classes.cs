// Stand-in for the frame application's plug-in API (PWID.Classes): menu items, protocols and error descriptors.
using System;
using System.Drawing;
using PWID.Enumerations;

namespace PWID.Classes
{
    public class QuaneVelMenuItem
    {
        public QuaneVelMenuItem(bool enabled, string text, bool isChecked, bool visible, Icon icon, string toolTip,
            QuaneVelEnumUserinterfaceType uiTyp, string uiTypInfo)
        {
            Enabled = enabled;
            Text = text;
            Checked = isChecked;
            Visible = visible;
            Icon = icon;
            ToolTip = toolTip;
            UiTyp = uiTyp;
            UiTypInfo = uiTypInfo;
        }

        public bool Enabled { get; }
        public string Text { get; }
        public bool Checked { get; }
        public bool Visible { get; }
        public Icon Icon { get; }
        public string ToolTip { get; }
        public QuaneVelEnumUserinterfaceType UiTyp { get; }
        public string UiTypInfo { get; }
    }

    /// <summary>A protocol of the catalogue; two protocols are the same when their ids are.</summary>
    public class QuaneVelProtocol
    {
        public QuaneVelProtocol(string id)
        {
            Id = id;
        }

        public string Id { get; }

        public override bool Equals(object obj)
        {
            return obj is QuaneVelProtocol other && string.Equals(Id, other.Id, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return (Id ?? string.Empty).ToUpperInvariant().GetHashCode();
        }
    }

    public class QuaneVelErrorDescriptor
    {
        public QuaneVelErrorDescriptor(string description)
        {
            Description = description;
        }

        public string Description { get; }
    }

    public class QuaneVelUserInterfaceInformation
    {
    }
}
