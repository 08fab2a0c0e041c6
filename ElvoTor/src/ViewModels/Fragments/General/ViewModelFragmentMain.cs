/*
 * Narrows the main buttons' minimum width when the main window gets small. It subscribes to window
 * size messages in DeferredConstructor and unsubscribes in Dispose, so the subscription lasts
 * exactly that span.
 */
namespace ElvoTor.ViewModels.Fragments.General
{
    public class ViewModelFragmentMain : Bases.ViewModelFragment
    {
        double _minWidth;
        public ViewModelFragmentMain()
        {
        }
        public override void DeferredConstructor()
        {
            // Starts at the normal width until the first size message arrives.
            _minWidth = Themes.Utils.MainButtonsMinWidth.NormalWidth;
            SubscribeMessages();
        }
        public override void Dispose()
        {
            base.Dispose();
            UnsubscribeMessages();
        }

        public double MinWidth
        {
            get => _minWidth;
            set
            {
                if (value != _minWidth)
                {
                    _minWidth = value;
                }
                Changed(nameof(MinWidth));
            }
        }

        void SubscribeMessages()
        {
            MessageManager.Subscribe<Messages.Windows.MainWindowSizeChangedMessage>(MessageReceived, false);
        }
        void UnsubscribeMessages()
        {
            MessageManager.Unsubscribe<Messages.Windows.MainWindowSizeChangedMessage>(MessageReceived);
        }
        void MessageReceived(Messages.Windows.MainWindowSizeChangedMessage message)
        {
            // A width below MinResolution picks the smaller MinWidth; an equal or wider window
            // restores NormalWidth.
            if (message.Size.Width < Themes.Utils.MainButtonsMinWidth.MinResolution)
            {
                MinWidth = Themes.Utils.MainButtonsMinWidth.MinWidth;
                return;
            }
            MinWidth = Themes.Utils.MainButtonsMinWidth.NormalWidth;
        }
    }
}
