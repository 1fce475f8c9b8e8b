using System;
using System.Linq;
using System.Windows.Forms;

namespace CourseWare.Tests
{
    // Hosts a control in a shown Form, and answers the message boxes that a call opens.
    internal static class Ui
    {
        public static Form Show(System.Windows.Forms.Control control)
        {
            var form = new Form { Width = 400, Height = 400 };
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Show();
            Application.DoEvents();
            return form;
        }

        // Runs action, answering each modal form with result; returns how many were answered.
        public static int Answer(DialogResult result, Action action)
        {
            int answered = 0;
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                        if (form.Modal && form.DialogResult == DialogResult.None)
                        {
                            form.DialogResult = result;
                            answered++;
                        }
                };
                timer.Start();
                action();
            }
            return answered;
        }
    }
}
