/*
 * Watches WPF input to raise IsIdle after a stretch with no activity and AfterIdle on the first
 * activity that follows. A DispatcherTimer, set to the idle time in seconds, is restarted by each
 * counted key or mouse event. If it ticks, the detector marks itself idle, stops the timer and
 * fires IsIdle. The next counted input clears that flag, fires AfterIdle and restarts the timer.
 */
using System;
using System.Windows.Input;
using System.Windows.Threading;

namespace ElvoTor.Utils.Idle;

public class IdleDetector
{
    private readonly DispatcherTimer _IdleDispatcherTimer;

    private bool _lastKnownIdleState;

    /// <summary>
    /// Idle time in seconds; the parameterless constructor keeps this default of 30.
    /// </summary>
    private int _plIdleTime = 30;

    public IdleDetector(int idleTime)
    {
        _plIdleTime = idleTime;
        // Hooks the input manager's pre-process stage, so the detector sees input anywhere in the
        // app before it is routed.
        InputManager.Current.PreProcessInput += HandlePreProcessInput;
        _IdleDispatcherTimer = new DispatcherTimer();
        _IdleDispatcherTimer.Interval = TimeSpan.FromSeconds(_plIdleTime);
        _IdleDispatcherTimer.IsEnabled = true;
        _IdleDispatcherTimer.Tick += IdleTimer_Tick;
    }

    public IdleDetector()
    {
        InputManager.Current.PreProcessInput += HandlePreProcessInput;
        _IdleDispatcherTimer = new DispatcherTimer();
        _IdleDispatcherTimer.Interval = TimeSpan.FromSeconds(_plIdleTime);
        _IdleDispatcherTimer.IsEnabled = true;
        _IdleDispatcherTimer.Tick += IdleTimer_Tick;
    }

    /// <summary>
    ///     A event that will occur when the app is going from active mode to idle mode
    /// </summary>
    public event EventHandler IsIdle;

    /// <summary>
    ///     A event that will occur when the app is activated after the idle mode
    /// </summary>
    public event EventHandler AfterIdle;

    /// <summary>
    ///     Stops the dispatch timer
    /// </summary>
    public void StopDetector()
    {
        _IdleDispatcherTimer.Stop();
    }

    /// <summary>
    ///     Starts the dispatch timer
    /// </summary>
    public void StartDetector()
    {
        _IdleDispatcherTimer.Start();
    }

    public void ChangeIdleTime(int newIdleTime)
    {
        _plIdleTime = newIdleTime;
        _IdleDispatcherTimer.Stop();
        // Because Start follows, changing the idle time also restarts a detector that StopDetector
        // had stopped.
        _IdleDispatcherTimer.Interval = TimeSpan.FromSeconds(newIdleTime);
        _IdleDispatcherTimer.Start();
    }

    private void IdleTimer_Tick(object sender, EventArgs e)
    {
        _lastKnownIdleState = true;
        // Stopping the timer here keeps IsIdle from firing again every interval until new input
        // restarts it.
        _IdleDispatcherTimer.Stop();
        IsIdle?.Invoke(this, new EventArgs());
    }

    private void HandlePreProcessInput(object sender, PreProcessInputEventArgs e)
    {
        var inputEventArgs = e.StagingItem.Input;
        if (!(inputEventArgs is MouseEventArgs) && !(inputEventArgs is KeyboardEventArgs))
            return;
        // Mouse events with all five buttons released, such as plain pointer moves, do not count
        // as activity.
        if (e.StagingItem.Input is MouseEventArgs mouseEventArgs && (mouseEventArgs.LeftButton == MouseButtonState.Released &&
                                                                     mouseEventArgs.RightButton == MouseButtonState.Released &&
                                                                     mouseEventArgs.MiddleButton == MouseButtonState.Released &&
                                                                     mouseEventArgs.XButton1 == MouseButtonState.Released &&
                                                                     mouseEventArgs.XButton2 == MouseButtonState.Released))
            return;
        if (_lastKnownIdleState)
        {
            _lastKnownIdleState = false;
            AfterIdle?.Invoke(this, new EventArgs());
        }

        // Stop then Start restarts the countdown from zero. With 30 seconds, for example, idleness
        // is reported 30 seconds after the last counted input.
        _IdleDispatcherTimer.Stop();
        _IdleDispatcherTimer.Start();
    }
}
