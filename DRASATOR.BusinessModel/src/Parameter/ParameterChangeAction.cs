namespace DRASATOR.BusinessModel.Parameter
{
    using System;

    using DRASATOR.DeviceDescription;

    /// <summary>
    /// Defines the parameter change action which should be executed if a data change occurs.
    /// </summary>
    public class ParameterChangeAction
    {
        /// <summary>Initializes a new instance of the <see cref="ParameterChangeAction"/> class.</summary>
        /// <param name="actionObject">The associated view data object.</param>
        /// <param name="executeCondition">The condition when to execute the action.</param>
        /// <param name="actionToExecute">The action to execute.</param>
        public ParameterChangeAction(object actionObject, Func<DataObjectDescriptor, DeviceInstance, bool> executeCondition, Action<DataObjectDescriptor, DeviceInstance> actionToExecute)
        {
            // The action object is the key for unregistering, so the same object must be passed to
            // UnregisterForChange later.
            this.ActionObject = actionObject;
            this.ActionToExecute = actionToExecute;
            this.ExecuteCondition = executeCondition;
        }

        /// <summary>Gets the action object.</summary>
        /// <value>The action object.</value>
        public object ActionObject { get; private set; }

        /// <summary>Gets or sets the action to execute.</summary>
        /// <value>The action to execute.</value>
        private Action<DataObjectDescriptor, DeviceInstance> ActionToExecute { get; set; }

        /// <summary>Gets or sets the execution condition.</summary>
        /// <value>The execution condition.</value>
        private Func<DataObjectDescriptor, DeviceInstance, bool> ExecuteCondition { get; set; }

        /// <summary>Executes the action if the condition are met.</summary>
        /// <param name="dataObjectDescriptor">The associated data object.</param>
        /// <param name="deviceInstance">The device instance.</param>
        public void ExecuteIfPossible(DataObjectDescriptor dataObjectDescriptor, DeviceInstance deviceInstance)
        {
            // A null condition means the action always runs; the action itself is never checked
            // for null and must be set.
            bool canExecute = this.ExecuteCondition == null || this.ExecuteCondition(dataObjectDescriptor, deviceInstance);
            if (canExecute)
            {
                // The action runs synchronously on the caller's thread, so an exception it throws
                // reaches whoever reported the change.
                this.ActionToExecute(dataObjectDescriptor, deviceInstance);
            }
        }
    }
}
