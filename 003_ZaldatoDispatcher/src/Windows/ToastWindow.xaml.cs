/*
 * Shows short text notifications one at a time in a single reusable window near the bottom of a
 * visible application window. ShowToast hands each model to the UI dispatcher, which queues it and
 * starts the drain loop only if none is running. The loop shows each toast, waits its delay, hides
 * it, and clears the flag once the queue is empty.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Zaldato.Dispatcher.Windows
{
	public partial class ToastWindow : Window
	{
		#region Properties

		private const double BottomOffset = 156;

		private static readonly ConcurrentQueue<ToastWindowModel> ToastQueue = new ConcurrentQueue<ToastWindowModel>();

		/// <summary>
		/// Read and written only in dispatcher callbacks and loop continuations on the UI thread,
		/// so a second loop never starts while one is still draining.
		/// </summary>
		private static bool isProcessing;

		private static ToastWindow instance;

		#endregion

		#region Constructors

		public ToastWindow()
		{
			InitializeComponent();
		}

		#endregion

		#region Methods

		public static void ShowToast(string text)
		{
			ShowToast(new ToastWindowModel { Text = text });
		}

		public static void ShowToast(ToastWindowModel model)
		{
			if (model == null || string.IsNullOrWhiteSpace(model.Text))
			{
				return;
			}

			var dispatcher = Application.Current?.Dispatcher;
			if (dispatcher == null)
			{
				return;
			}

			dispatcher.BeginInvoke(new Action(() =>
			{
				ToastQueue.Enqueue(model);

				if (!isProcessing)
				{
					isProcessing = true;
					ProcessQueueAsync();
				}
			}));
		}

		private static async void ProcessQueueAsync()
		{
			try
			{
				while (ToastQueue.TryDequeue(out var model))
				{
					var toastWindow = GetInstance();

					toastWindow.DataContext = model;

					var isShown = toastWindow.ShowToastCore();
					if (!isShown)
					{
						// With no visible, non-minimized window to own it, the toast is dropped
						// rather than retried.
						continue;
					}

					await Task.Delay(model.DelayCloseTime);

					toastWindow.Hide();
				}
			}
			finally
			{
				isProcessing = false;
			}
		}

		private static ToastWindow GetInstance()
		{
			if (instance == null)
			{
				instance = new ToastWindow();

				instance.Closed += (s, e) =>
				{
					// Clearing the cache lets the next toast build a fresh window instead of
					// reusing a closed one.
					instance = null;
				};
			}

			return instance;
		}

		private bool ShowToastCore()
		{
			var owner = GetActiveOwner();
			if (owner == null)
			{
				return false;
			}

			Owner = owner;
			Show();

			// Layout runs first so ActualWidth and ActualHeight hold the rendered size before
			// positioning.
			UpdateLayout();
			UpdateLocation(owner);

			return true;
		}

		private static Window GetActiveOwner()
		{
			var allWindows = Application.Current?.Windows;
			if (allWindows == null)
			{
				return null;
			}

			return allWindows.OfType<Window>().Where(window => window != instance && window.IsVisible && window.WindowState != WindowState.Minimized).FirstOrDefault();
		}

		private void UpdateLocation(Window owner)
		{
			if (owner != null && owner.WindowState != WindowState.Minimized)
			{
				Left = owner.Left + (owner.ActualWidth - ActualWidth) / 2;
				// Example: an owner at Top 100 with height 800 and a toast 50 high gives Top = 100
				// + 800 - 50 - 156 = 694.
				Top = owner.Top + owner.ActualHeight - ActualHeight - BottomOffset;
			}
			else
			{
				var workArea = SystemParameters.WorkArea;

				Left = workArea.Left + (workArea.Width - ActualWidth) / 2;
				Top = workArea.Top + workArea.Height - ActualHeight - BottomOffset;
			}
		}

		#endregion
	}
}
