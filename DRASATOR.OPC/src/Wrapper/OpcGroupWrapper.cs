/*
 * Wraps one OPC group behind methods that work with ArrayLists and strings. AddItems turns item
 * definition wrappers into library item definitions, adds them in one call and returns one result
 * wrapper per item in the same order. Read and Write each address a single item by server handle
 * and need the group passed to the second constructor. Both throw once DisposeOpcGroup has cleared
 * it.
 */
using Ixmetia.Common.Localization;
using System;
using System.Collections;
using OPC.Data;
using OPC.Data.Interface;
using OPC.Common;

namespace DRASATOR.OPC.Wrapper
{
    public class OpcGroupWrapper
    {
        private OpcGroup mOpcGroup;
        private readonly ILocalizationManager mLocalization;

        /// <summary>
        /// Leaves the group null, so AddItems, Read and Write all fail until a group is supplied
        /// through the other constructor.
        /// </summary>
        public OpcGroupWrapper(ILocalizationManager localization)
        {
            mLocalization = localization ?? throw new ArgumentNullException(nameof(localization));
        }

        public OpcGroupWrapper(ILocalizationManager localization, OpcGroup group) : this(localization)
        {
            mOpcGroup = group;
        }

        public ArrayList AddItems(ArrayList opcItemWrappers)
        {
            OPCItemDef[] itemDefinitionsToAdd = ExtractOpcItemDefinitionsFrom(opcItemWrappers);
            OPCItemResult[] addResults = new OPCItemResult[0];

            // The library fills addResults; the empty array assigned above is only an initial
            // value.
            mOpcGroup.AddItems(itemDefinitionsToAdd, out addResults);

            return CreateOpcItemResultWrappersFrom(addResults);
        }

        private OPCItemDef[] ExtractOpcItemDefinitionsFrom(ArrayList opcItemWrappers)
        {
            ArrayList opcItemDefinitions = new ArrayList();

            foreach (OpcItemDefinitionWrapper opcItemWrapper in opcItemWrappers)
            {
                opcItemDefinitions.Add(opcItemWrapper.OpcItemDef);
            }

            return (OPCItemDef[])opcItemDefinitions.ToArray(typeof(OPCItemDef));
        }

        private ArrayList CreateOpcItemResultWrappersFrom(OPCItemResult[] opcItemResults)
        {
            ArrayList opcItemResultWrappers = new ArrayList();
            // An empty result array gives an empty list, while a single null entry aborts the
            // whole conversion with an exception.
            if (opcItemResults.Length != 0)
            {
                for (int i = 0; i < opcItemResults.Length; i++)
                {
                    OPCItemResult item = opcItemResults[i];
                    if (item == null)
                    {
                        throw new Exception("OpcItemResult null reference!");
                    }

                    OpcItemResultWrapper opcItemResultWrapper = new OpcItemResultWrapper(item);
                    opcItemResultWrappers.Add(opcItemResultWrapper);
                }
            }

            return opcItemResultWrappers;
        }

        public string Read(int itemServerHandle)
        {
            string value = "";
            if (mOpcGroup != null)
            {
                int[] serverHandles = new int[] { itemServerHandle };
                OPCItemState[] itemStates;
                // OPC_DS_DEVICE asks the server to read from the device rather than from its
                // cache.
                mOpcGroup.Read(OPCDATASOURCE.OPC_DS_DEVICE, serverHandles, out itemStates);

                // A missing state or a null data value yields an empty string instead of an error.
                if (itemStates[0] != null && itemStates.Length != 0 && itemStates[0].DataValue != null)
                {
                    value = itemStates[0].DataValue.ToString();
                }
            }
            else
            {
                throw new NullReferenceException("Opc group is null, can not read opc item!");
            }

            return value;
        }

        public bool Write(int itemServerHandle, string value)
        {
            bool success = false;
            if (mOpcGroup != null)
            {
                int[] serverHandles = new int[] { itemServerHandle };
                // The value is passed as a boxed string and is not converted to the item's data
                // type here.
                object[] writeValues = new object[] { value };
                int[] itemResults;

                // A false return from the library becomes an OpcException with localized text, so
                // this method never returns false.
                if (!mOpcGroup.Write(serverHandles, writeValues, out itemResults))
                {
                    throw new OpcException(mLocalization.GetResString(DTMLib.Config.DefaultResource + "ERR_TEXT_OPC_WRITE_ERROR"));
                }

                success = true;
            }
            else
            {
                throw new NullReferenceException("Opc group is null, can not read opc item!");
            }

            return success;
        }

        /// <summary>
        /// A second call does nothing because the field is null after the first. After
        /// Remove(false), SuppressFinalize stops the group's finalizer from running.
        /// </summary>
        public void DisposeOpcGroup()
        {
            if (mOpcGroup != null)
            {
                mOpcGroup.Remove(false);
                GC.SuppressFinalize(mOpcGroup);
                mOpcGroup = null;
            }
        }
    }
}
