using ElvoTor.CustomControls.Alerts;
using ElvoTor.CustomControls.Windows;
using ElvoTor.DataModel;
using ElvoTor.Managers.Base;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Alerts.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Messages.Windows;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Animation;

namespace ElvoTor.Managers.Alerts
{
    /// <summary>
    /// Manager which manages the Telerik <see cref="RadDesktopAlertManager"/> control.
    /// </summary>
    public class AlertManager : ManagerBase, IAlertManager
    {
        private const double ALERT_MARGIN = 5;
        private const int SCREEN_MAX_HEIGHT = 1200;
        private const int SCREEN_DEFAULT_HEIGHT = 1080;

        private ILanguageManager LanguageManager => _languageManager ?? (_languageManager = ServiceLocator.Current.GetService<ILanguageManager>());
        private IMessageManager MessageManager => _messageManager ?? (_messageManager = ServiceLocator.Current.GetService<IMessageManager>());
        #region Protected properties

        /*
         * The RadDesktopAlertManager allows you to perform an alerting activity by showing alerts to notify the user about events in your application. 
         * It is responsible for the way alerts will be shown when the appropriate method to show the alert is called. 
         * It is placed below the top-right corner of the screen and the alerts are shown under the object.
         * The RadDesktopAlertManager object has elements from its template optimized and collapsed, resulting in faster work. 
         */
        private RadDesktopAlertManager Manager => _manager;
        #endregion // Protected properties

        #region Constructor & Dispose

        /// <summary>
        /// Initializes a new instance of the <see cref="ElvoTor.Managers.Alerts.AlertManager"/> class.
        /// </summary>
        public AlertManager()
        {
            RegisterMessageListener();

            _manager = new RadDesktopAlertManager(AlertScreenPosition.TopRight, ALERT_MARGIN);
            CreatePositionAnimations();
        }

        public override void Dispose()
        {
            base.Dispose();
            UnregisterMessageListener();
        }
        #endregion // Constructor & Dispose

        #region Public Methods
        
