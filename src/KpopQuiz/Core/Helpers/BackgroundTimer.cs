/*
 * Wraps a System.Threading.Timer so that Tick is raised on a thread-pool thread every Interval
 * after Start. Stop clears IsEnabled and parks the timer, and the IsEnabled check drops any
 * callback already on its way.
 */
using System;
using System.Threading;

namespace KpopQuiz.Core.Helpers
{
	/// <summary>Raises Tick on a background thread every Interval while it is enabled.</summary>
	public class BackgroundTimer : IDisposable
	{
		Timer timer;

		public delegate void TickEventHandler(object sender, object e);

		public event TickEventHandler Tick;

		public TimeSpan Interval { get; set; }

		public bool IsEnabled { get; set; }

		public void Start()
		{
			IsEnabled = true;
			// Interval is read only here, as both the first delay and the period, so it must be
			// set before Start; changing it later has no effect until Start runs again.
			timer = new Timer(state =>
			{
				if (IsEnabled)
					Tick?.Invoke(this, null);
			}, null, Interval, Interval);
		}

		public void Stop()
		{
			IsEnabled = false;
			timer?.Change(Timeout.Infinite, Timeout.Infinite);
		}

		public void Dispose()
		{
			timer?.Dispose();
			timer = null;
		}
	}
}
