/*
 * Shows the general settings, backed by a view model from the view-model manager that Dispose
 * hands back. While the fragment lives it listens for hand-out and hand-in text template change
 * messages. A hand-out change rebinds KeyCylinderGroupList and a hand-in change rebinds
 * KeyCylinderGroupList2. Expanders that are direct children of ContainerGeneralSettings scroll
 * themselves into view when opened.
 */
using ElvoTor.Messages.HandIns;
using ElvoTor.Messages.HandOuts;
using ElvoTor.Types.Fragments;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Fragments.Settings;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ElvoTor.Fragments.Settings;

/// <summary>
///     Interaction logic for FragmentGeneralSettings.xaml
/// </summary>
public partial class FragmentGeneralSettings : CustomControls.Fragments.Fragment
{
    #region Constructors

    public FragmentGeneralSettings(string fragmentID) :
        base(fragmentID, FragmentType.GeneralSettings)
    {
        InitializeComponent();

        DataContext = ServiceLocator.Current.GetService<Managers.ViewModels.Interfaces.IViewModelManager>().CreateViewModel<ViewModelFragmentGeneralSettings>();

        subscribeToHandOutTextTemplateChangedMessage();
        subscribeToHandInTextTemplateChangedMessage();

        // OfType on Children reaches only direct children, so expanders nested deeper get no
        // handler.
        foreach (var item in ContainerGeneralSettings.Children.OfType<Expander>())
            item.Expanded += Expander_Expanded;
    }

    #endregion

    #region Methods

    #region Event Handling

    /// <summary>
    /// Raises a bring-into-view request for the opened expander so an enclosing ScrollViewer can
    /// show its content.
    /// </summary>
    private void Expander_Expanded(object sender, RoutedEventArgs e) => ((Expander)sender).BringIntoView();

    #endregion

    #region Disposal

    public override void Dispose()
    {
        base.Dispose();

        // The view model is handed back through the manager by reference before the DataContext is
        // cleared.
        object viewModel = DataContext;
        ServiceLocator.Current.GetService<Managers.ViewModels.Interfaces.IViewModelManager>().DestroyViewModel(ref viewModel);
        viewModel = null;
        DataContext = null;

        // Subscriptions are removed with the same method groups used to add them, so the manager
        // can match each handler.
        unsubscribeFromHandOutTextTemplateChangedMessage();
        unsubscribeFromHandInTextTemplateChangedMessage();
    }

    #endregion

    #region Message Handling

    private void subscribeToHandOutTextTemplateChangedMessage() => ServiceLocator.Current.GetService<Managers.Messages.Interfaces.IMessageManager>().Subscribe<HandOutTextTemplateChangedMessage>(_listener_HandOutTextTemplateChangedMessage, false);

    private void subscribeToHandInTextTemplateChangedMessage() => ServiceLocator.Current.GetService<Managers.Messages.Interfaces.IMessageManager>().Subscribe<HandInTextTemplateChangedMessage>(_listener_HandInTextTemplateChangedMessage, false);

    private void unsubscribeFromHandOutTextTemplateChangedMessage() => ServiceLocator.Current.GetService<Managers.Messages.Interfaces.IMessageManager>().Unsubscribe<HandOutTextTemplateChangedMessage>(_listener_HandOutTextTemplateChangedMessage);

    private void unsubscribeFromHandInTextTemplateChangedMessage() => ServiceLocator.Current.GetService<Managers.Messages.Interfaces.IMessageManager>().Unsubscribe<HandInTextTemplateChangedMessage>(_listener_HandInTextTemplateChangedMessage);

    /// <summary>
    /// The message content is ignored; only the matching list is rebound.
    /// </summary>
    private void _listener_HandOutTextTemplateChangedMessage(HandOutTextTemplateChangedMessage obj) => KeyCylinderGroupList.Rebind();

    private void _listener_HandInTextTemplateChangedMessage(HandInTextTemplateChangedMessage obj) => KeyCylinderGroupList2.Rebind();

    #endregion

    #endregion
}
