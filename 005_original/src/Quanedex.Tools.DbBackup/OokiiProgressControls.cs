using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using Ookii.Dialogs.Wpf;

namespace Quanedex.Tools.DbBackup
{
	/// <summary>
	/// Zeigt den Fortschritt im Fortschrittsdialog (<see cref="TaskDialog"/>) über den Dispatcher seines Fensters.
	/// </summary>
	public class OokiiProgressControls : ProgressControls
	{
		private readonly Dispatcher _dispatcher;
		private readonly TaskDialog _dialog;

		public OokiiProgressControls(Dispatcher dispatcher, TaskDialog dialog)
		{
			_dispatcher = dispatcher;
			_dialog = dialog;
		}

		public override void Init(int maximum, bool marquee)
		{
			_dialog.ProgressBarMinimum = 0;
			_dialog.ProgressBarMaximum = maximum;
			_dialog.ProgressBarValue = 0;
			_dialog.ProgressBarStyle = marquee ? ProgressBarStyle.MarqueeProgressBar : ProgressBarStyle.ProgressBar;
		}

		public override Task SetMarquee(bool marquee)
		{
			return Invoke(() => _dialog.ProgressBarStyle = marquee ? ProgressBarStyle.MarqueeProgressBar : ProgressBarStyle.ProgressBar);
		}

		public override Task SetContent(string content)
		{
			return Invoke(() => _dialog.Content = content);
		}

		public override Task SetProgress(int value)
		{
			return Invoke(() => _dialog.ProgressBarValue = value);
		}

		private Task Invoke(Action action)
		{
			return _dispatcher.InvokeAsync(action).Task;
		}
	}
}
