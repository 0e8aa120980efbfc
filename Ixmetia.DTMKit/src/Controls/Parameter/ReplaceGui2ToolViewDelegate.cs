/*
 * Declares a callback type that takes the integer id of the last selected device container.
 */
namespace Ixmetia.DTMKit.Controls.Parameter
{
	public delegate void ReplaceGui2ToolViewDelegate( int lastSelectedDeviceContainerId );
}
