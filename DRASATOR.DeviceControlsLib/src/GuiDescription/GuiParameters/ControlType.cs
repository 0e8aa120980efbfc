/*
 * Attribute that holds an assembly-qualified control type name for a class.
 */
using System;

namespace DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ControlType : Attribute
    {

        public new string FullQualifiedName { get; set; }
    }
}
