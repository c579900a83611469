/*
 * Holds one toast's text and display time, raising change notifications so bindings on the toast
 * window follow updates.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Zaldato.Dispatcher.Windows
{
	public class ToastWindowModel : INotifyPropertyChanged
	{
		/// <summary>
		/// Used when the creator sets no duration; the queue loop waits this long before hiding the
		/// toast.
		/// </summary>
		private TimeSpan delayCloseTime = TimeSpan.FromSeconds(2);

		public TimeSpan DelayCloseTime
		{
			get => delayCloseTime;

			set
			{
				delayCloseTime = value;
				OnPropertyChanged(nameof(DelayCloseTime));
			}
		}

		private string text;

		public string Text
		{
			get => text;

			set
			{
				text = value;
				OnPropertyChanged(nameof(Text));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged([CallerMemberName] string propertyName = "")
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
