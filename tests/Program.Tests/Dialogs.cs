using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Program.Tests
{
    /// <summary>
    /// Answers the modal dialogs (message boxes) that a Konfigurator action opens, as a user would, and keeps their texts.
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
                    var text = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    Messages.Add(text != null
                        ? (string)text.GetValue(dialog)
                        : string.Join("\n", dialog.Controls.OfType<Label>().Select(x => x.Text)));
                    dialog.DialogResult = answer;
                }
            };
            _timer.Start();
        }

        /// <summary>
        /// The message of each dialog answered: Mono's message box keeps it in <c>msgbox_text</c>, other dialogs show it in labels.
        /// </summary>
        public List<string> Messages { get; } = new List<string>();

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
