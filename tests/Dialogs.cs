using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The dialogs share one display and message loop, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GSDMLUpgrader.Tests
{
    /// <summary>
    /// Acts in a modal dialog as its user would, from a timer of the dialog's message loop.
    /// </summary>
    internal static class Dialogs
    {
        private static Exception m_failure;

        /// <summary>
        /// Calls handle with the first visible form of type T once one is shown. An exception in
        /// handle closes that form and is thrown again by <see cref="ThrowIfFailed"/>.
        /// </summary>
        public static void WhenShown<T>(Action<T> handle, Func<T, bool> match = null) where T : Form
        {
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (match == null || match(f)));
                if (form == null)
                    return;
                timer.Dispose();
                try
                {
                    handle(form);
                }
                catch (Exception ex)
                {
                    m_failure = ex;
                    form.Close();
                }
            };
            timer.Start();
        }

        public static void ThrowIfFailed()
        {
            Exception ex = m_failure;
            m_failure = null;
            if (ex != null)
                throw new Exception("in the dialog", ex);
        }

        /// <summary>
        /// Answers the next open or save file dialog with path.
        /// </summary>
        public static void AnswerFileDialog(string path)
        {
            WhenShown<Form>(form =>
            {
                ComboBox fileName = AllControls(form).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                fileName.Text = path;
                AllControls(form).OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
            }, form => !(form is GSDMLUpgradeForm || form is ConflictsForm));
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        private static Control[] AllControls(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c))).ToArray();
        }
    }
}
