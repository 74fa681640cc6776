using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using AllaNor;

namespace Security.Tests
{
    // Answers the modal windows that the library opens while a test calls it: types the Client ID into the
    // Register Client dialog and presses Register (Cancel when there is no Client ID), and closes each message box,
    // keeping its text. A click that opens another modal window is posted, not run inside the timer's tick.
    sealed class Dialogs : IDisposable
    {
        public const string RegistrationError = "Registration Error, please try again or contact your system administrator";
        private readonly Timer timer = new Timer { Interval = 100 };
        private readonly HashSet<Form> answered = new HashSet<Form>();
        private readonly string clientId;
        public readonly List<string> Messages = new List<string>();
        public string ProductCodeShown;

        public Dialogs(string clientId = null)
        {
            this.clientId = clientId;
            timer.Tick += Answer;
            timer.Start();
        }

        private void Answer(object sender, EventArgs e)
        {
            foreach (Form form in Application.OpenForms)
            {
                if (!form.Visible || !answered.Add(form))
                {
                    continue;
                }
                if (form is frmClientID)
                {
                    ProductCodeShown = form.Controls["lblProductCodeValue"].Text;
                    form.Controls["tbClientID"].Text = clientId ?? "";
                    Button button = (Button)form.Controls[clientId == null ? "btnCancel" : "btnRegister"];
                    form.BeginInvoke((Action)button.PerformClick);
                }
                else if (form.GetType().Name == "MessageBoxForm")
                {
                    Messages.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                    form.BeginInvoke((Action)form.Close);
                }
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
