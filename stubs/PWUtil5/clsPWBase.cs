// Stand-in for the frame's plug-in utility library (PWUtil5.clsPWBase): the base class of a plug-in,
// which describes it to the frame through IQuaneVelDescriptor.
using PWID.Enumerations;
using PWID.Interfaces;

namespace PWUtil5
{
    public abstract class clsPWBase : IQuaneVelDescriptor
    {
        public string Id => IQuaneVelDescriptor_id;

        public string Version => IQuaneVelDescriptor_version;

        public QuaneVelEnumObjectTyp ObjectTyp => IQuaneVelDescriptor_ObjectTyp;

        protected abstract string IQuaneVelDescriptor_id { get; }

        protected abstract string IQuaneVelDescriptor_version { get; }

        protected abstract QuaneVelEnumObjectTyp IQuaneVelDescriptor_ObjectTyp { get; }

        protected abstract string IQuaneVelInfomation_Name { get; }

        protected abstract string IQuaneVelInfomation_Description { get; }

        protected abstract string IQuaneVelInfomation_Company { get; }
    }
}
