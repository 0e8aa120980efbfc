using System;
using System.Windows.Forms;
using Ixmetia.DTMKit.Helper;
using NUnit.Framework;

namespace DTMKit.Tests
{
    public class ComboBoxHelperTests
    {
        private class OpeningComboBox : ComboBox
        {
            public void OpenAndClose()
            {
                OnDropDown(EventArgs.Empty);
                OnDropDownClosed(EventArgs.Empty);
            }
        }

        [Test]
        public void TheDropDownOpensInAFormWithoutAMouseClickAwareControl()
        {
            using (var form = new Form())
            using (var comboBox = new OpeningComboBox())
            {
                form.Controls.Add(comboBox);
                using (new ComboBoxHelper(comboBox))
                {
                    Assert.DoesNotThrow(comboBox.OpenAndClose);
                }
            }
        }
    }
}
