// Stand-in for the Telerik desktop alerts: only the members this project calls. Each alert is
// shown in a borderless topmost window at the chosen corner of the work area; the show and hide
// animations are kept but not played.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Telerik.Windows.Controls.Animation;

namespace Telerik.Windows.Controls
{
    public enum AlertScreenPosition { TopLeft, TopCenter, TopRight, BottomLeft, BottomCenter, BottomRight }

    public class RadDesktopAlert : ContentControl
    {
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register(nameof(Header), typeof(object), typeof(RadDesktopAlert));

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public bool CanAutoClose { get; set; } = true;

        /// <summary>
        /// Milliseconds the alert stays open when it closes by itself.
        /// </summary>
        public int ShowDuration { get; set; } = 5000;
    }

    public class RadDesktopAlertManager
    {
        private readonly AlertScreenPosition position;
        private readonly Point offset;
        private readonly double margin;
        private readonly Dictionary<RadDesktopAlert, Window> windows = new Dictionary<RadDesktopAlert, Window>();

        public RadDesktopAlertManager(AlertScreenPosition position, double margin) : this(position, new Point(), margin) { }

        public RadDesktopAlertManager(AlertScreenPosition position, Point offset, double margin)
        {
            this.position = position;
            this.offset = offset;
            this.margin = margin;
        }

        public RadAnimation ShowAnimation { get; set; }

        public RadAnimation HideAnimation { get; set; }

        public void ShowAlert(RadDesktopAlert alert)
        {
            var window = new Window
            {
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                Background = Brushes.Transparent,
                Topmost = true,
                ShowInTaskbar = false,
                ShowActivated = false,
                SizeToContent = SizeToContent.WidthAndHeight,
                Content = alert
            };
            window.Loaded += (s, e) => Place(window);
            windows[alert] = window;
            window.Show();
            if (alert.CanAutoClose)
            {
                var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(alert.ShowDuration) };
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    CloseAlert(alert);
                };
                timer.Start();
            }
        }

        public void CloseAlert(RadDesktopAlert alert)
        {
            if (alert == null || !windows.TryGetValue(alert, out Window window))
                return;
            windows.Remove(alert);
            window.Content = null;
            window.Close();
        }

        private void Place(Window window)
        {
            Rect area = SystemParameters.WorkArea;
            double left = position == AlertScreenPosition.TopLeft || position == AlertScreenPosition.BottomLeft
                ? area.Left + margin
                : position == AlertScreenPosition.TopCenter || position == AlertScreenPosition.BottomCenter
                    ? area.Left + (area.Width - window.ActualWidth) / 2
                    : area.Right - window.ActualWidth - margin;
            double top = position <= AlertScreenPosition.TopRight ? area.Top + margin : area.Bottom - window.ActualHeight - margin;
            window.Left = left + offset.X;
            window.Top = top + offset.Y;
        }
    }
}

namespace Telerik.Windows.Controls.Animation
{
    public enum AnimationDirection { In, Out }

    public enum SlideMode { Top, Bottom }

    public class RadAnimation
    {
        public double SpeedRatio { get; set; } = 1;
    }

    public class SlideAnimation : RadAnimation
    {
        public AnimationDirection Direction { get; set; }

        public SlideMode SlideMode { get; set; }

        public Orientation Orientation { get; set; }

        public double PixelsToAnimate { get; set; }
    }
}
