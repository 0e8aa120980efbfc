/*
 * Marks a creator class with the Command subtype it builds, which the factory matches when it
 * searches assemblies for a creator.
 */
using System;
using Ixmetia.ProtocolContract;
using System.Linq;

namespace DRASATOR.DTMLib.Communication.HighLevelCommandFactory
{
    public class HighLevelCommandFactoryInfoAttribute : Attribute
    {
        private Type mHighLevelCommandType;

        public HighLevelCommandFactoryInfoAttribute()
        {
        }

        public Type HighLevelCommandType
        {
            get { return mHighLevelCommandType; }
            set
            {
                // IsSubclassOf is false for Command itself, so Command cannot be named and throws
                // ArgumentException; a null value fails here with NullReferenceException before
                // the check.
                if (!value.IsSubclassOf(typeof(Command)))
                {
                    throw new ArgumentException("HighLevelCommandType must be derived from " + typeof(Command).FullName, "HighLevelCommandType");
                }
                mHighLevelCommandType = value;
            }
        }
    }
}
