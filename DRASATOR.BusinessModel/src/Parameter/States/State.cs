/*
 * Base of all states, carrying the Enabled and Visible flags that the dependency managers set and
 * the menu descriptor they check against.
 */
namespace DRASATOR.BusinessModel.Parameter.States
{
  using System;
  using Ixmetia.Common.Remoting;
  using DRASATOR.DeviceDescription;

  [Serializable]
  public abstract class State : RemotingObject
  {
    /// <summary>
    /// Leaves MenuDescriptor null; stage states and item states are built through this constructor.
    /// </summary>
    protected State()
    {
    }

    protected State(MenuDescriptor menuDescriptor)
    {
      if (menuDescriptor == null)
      {
        throw new ArgumentNullException("menuDescriptor");
      }
      MenuDescriptor = menuDescriptor;
    }

    public MenuDescriptor MenuDescriptor
    {
      get;
      private set;
    }

    public bool Enabled
    {
      get;
      set;
    }

    public bool Visible
    {
      get;
      set;
    }
  }
}
