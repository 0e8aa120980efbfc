/*
 * Holds the GUIDs that identify FDT categories such as DTM, device, module, communication and
 * several bus protocols, all as static fields; CatDTM and CatDevice hold the same GUID, so they
 * compare equal.
 */
using System;

namespace Ixmetia.DTMKit.FDT
{
	public class UUId
	{
		public static Guid CatDTM			= new Guid("036D1490-387B-11D4-86E1-00E0987270B9");

		public static Guid CatDevice		= new Guid("036D1490-387B-11D4-86E1-00E0987270B9");
		public static Guid CatModule		= new Guid("036D1492-387B-11D4-86E1-00E0987270B9");

		public static Guid CatHart			= new Guid("036D1498-387B-11D4-86E1-00E0987270B9");
		public static Guid CatDPV0			= new Guid("036D1497-387B-11D4-86E1-00E0987270B9");
		public static Guid CatDPV1			= new Guid("036D1499-387B-11D4-86E1-00E0987270B9");
        public static Guid CatFOXCOM        = new Guid("e0c4ef38-1cb7-4e15-8b6f-f4cd5e290f2d");

		public static Guid CatCommunication = new Guid("036D1494-387B-11D4-86E1-00E0987270B9");
		public UUId()
		{
		}
	}
}
