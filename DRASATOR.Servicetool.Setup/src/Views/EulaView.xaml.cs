/*
 * Fills the view's RichTextBox with the localized licence and data privacy texts, read as RTF,
 * when the control is constructed.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Ixmetia.Localization;

namespace DRASATOR.Servicetool.Setup.Views
{
    /// <summary>
    /// Interaction logic for EulaView.xaml
    /// </summary>
    public partial class EulaView : UserControl
    {
        public EulaView()
        {
            InitializeComponent();
            LoadEulaAndDataPrivacyStatementIntoRichTextBox();
        }

        private void LoadEulaAndDataPrivacyStatementIntoRichTextBox()
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new StreamWriter(stream))
                {
                    writer.WriteLine(Localizer.Instance.GetLocalizedText("Eula").Text);
                    writer.WriteLine(Localizer.Instance.GetLocalizedText("DataPrivacyStatement").Text);
                    // Flush pushes the buffered text into the stream and the rewind lets Load read
                    // it from the start; without either, Load would see no data. Both texts are
                    // read as RTF, so both entries must hold RTF markup.
                    writer.Flush();
                    stream.Position = 0;

                    RichTextBox.Selection.Load(stream, DataFormats.Rtf);
                }
            }
        }
    }
}
