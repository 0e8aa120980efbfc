using System;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.DeviceDescription;

namespace DRASATOR.DTMLib.Parameter
{
    /// <summary>
    /// Function class for the functions Views, CombineViews of the root parameter in the parameter description.
    /// </summary>
    public class ParameterCombineViewFunction : ParameterDisplayFunction
    {
        #region Constructors
        public ParameterCombineViewFunction(Ixmetia.DTMKit.DTMBObase bo)
            : base(bo)
        {
        }
        #endregion

        #region Public methods
        public ParameterViews CombineViews(ParameterViews views)
        {
            // The first enabled sub-device becomes the owner of the combined view.
            DeviceTypes.DRASATORSubDevice subDevice = ((Engine.Kernel)mBO.Kernel).GetTheFirstEnabledSubDevice();
            // OnError is reported but execution continues, so a null sub-device is still passed to
            // the DeviceView constructor.
            if (subDevice == null)
            {
                string message = "Error: There must be at least one enabled subdevice!";
                mBO.Kernel.ErrorLogger.Fatal(message);
                mBO.Kernel.OnError(message);
            }

            // Create the view group with the DTM product name as title
            string deviceName = mBO.Kernel.DeviceType.VersionInformation.name;
            ILocalizationManager localization = mBO.Kernel.Localization;
            Label trueLabel = new Label(localization, deviceName, deviceName);
            Label vocSortTree = new Label(localization, "", "");

            // Create the view
            ParameterViews newViews = new ParameterViews();
            DeviceView newView = new DeviceView(subDevice, deviceName, trueLabel, vocSortTree);
            int counter = 1;

            // Views are merged in the dictionary's enumeration order. The first enabled view
            // decides the base layout and the order the others are merged into.
            foreach (DeviceView subView in views.View.Values)
            {
                // Views of disabled sub-devices never contribute parameters or groups.
                if (!subView.SubDevice.IsEnabled)
                {
                    // when found new view is in a other Sub device, it is skipped and the next one analysed.
                    continue;
                }

                // counter counts only enabled views, so the base is the first enabled one even
                // when disabled views come before it.
                if (counter == 1)
                {
                    // The first view serve as a basic of his view group for the next views
                    foreach (Ixmetia.DTMKit.DeviceDescription.Parameter parameter in subView.Group.Parameters)
                    {
                        newView.Group.Parameters.Add(parameter);
                    }

                    foreach (ParameterGroup group in subView.Group.Groups)
                    {
                        // Groups of the base view are deep-cloned so merging later views cannot
                        // change the source view's groups. Its parameters are shared, not cloned.
                        newView.Group.Groups.Add(group.Clone(true));
                    }
                }
                else
                {
                    // The other views is merge with the properties of the first view group
                    IntegrateView(newView.Group, subView.Group);
                }
                counter++;
            }

            // Create view and register it:
            string combineViewName = localization.GetResString(Config.DefaultResource + "LBL_TEXT_COMBINEVIEW_NAME");
            // The result always holds exactly one view, under a localized name.
            newViews.Add(combineViewName, newView);
            return newViews;
        }
        #endregion

        #region Private methods
        private void IntegrateView(ParameterGroup newViewGroup, ParameterGroup subGroup)
        {
            // Unfortunately the DTM create wrong view when another parameter of another sub device between two parameter of the view
            // Thus we can't merge in the correct order like we supposed
            foreach (Ixmetia.DTMKit.DeviceDescription.Parameter subParameter in subGroup.Parameters)
            {
                // Take the different identifier
                string searchedIdentifier = GetIdentifierOfPreviousElement(subParameter.ID);
                // get position of the previous element
                int positionOfPreviousElement = newViewGroup.ParameterArrayIndex(searchedIdentifier);
                // A returned index of 0 is taken as "no previous element", so the parameter is
                // appended at the end rather than inserted after position 0.
                if (positionOfPreviousElement == 0)
                {
                    // Now, we want to add a parameter in root group. No point to find a place that doesn't exist
                    newViewGroup.Parameters.Add(subParameter);
                }
                else
                {
                    // we found the position of the previous element. Insert the parameter after
                    newViewGroup.Parameters.Insert((positionOfPreviousElement + 1), subParameter);
                }
            }

            foreach (ParameterGroup subParameterGroup in subGroup.Groups)
            {
                // Identifier of (0 - 1.2 - 2.1 or 0 - 1.2) in subdevice 
                // Now find the group with this identifier in newViewGroup
                ParameterGroup existingGroup = newViewGroup.GetGroupByID(subParameterGroup.Identifier.Text.Value);
                // A group already present is merged recursively, so its parameters are placed
                // inside it rather than duplicated as a second group.
                if (existingGroup != null)
                {
                    // All parameters of this group also exist in newViewGroup and this subgroup exist too. create the difference
                    this.IntegrateView(existingGroup, subParameterGroup);
                }
                else
                {
                    // When the group didn't exist in newViewGroup, we create it.
                    string searchedIdentifier = GetIdentifierOfPreviousElement(subParameterGroup.Identifier.Text.Value);
                    // get position of the previous element
                    int positionOfPreviousElement = newViewGroup.GroupArrayIndex(searchedIdentifier);
                    // A deep clone is added, so later merges into the combined view operate on the
                    // copy, not the group owned by the sub-device view.
                    ParameterGroup newParameterGroup = subParameterGroup.Clone(true);
                    // Same rule as for parameters: index 0 means append at the end.
                    if (positionOfPreviousElement == 0)
                    {
                        // Now, we want to add a parameter in root group. No point to find a place that doesn't exist
                        newViewGroup.Groups.Add(newParameterGroup);
                    }
                    else
                    {
                        // we found the position of the previous element. Insert after
                        newViewGroup.Groups.Insert((positionOfPreviousElement + 1), newParameterGroup);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the identifier of the element expected just before this one by splitting on '-',
        /// keeping the first segment, and decrementing the part before the first '.' of the last
        /// segment. Example: "0-1.2-2.1" gives "0-1.2-1", "0-3" gives "0-2". A last part of 0 stays
        /// 0. A non-numeric last part makes Convert.ToInt32 throw.
        /// </summary>
        private string GetIdentifierOfPreviousElement(string identifier)
        {
            // Firstly we split for take out all digit
            string[] stringValues = identifier.Split("-".ToCharArray());
            // we go over each digit and if the digit is the number to decrement, we decrement it
            for (int i = (stringValues.GetUpperBound(0)), counter = 1; counter <= i; counter++)
            {
                if (counter == i)
                {
                    // last element
                    int number = Convert.ToInt32(GetLastNumber(stringValues[counter]));
                    if (number > 0)
                    {
                        number--;
                    }
                    stringValues[counter] = ("-" + number);
                }
                else
                {
                    stringValues[counter] = "-" + stringValues[counter];
                }
            }
            // We merge all
            return string.Concat(stringValues);
        }

        private string GetLastNumber(string number)
        {
            int index = number.IndexOf('.');
            if (index == -1)
            {
                return number;
            }
            else
            {
                return number.Substring(0, index);
            }
        }
        #endregion

        #region Public properties
        public override ParameterViews Views
        {
            get
            {
                // Any exception while combining is reported through OnError, and callers then
                // receive null instead of the view collection.
                try
                {
                    // Create the Confguration parameter views for this device type 
                    return CombineViews((mBO.Kernel.Configuration.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters).Manager.Views);
                }
                catch (Exception ex)
                {
                    mBO.Kernel.OnError("Error in property Views of ParameterCombineViewFunction class: \n" + ex.ToString());
                    return null;
                }
            }
        }
        #endregion
    }
}
