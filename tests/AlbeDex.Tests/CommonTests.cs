/*
 * Exercises NSCCommon's static helpers: one-way text encryption, masking the password in a
 * connection string, collecting errors, the modal input box, saving and restoring a form's
 * placement, and running an external program. Several tests change static state on NSCCommon
 * (DontShowErrors, the shared Errors list), so the assembly-level attribute turns off parallel
 * test runs. The input box test answers a blocking dialog from a WinForms timer that ticks on the
 * same message loop.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlbeDex;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlbeDex.Tests
{
    public class CommonTests
    {
        [Fact]
        public void EncryptionIsOneWayStableAndPrintable()
        {
            // The same input must give the same result, one changed character must change it, and
            // the plain text must not appear inside it.
            string a = NSCCommon.encryptUnreversable("secret");
            Assert.Equal(a, NSCCommon.encryptUnreversable("secret"));
            Assert.NotEqual(a, NSCCommon.encryptUnreversable("secreT"));
            Assert.DoesNotContain("secret", a);
            // The text form must equal the fixed expected value and hold only printable ASCII,
            // with no single or double quote.
            string text = NSCCommon.encryptUnreversableToText("secret");
            Assert.Equal(ENCRYPTED_TEXT, text);
            Assert.All(text, c => Assert.True(c >= 32 && c < 128 && c != '\'' && c != '"'));
        }
        /// <summary>
        /// Expected text form of "secret"; it has to change if the text encryption changes.
        /// </summary>
        const string ENCRYPTED_TEXT = "]i@NV)3@";

        [Fact]
        public void HidePasswordMasksOnlyThePassword()
        {
            // Only the value after Password= becomes ***, the other keys keep their order, and a
            // string with no Password key comes back unchanged.
            Assert.Equal("Server=x;Password=***;User Id=u", NSCCommon.HidePassword("Server=x;Password=abc;User Id=u"));
            Assert.Equal("Server=x", NSCCommon.HidePassword("Server=x"));
        }

        [Fact]
        public void ShowErrorCollectsErrorsWhenAskedNotToShowThem()
        {
            // With DontShowErrors set, ShowError adds "In <where>: <message>" to Errors instead of
            // showing it; the list is cleared first because it is static.
            NSCCommon.DontShowErrors = true;
            NSCCommon.Errors.Clear();
            NSCCommon.ShowError("broken", "Here");
            Assert.Equal(new[] { "In Here: broken" }, NSCCommon.Errors);
        }

        [Fact]
        public void InputBoxGivesTheTextOnOkAndEmptyOnCancel()
        {
            Assert.Equal("typed", AnswerInputBox(b => { b.textBox1.Text = "typed"; b.cmdOK.PerformClick(); }));
            Assert.Equal("", AnswerInputBox(b => { b.textBox1.Text = "typed"; b.cmdCancel.PerformClick(); }));
        }

        /// <summary>
        /// InputBox is modal and blocks this thread, so a 100 ms timer polls the open forms, finds
        /// the fInputBox, checks its prompt and default text and runs the answer, whose button
        /// click closes the box and lets InputBox return.
        /// </summary>
        private static string AnswerInputBox(Action<fInputBox> answer)
        {
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                fInputBox box = Application.OpenForms.OfType<fInputBox>().FirstOrDefault();
                // On early ticks the box may not exist or be shown yet; returning keeps the timer
                // polling.
                if (box == null || !box.Visible) return;
                // Stopped before answering so a later tick cannot act on the closing box a second
                // time.
                timer.Stop();
                Assert.Equal("Your name?", box.label1.Text);
                Assert.Equal("default", box.textBox1.Text);
                answer(box);
            };
            timer.Start();
            string result = NSCCommon.InputBox("Your name?", "Question", "default");
            timer.Dispose();
            return result;
        }

        [Fact]
        public void FormPropertiesRoundTrip()
        {
            // SetBounds(40, 30, 320, 240) is left, top, width, height; a new form with the same
            // Name and number 7 must get back Top 30, Left 40, Height 240, Width 320 and the
            // Manual start position.
            Form saved = new Form { Name = "RoundTripForm", StartPosition = FormStartPosition.Manual };
            saved.SetBounds(40, 30, 320, 240);
            NSCCommon.SaveFormProperties(saved, 7);
            Form loaded = new Form { Name = "RoundTripForm" };
            NSCCommon.LoadFormProperties(loaded, 7);
            Assert.Equal(FormStartPosition.Manual, loaded.StartPosition);
            Assert.Equal(new[] { 30, 40, 240, 320 }, new[] { loaded.Top, loaded.Left, loaded.Height, loaded.Width });
        }

        [Fact]
        public void RunCmdRunsAProgramAndReportsAMissingOne()
        {
            // A unique temp path: the file exists afterwards only if touch ran with the argument,
            // so a touch program has to be on the path.
            string target = Path.Combine(Path.GetTempPath(), "runcmd_" + Guid.NewGuid().ToString("N"));
            string err;
            Assert.True(NSCCommon.RunCMD("touch", target, false, "", ProcessWindowStyle.Hidden, out err));
            Assert.True(File.Exists(target));
            File.Delete(target);
            Assert.False(NSCCommon.RunCMD("no-such-program-here", "", false, "", ProcessWindowStyle.Hidden, out err));
            Assert.NotEqual("", err);
        }
    }
}
