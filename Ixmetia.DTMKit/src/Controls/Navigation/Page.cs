using System.Windows.Forms;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Controls.Parameter;

namespace Ixmetia.DTMKit.Controls.Navigation
{
	/// <summary>
	/// The abstract base class for any page of the <b>GUINavigationGroup</b>.
	/// </summary>
	public abstract class Page
	{
		#region mName
		string mName;
		/// <summary>
		/// Returns the name of this particular page.
		/// </summary>
		public string Name 
		{
			get 
			{
				return mName;
			}
		}
		#endregion

		#region View
		protected abstract Control GetControl();

		/// <summary>
		/// Returns the view of the page.
		/// </summary>
		public Control View
		{
			get
			{
				// GetControl is called on every access; whether the same instance comes back
				// depends on the subclass.
				return GetControl();
			}
		}
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="name">The name of the page.</param>
		public Page(string name)
		{
			// The name is stored as given and cannot change afterwards.
			mName = name;
		}

		public abstract void PrepareToRelease();
		public abstract bool ReadOnly {get;}
	}
}
