/*
 * View model for text parameters that limits input to between 1 and MaxTextLength characters from
 * a fixed character set. The maximum length is read once in the constructor from the descriptor's
 * StringDataObjectDescriptor. The constructor rejects a missing descriptor or a data object of any
 * other type.
 */
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.DataObjectDescriptors;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using System;
using System.Globalization;
using Ixmetia.Common.Dispatching;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.BusinessModel.ViewModels.ParameterViewModels
{
    public class StringParameterViewModel : EditableParameterViewModel
    {
        public StringParameterViewModel(IParameterDataSet editDataSet, IKernel kernel, IOnlineManager onlineManager, IParameterManager parameterManager, StringParameterDescriptor stringParameterDescriptor, IDispatcher guiDispatcher, bool showInternalId) 
            : base(editDataSet, kernel, onlineManager, parameterManager, stringParameterDescriptor, guiDispatcher, showInternalId)
        {
            if (stringParameterDescriptor == null)
            {
                throw new ArgumentNullException("stringParameterDescr inside StringParameterViewModel");
            }

            // A data object of the wrong type is also reported as an ArgumentNullException.
            if (!(stringParameterDescriptor.DataObject is StringDataObjectDescriptor sdo))
            {
                throw new ArgumentNullException("Unable to convert DataObject of StringParameterDescriptor to StringDataObjectDescriptor inside StringParameterViewModel");
            }
            MaxTextLength = sdo.MaxLength;
        }
        
        protected override string RegularExpressionPattern => GetRegExpression(MaxTextLength.ToString(CultureInfo.InvariantCulture));

        private string GetRegExpression(string length)
        {
            // Allowed characters are space, the ASCII run from ! to ?, @, upper- and lower-case
            // letters, [, ], backslash, ^ and _. The ,-. part is a range covering comma, hyphen
            // and dot. With length 8 the quantifier is {1,8}, so an empty string never matches.
            return @"^[@A-Za-z[\]\\^_ !""#$%&'()*+,-./0-9:;<=>?]{1," + length + "}$";
        }
        public int MaxTextLength { get; private set; }
    }
}
