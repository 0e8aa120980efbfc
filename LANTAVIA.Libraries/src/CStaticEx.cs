using System.Windows.Forms;

namespace LANTAVIA.Libraries
{
    /// <summary>
    /// 
    /// Link label that can be shown or hidden by a flag.
    /// 
    /// </summary>
    public class CStaticEx : LinkLabel
    {
        public CStaticEx()
        {

        }
        public void SetVisible( bool visible)
        {
            // Show and Hide set Visible to true or false.
            if ( visible )
            {
                Show();
            }
            else
			{
                Hide();
			}
        }
    }
}
