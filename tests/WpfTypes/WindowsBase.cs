using System;

// WPF does not run here. The runtime takes this WindowsBase (version 10, above the runtime's own
// forwarding WindowsBase 4) for the tests, so that view models holding a DispatcherTimer or calling
// Application.Current.Dispatcher load. It holds only those members.
namespace System.Windows.Threading
{
    public class Dispatcher
    {
        public bool CheckAccess() => true;

        /// <summary>Runs the call at once, on the calling thread.</summary>
        public void Invoke(Action callback) => callback();

        public TResult Invoke<TResult>(Func<TResult> callback) => callback();
    }

    public abstract class DispatcherObject
    {
        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }

    /// <summary>Never ticks by itself: a test raises <see cref="Tick"/> with <see cref="RaiseTick"/>.</summary>
    public class DispatcherTimer
    {
        public TimeSpan Interval { get; set; }

        public bool IsEnabled { get; set; }

        public event EventHandler Tick;

        public void Start() => IsEnabled = true;

        public void Stop() => IsEnabled = false;

        public void RaiseTick() => Tick?.Invoke(this, EventArgs.Empty);
    }
}
