/*
 * Serializable layout of a menu bar and a toolbar. Each bar holds a list of items, menu items nest
 * through their child lists, and each item may carry the command it triggers.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Ixmetia.GUILib.GuiDescription.Menu
{
    [DataContract(Namespace = "")]
    public class CommandsDescriptor
    {
        [DataMember]
        public BarDescriptor<MenuItemDescriptor> Menubar { get; set; }

        [DataMember]
        public BarDescriptor<ToolbarItemDescriptor> Toolbar {get; set; }
    }

    /// <summary>
    /// The constraint also admits MenuItemDescriptor, because it derives from
    /// ToolbarItemDescriptor, so both bars share this type.
    /// </summary>
    [DataContract(Namespace = "")]
    public class BarDescriptor<T> where T : ToolbarItemDescriptor
    {
        public BarDescriptor()
        {
            Items = new List<T>();
        }

        [DataMember]
        public List<T> Items { get; private set; }
    }

    [DataContract(Namespace = "")]
    public class MenuItemDescriptor : ToolbarItemDescriptor
    {
        public MenuItemDescriptor()
        {
            Childs = new List<MenuItemDescriptor>();
        }

        /// <summary>
        /// Children are MenuItemDescriptors again, so submenus can nest to any depth.
        /// </summary>
        [DataMember]
        public List<MenuItemDescriptor> Childs { get; private set; }
    }

    [DataContract(Namespace = "")]
    public class ToolbarItemDescriptor : Common.Descriptor
    {
        [DataMember]
        public string IconResourceId { get; set; }

        [DataMember]
        public bool RequiresOnline { get; set; }

        [DataMember]
        public bool BeginGroup { get; set; }

        [DataMember]
        public string UniqueName { get; set; }

        [DataMember]
        public Command.CommandDescriptor CommandDescription { get; set; }
    }

}
