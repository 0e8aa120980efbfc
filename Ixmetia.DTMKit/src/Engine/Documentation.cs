/*
 * Documentation handler base whose default GetDocumentation ignores its argument and returns an
 * empty FDT element.
 */
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Engine;

namespace Ixmetia.DTMKit.Engine
{
	public abstract class Documentation:Handler
	{
		public Documentation(DTMBObase bo):base(bo)
		{
		}
		public virtual string GetDocumentation(string funcdoc)
		{
			return "<FDT/>";
		}
	}
}
