using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// the windows of the tests and their dialogs share one list of open forms: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TsaClientApplication.Tests
{
    static class ModalDialogs
    {
        static ModalDialogs()
        {
            // Mono's file dialogs open in the Desktop folder they last showed and stop on a message where it is missing
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
        }

        /// <summary>Runs a call that opens modal dialogs on this thread and answers them as a user would: a file dialog
        /// with the file name typed in and the button pressed, any other window (a message box) shown to look and
        /// closed. Returns the captions of the windows it closed.</summary>
        public static List<string> Answer(Action call, string button = "Cancel", string fileName = null, Action<Form> look = null)
        {
            var captions = new List<string>();
            // A WinForms timer ticks through the message loop that ShowDialog keeps running, so
            // the handler runs while call() is still blocked in the dialog.
            using (var timer = new Timer { Interval = 300 })
            {
                timer.Tick += (sender, e) =>
                {
                    // Only modal windows are answered. A test's own form is opened with Show, so
                    // it is never closed here.
                    var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                    if (form == null)
                        return;
                    var pressed = form.Controls.OfType<Button>().FirstOrDefault(b => b.Text == button);
                    if (pressed != null)
                    {
                        if (fileName != null)
                            form.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
                        pressed.PerformClick();
                        return;
                    }
                    // A window without the button (a message box) is shown to look, then closed,
                    // and its caption is recorded.
                    look?.Invoke(form);
                    captions.Add(form.Text);
                    form.Close();
                };
                timer.Start();
                // Disposing the timer after call returns stops ticks from reaching dialogs that
                // later calls open.
                call();
            }
            return captions;
        }
    }
}
