using System.Collections;
using System.Collections.Specialized;

using Ixmetia.Common.Localization;
using Ixmetia.Common.Remoting;

namespace Ixmetia.DTMKit.DeviceDescription
{

    /// <summary>
    /// Represents a view of a device parameter set.
    /// This is a FDT1.2-Interface.
    /// </summary>
    public class ParameterView : RemotingObject
    {
        private ParameterGroup mGroup;

        /// <summary>
        /// Determines, whether or not this ParameterView is visible.
        /// </summary>
        public virtual bool Visible
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the group.
        /// </summary>
        public ParameterGroup Group
        {
            get { return mGroup; }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ParameterView"/> class.
        /// </summary>
        public ParameterView(string name, Label label, Label ident)
        {
            // The root group is built without a data set.
            this.mGroup = new ParameterGroup(name, label, ident, null);
        }

        /// <summary>
        /// Represents an array of all parameters of this view.
        /// </summary>
        public ArrayList AllParameters
        {
            get
            {
                ArrayList parms = new ArrayList();
                Add(parms, mGroup);
                return parms;
            }
        }

        /// <summary>
        /// This is a depth-first walk. A parameter that sits in several groups is listed once, at
        /// its first position, so the order follows the groups.
        /// </summary>
        private void Add(ArrayList parms, ParameterGroup grp)
        {
            foreach (Parameter parm in grp.Parameters)
            {
                if (!parms.Contains(parm))
                {
                    //this parameter is not contained in the list; add it.
                    parms.Add(parm);
                }
            }

            foreach (ParameterGroup subGroup in grp.Groups)
            {
                Add(parms, subGroup);
            }
        }

        public void RemoveParameter(Parameter parameter)
        {
            Remove(parameter, mGroup);
        }

        /// <summary>
        /// The parameter is removed from every nested group, not only from the first group that
        /// holds it.
        /// </summary>
        private void Remove(Parameter parameter, ParameterGroup group)
        {
            if (group.Parameters.Contains(parameter))
            {
                group.Parameters.Remove(parameter);
            }

            foreach (ParameterGroup childGroup in group.Groups)
            {
                Remove(parameter, childGroup);
            }
        }

        /// <summary>
        /// Searches the <see cref="ParameterGroup"/> with the given id and returns it. If not found null will be returned.
        /// </summary>
        public ParameterGroup GroupByID(string id)
        {
            return GroupByID(Group, id);
        }

        /// <summary>
        /// Each level asks its own lookup first and then searches its children depth-first. The
        /// root group is matched only if its own GetGroupByID returns it.
        /// </summary>
        private ParameterGroup GroupByID(ParameterGroup parentgrp, string id)
        {
            ParameterGroup gr = parentgrp.GetGroupByID(id);
            if (gr != null)
            {
                return gr;
            }
            foreach (ParameterGroup group in parentgrp.Groups)
            {
                gr = GroupByID(group, id);
                if (gr != null)
                {
                    return gr;
                }
            }
            return null;
        }

    }

    /// <summary>
    /// Represents the ParameterViews of a device parameter set.
    /// This is a FDT1.2-Interface.
    /// </summary>
    public class ParameterViews : RemotingObject
    {
        /// <summary>
        /// Gets a list of parameterviews.
        /// </summary>
        public ListDictionary View
        {
            get { return mView; }
        }

        private ListDictionary mView = new ListDictionary();

        /// <summary>
        /// Creates a new instance of the <see cref="ParameterViews"/> class.
        /// </summary>
        public ParameterViews()
        {
        }

        /// <summary>
        /// Adds the specified view and returns true if successful, otherwise false will be returned
        /// (i.e. key not unique).
        /// </summary>
        public bool Add(string key, ParameterView view)
        {
            // Duplicate keys are refused instead of throwing, which ListDictionary would do.
            if (mView.Contains(key))
            {
                //Key already exist; cancel.
                return false;
            }
            mView.Add(key, view);
            return true;
        }

        /// <summary>
        /// Returns the <see cref="ParameterView"/> in associatation with the specific key. If the
        /// key does not exist, null will be returned.
        /// </summary>
        public ParameterView this[string key]
        {
            get
            {
                if (mView.Contains(key))
                    return mView[key] as ParameterView;
                else
                    return null;
            }
        }

        /// <summary>
        /// Returns the <see cref="ParameterView"/> with the specified id / key. If the id
        /// does not exist or lies outside the max. count, null will be returned.
        /// </summary>
        public ParameterView this[int id]
        {
            // The index counts views in insertion order. ListDictionary has no indexed access, so
            // this walks the list and costs O(id). With id 2, the enumerator moves three times.
            get
            {
                if (id >= 0 && id < mView.Count)
                {
                    ParameterView pv = null;
                    IEnumerator enmr = mView.Values.GetEnumerator();
                    for (int i = 0; i <= id; i++)
                    {
                        enmr.MoveNext();
                        pv = enmr.Current as ParameterView;
                    }
                    return pv;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Gets an array of all <see cref="Parameter"/> included in the <see cref="ParameterView"/>.
        /// </summary>
        public ArrayList AllParameters
        {
            get
            {
                ArrayList parms = new ArrayList();
                // Parameters shared between views are listed once, in the order of the views.
                foreach (object o in View.Values)
                {
                    foreach (Parameter parm in ((ParameterView)o).AllParameters)
                    {
                        if (!parms.Contains(parm))
                        {
                            //this parameter is not contained in the list; add it.
                            parms.Add(parm);
                        }
                    }
                }
                return parms;
            }
        }

        /// <summary>
        /// Removes the specified view from the collection.
        /// </summary>
        /// <param name="key"></param>
        public void Remove(string key)
        {
            if (mView.Contains(key))
            {
                mView.Remove(key);
            }
        }
    }
}