        public void StartProgrammingDynamicKeyJobsAlert(ElectronicKey dynamicKey)
        {
            // A second start while a programming notice is up does nothing; the field is cleared
            // only by EndProgrammingDynamicKeyJobsAlert, so every start needs a matching end
            // before another can show.
            if (alertProgrammingDynamicJobs != null || _programmingAlertPending) return;
            _programmingAlertPending = true;
            double marginUnderAlert = 0;
            // Only the primary screen's height is measured, not the screen the main window is on.
            // At 1440 pixels the margin is 1440 - 1080 = 360; at 1200 or less it stays 0.
            if (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height > SCREEN_MAX_HEIGHT)
            {
                marginUnderAlert = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - SCREEN_DEFAULT_HEIGHT;
            }

            // Force the Telerik alert to happen on the main UI thread, since they can't do it themselves.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(async () =>
            {
                if (alertState != null)
                {
                    Manager.CloseAlert(alertState);
                    alertState = null;

                    // Some delay needed or it crashes.
                    await System.Threading.Tasks.Task.Delay(500);
                }

                _programmingAlertPending = false;
                if (_programmingAlertCancelled)
                {
                    _programmingAlertCancelled = false;
                    return;
                }

                // Done after the error notice is closed, because ChangeSize keeps the old manager
                // while any tracked notice is still set.
                ChangeSize();

                alertProgrammingDynamicJobs = new CustomAlert()
                {
                    Header = LanguageManager[945],  // Programming...
                    FirstLine = LanguageManager[946],   // Programming dynamic jobs
                    SecondLine = "CID: " + dynamicKey.Name + "\r\nMarking:" + dynamicKey.Marking,
                    Style = Application.Current.FindResource("NeededAlertStyle") as Style,
                    CanAutoClose = false,
                    Margin = new Thickness(0, 0, 0, marginUnderAlert)
                };

                // Custom alert manager
                Manager.ShowAlert(alertProgrammingDynamicJobs);
            }));
        }

        public void EndProgrammingDynamicKeyJobsAlert()
        {
            if (alertProgrammingDynamicJobs == null)
            {
                if (_programmingAlertPending) _programmingAlertCancelled = true;
                return;
            }

            // Force the Telerik alert to happen on the main UI thread, since they can't do it themselves.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(async () =>
            {
                if (alertState != null)
                {
                    Manager.CloseAlert(alertState);
                    alertState = null;

                    // Some delay needed or it crashes.
                    await System.Threading.Tasks.Task.Delay(500);
                }

                // Programming alert
                Manager.CloseAlert(alertProgrammingDynamicJobs);
                alertProgrammingDynamicJobs = null;
            }));
        }

        public void ShowDynamicKeyJobsProgrammedSuccessfullyAlert(ElectronicKey dynamicKey)
        {
            if (alertJobsProgrammedSuccessfully != null) return;
            double marginUnderAlert = 0;
            if (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height > SCREEN_MAX_HEIGHT)
            {
                marginUnderAlert = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - SCREEN_DEFAULT_HEIGHT;
            }

            // Force the Telerik alert to happen on the main UI thread, since they can't do it themselves.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                alertJobsProgrammedSuccessfully = new CustomAlert()
                {
                    Header = LanguageManager[936],  // Success!
                    FirstLine = LanguageManager[937],   // Jobs programmed successfully.
                    SecondLine = "CID: " + dynamicKey.Name + "\r\nMarking:" + dynamicKey.Marking,
                    Style = Application.Current.FindResource("SuccessAlertStyle") as Style,
                    ShowDuration = 5000,
                    Margin = new Thickness(0,0,0, marginUnderAlert)
                };

                // Custom alert manager
                Manager.ShowAlert(alertJobsProgrammedSuccessfully);
                // The field is cleared right after ShowAlert, so the guard at the top only blocks
                // a call made while this delegate is running; repeated successes each show their
                // own notice.
                alertJobsProgrammedSuccessfully = null;
            });
        }

        public void ShowDynamicKeyJobsErrorProgrammingAlert(ElectronicKey dynamicKey)
        {
            double marginUnderAlert = 0;
            if (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height > SCREEN_MAX_HEIGHT)
            {
                marginUnderAlert = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - SCREEN_DEFAULT_HEIGHT;
            }

            // Force the Telerik alert to happen on the main UI thread, since they can't do it themselves.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(async () =>
            {
                // Only one error notice is kept: a newer error replaces the one on screen.
                if (alertState != null)
                {
                    Manager.CloseAlert(alertState);
                    alertState = null;
                }

                // Some delay needed or it crashes.
                await System.Threading.Tasks.Task.Delay(500);

                alertState = new CustomAlert()
                {
                    Header = LanguageManager[938],  // Unable to program dynamic jobs.
                    FirstLine = LanguageManager[937],
                    SecondLine = "CID: " + dynamicKey.Name + "\r\nMarking:" + dynamicKey.Marking,
                    Style = Application.Current.FindResource("ErrorAlertStyle") as Style,
                    Margin = new Thickness(0, 0, 0, marginUnderAlert)
                };

                // Custom alert manager
                Manager.ShowAlert(alertState);
            }));
        }
        #endregion // Public Methods

        #region Position Animations

        private void CreatePositionAnimations()
        {
            Manager.ShowAnimation = new SlideAnimation
            {
                Direction = AnimationDirection.In,
                SlideMode = SlideMode.Bottom,
                Orientation = System.Windows.Controls.Orientation.Horizontal,
                SpeedRatio = 0.3,
                PixelsToAnimate = 350
            };

            Manager.HideAnimation = new SlideAnimation
            {
                Direction = AnimationDirection.Out,
                SlideMode = SlideMode.Bottom,
                Orientation = System.Windows.Controls.Orientation.Horizontal,
                SpeedRatio = 0.5,
                PixelsToAnimate = 350
            };
        }
        #endregion

        #region Screen Location

        private void ChangeSize()
        {
            // A new manager is made only after the main window has moved to another screen, and
            // only while no tracked notice is open; otherwise _useWindow stays set and the move is
            // applied on a later call.
            if (_useWindow)
            {
                if (alertProgrammingDynamicJobs != null) return;
                if (alertJobsProgrammedSuccessfully != null) return;
                if (alertState != null) return;
                // The new manager is anchored at the left edge of the new screen's working area
                // and one pixel from the top; notices still open on the previous manager are no
                // longer reached through Manager.
                _manager = new RadDesktopAlertManager(AlertScreenPosition.TopRight, new Point(_currentScreen.WorkingArea.X , 1), ALERT_MARGIN);
                // A new manager starts without the slide animations, so they are set again here.
                CreatePositionAnimations();
                
                _useWindow = false;
            }
        }
        #endregion //Screen Location

        #region Message Handlers

        private void RegisterMessageListener()
        {
            // Both subscriptions are taken in the constructor, before _manager exists, so the
            // handlers must not use Manager.
            MessageManager.Subscribe<WindowScreenChangedMessage>(OnWindowScreenChanged, false);
            MessageManager.Subscribe<ChangeAlertManagerHeaderMessage>(OnChangeAlertManagerHeader, false);
        }

        /// <summary>
        /// Only the screen-change subscription is removed; the header subscription stays with the
        /// message manager after Dispose.
        /// </summary>
        private void UnregisterMessageListener()
        {
            MessageManager.Unsubscribe<WindowScreenChangedMessage>(OnWindowScreenChanged);
        }

        private void OnWindowScreenChanged(WindowScreenChangedMessage message)
        {
            // We are actually managing the full window, so don't need to
            // worry too much anymore.
            _useWindow = true;

            _currentScreen = message.CurrentScreen;
        }

        private void OnChangeAlertManagerHeader(ChangeAlertManagerHeaderMessage message)
        {
            // Only the running programming notice can be retitled; with none open the message is
            // ignored.
            if (alertProgrammingDynamicJobs != null) alertProgrammingDynamicJobs.Header = message.AlertHeader;
        }
        #endregion // Message Handlers

        #region Private variables
        private ILanguageManager _languageManager;
        private RadDesktopAlertManager _manager;
        private CustomAlert alertProgrammingDynamicJobs;
        private CustomAlert alertJobsProgrammedSuccessfully;
        private CustomAlert alertState;
        private volatile bool _programmingAlertPending;
        private volatile bool _programmingAlertCancelled;
        private bool _useWindow;
        private IMessageManager _messageManager;
        private WpfScreen _currentScreen;
        #endregion
    }
}
