/*
 * Describes one user of the parameter handler: its client type, the thread that created it, and
 * the parameter sources it may read and write. CreateClient fills the permission arrays from the
 * client type. HasWritePermission checks a source against the write array, and DeleteClient
 * removes a client from the shared static ParameterHandlerClientList. Only CreateClient fills the
 * arrays, so clients should be created through it.
 */
using System;
using System.Collections.Generic;

using DRASATOR.DlStKit.IBaseLib.Parameter;
namespace DRASATOR.DlStKit.BaseLib.Parameter
{
    class ParameterHandlerClient : IParameterHandlerClient
    {
        public ParameterHandlerClientType ClientType
        {
            get { return mClientType; }
        }

        public ParameterSource[] ReadPermissions
        {
            get { return mReadPermissions; }
        }

        public int ThreadID
        {
            get { return mThreadID; }
        }

        public ParameterSource[] WritePermissions
        {
            get { return mWritePermissions; }
        }

        /// <summary>
        /// One static list shared by every instance and thread in the process. CreateClient does
        /// not add new clients to it.
        /// </summary>
        public static List<ParameterHandlerClient> ParameterHandlerClientList = new List<ParameterHandlerClient>();
        
        public ParameterHandlerClientType mClientType = ParameterHandlerClientType.PHC_Unknown;
        public int mThreadID = 0;
        public ParameterSource[] mReadPermissions = null;
        public ParameterSource[] mWritePermissions = null;

        /// <summary>
        /// Scans the write array linearly. Any IParameterHandlerClient that is not this class gets
        /// false. The scan needs mWritePermissions to be non-null, which CreateClient ensures by
        /// assigning at least an empty array.
        /// </summary>
        public static bool HasWritePermission(IParameterHandlerClient iclient, ParameterSource ParamSource)
        {
            bool HasPermission = false;

            ParameterHandlerClient client = iclient as ParameterHandlerClient;
            if (client != null)
            {
                for (int i = 0; i < client.mWritePermissions.Length; i++)
                {
                    if (client.mWritePermissions[i] == ParamSource)
                    {
                        HasPermission = true;
                        break;
                    }
                }
            }
            return HasPermission;
        }

        /// <summary>
        /// If the argument is not this class, returns -1 and leaves the reference unchanged.
        /// Otherwise removes the client from the list (an absent client causes no error), sets the
        /// caller's reference to null, and returns 0.
        /// </summary>
        public static int DeleteClient(ref IParameterHandlerClient iclient)
        {
            int iResult = -1;
            ParameterHandlerClient client = iclient as ParameterHandlerClient;
            if (client != null)
            {
                    ParameterHandlerClientList.Remove(client);
                    iResult = 0;
                    iclient = null;
            }
            return iResult;
        }

        public static IParameterHandlerClient CreateClient(ParameterHandlerClientType Type)
        {
            ParameterHandlerClient Client = 
                new ParameterHandlerClient();
            Client.mClientType = Type;

            // Records the operating-system ID of the thread that creates the client.
            Client.mThreadID = AppDomain.GetCurrentThreadId();

            switch (Type)
            {
                // Database clients may write five sources. Unlike framework clients, they cannot
                // write Factory, FactoryProt or Staging.
                case ParameterHandlerClientType.PHC_Database:
                    {
                        Client.mWritePermissions = new ParameterSource[5];
                        Client.mWritePermissions[0] = ParameterSource.NVDefaults;
                        Client.mWritePermissions[1] = ParameterSource.NVActual;
                        Client.mWritePermissions[2] = ParameterSource.Customer;
                        Client.mWritePermissions[3] = ParameterSource.EMCSpecial;
                        Client.mWritePermissions[4] = ParameterSource.CustomerDefault;
                    }
                    break;
                case ParameterHandlerClientType.PHC_Framework:
                    {
                        Client.mWritePermissions = new ParameterSource[8];
                        Client.mWritePermissions[0] = ParameterSource.NVDefaults;
                        Client.mWritePermissions[1] = ParameterSource.NVActual;
                        Client.mWritePermissions[2] = ParameterSource.Factory;
                        Client.mWritePermissions[3] = ParameterSource.FactoryProt;
                        Client.mWritePermissions[4] = ParameterSource.Staging;
                        Client.mWritePermissions[5] = ParameterSource.EMCSpecial;
                        Client.mWritePermissions[6] = ParameterSource.CustomerDefault;
                        Client.mWritePermissions[7] = ParameterSource.Customer;
                    }
                    break;
                // Every other type gets an empty array, so HasWritePermission returns false for
                // every source.
                default:
                    Client.mWritePermissions = new ParameterSource[0];
                    break;
            }

            // Every client type gets the same eight read sources.
            Client.mReadPermissions = new ParameterSource[8];
            Client.mReadPermissions[0] = ParameterSource.NVDefaults;
            Client.mReadPermissions[1] = ParameterSource.NVActual;
            Client.mReadPermissions[2] = ParameterSource.Factory;
            Client.mReadPermissions[3] = ParameterSource.FactoryProt;
            Client.mReadPermissions[4] = ParameterSource.Customer;
            Client.mReadPermissions[5] = ParameterSource.Staging;
            Client.mReadPermissions[6] = ParameterSource.EMCSpecial;
            Client.mReadPermissions[7] = ParameterSource.CustomerDefault;
            return Client;
        }
    }

}
