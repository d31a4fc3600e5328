using System;
using System.Linq;
using System.Windows.Forms;

namespace Program.Tests
{
    /// <summary>
    /// Answers the modal dialogs (message boxes) that a Konfigurator action opens, as a user would.
    /// </summary>
    public sealed class Dialogs : IDisposable
    {
        private readonly Timer _timer = new Timer { Interval = 50 };

        public Dialogs(DialogResult answer)
        {
            _timer.Tick += (s, e) =>
            {
                foreach (var dialog in Application.OpenForms.Cast<Form>().Where(x => x.Modal).ToList())
                {
                    Answered++;
                    dialog.DialogResult = answer;
                }
            };
            _timer.Start();
        }

        public int Answered { get; private set; }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
