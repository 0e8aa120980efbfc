/*
 * Shows the icon that matches the message type whenever the control's DataContext becomes a
 * MessageViewModel; any other DataContext leaves the icon unchanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using DRASATOR.Servicetool.Setup.ViewModels;

namespace DRASATOR.Servicetool.Setup.Views
{
    /// <summary>
    /// Interaction logic for MessageView.xaml
    /// </summary>
    public partial class MessageView : UserControl
    {
        public MessageView()
        {
            InitializeComponent();
            this.DataContextChanged += OnDataContextChanged;
        }

        void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // as yields null for other types and for a cleared DataContext, so those cases are
            // skipped.
            var messageViewModel = e.NewValue as MessageViewModel;
            if (messageViewModel != null)
            {
                SetMessageType(messageViewModel.MessageType);
            }
        }

        private void SetMessageType(MessageType messageType)
        {
            // Maps each of the three message types to a relative image URI; any other value throws
            // ArgumentOutOfRangeException before the image source is set.
            Uri getIconUri()
            {
                switch (messageType)
                {
                    case MessageType.Error:
                        return new Uri("../Resources/icons8-cancel-48.png", UriKind.Relative);
                    case MessageType.Information:
                        return new Uri("../Resources/icons8-info-48.png", UriKind.Relative);
                    case MessageType.Warning:
                        return new Uri("../Resources/icons8-error-48.png", UriKind.Relative);
                    default:
                        throw new ArgumentOutOfRangeException("Invalid enum value");
                }

            }

            // A new BitmapImage is created on every such DataContext change and replaces the
            // previous icon.
            IconImage.Source = new BitmapImage(getIconUri());
        }
    }
}
