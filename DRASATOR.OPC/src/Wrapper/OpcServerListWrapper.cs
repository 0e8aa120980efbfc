/*
 * Lists installed OPC servers as wrappers around their ProgIDs. ListAllData20 fills an array that
 * is wrapped entry by entry, and any exception is logged and swallowed. The method always returns
 * a list. That list is empty when the query finds no server or fails at once, and holds only the
 * entries wrapped so far when an exception occurs mid-loop.
 */
using System;
using System.Collections;
using OPC.Common;

using Ixmetia.DTMKit.Trace;

namespace DRASATOR.OPC.Wrapper
{
    public class OpcServerListWrapper
    {
        private OpcServerList mOpcServerList = new OpcServerList();

        public ArrayList GetInstalledOpcServers()
        {
            ArrayList installedOpcServers = new ArrayList();

            try
            {
                OpcServers[] installedOpcServersNames;
                mOpcServerList.ListAllData20(out installedOpcServersNames);
                if (installedOpcServersNames != null && installedOpcServersNames.Length != 0)
                {
                    for (int i = 0; i < installedOpcServersNames.Length; i++)
                    {
                        InstalledOpcServerWrapper tempOpcServer = new InstalledOpcServerWrapper(installedOpcServersNames[i]);
                        installedOpcServers.Add(tempOpcServer);
                    }
                }
            }
            catch (Exception e)
            {
                KitLogger.GetErrorLogger().Error(e.ToString());
            }

            return installedOpcServers;
        }
    }
}
