/*
 * Drives FreeTranslatorForm through its own controls, the way a user would. Open shows a form and
 * pumps pending messages, and Choose picks a language by its code. Text is either set directly or
 * imported from a temporary .srt, .sub or .txt file, and PerformClick on the translate button
 * finishes translating before it returns, as the assertions that follow rely on. Dismissed wraps
 * any action that may raise a modal box, closing the box and reporting its title. Language choices
 * carry over from one form to the next, and the shared xUnit collection keeps these tests from
 * running alongside the translator tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using WebUtils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The translator window against the translator stand-in, driven as a user drives it.
    /// </summary>
    [Collection("stand-ins")]
    public class TranslatorWindowTests
    {
        /// <summary>
        /// Site text that the form writes into the credit fragments it adds around subtitle text.
        /// </summary>
        const string Site = "LanguageTranslator.codeplex.com";

        /// <summary>
        /// Builds the form with an optional file to import, shows it and runs DoEvents once. This
        /// lets load-time handlers and queued messages finish before a test touches the controls.
        /// </summary>
        internal static FreeTranslatorForm Open(string file = null)
        {
            var form = new FreeTranslatorForm(file);
            form.Show();
            Application.DoEvents();
            return form;
        }

        internal static T Find<T>(Form form, string name) where T : Control
        {
            // Searches nested containers too. Single throws when no control, or more than one
            // control, carries the name.
            return (T)form.Controls.Find(name, true).Single();
        }

        internal static void Choose(ToolStripComboBox box, string code)
        {
            // Looks the code up among the key/value pairs bound as the combo's DataSource and
            // selects by position. An unknown code gives index -1, which clears the selection, and
            // a DataSource of any other type makes the cast throw.
            box.SelectedIndex = ((List<KeyValuePair<string, string>>)box.ComboBox.DataSource).FindIndex(l => l.Key == code);
        }

        /// <summary>
        /// Runs an action that shows a message box, closes the box and returns its title.
        /// </summary>
        internal static string Dismissed(Action action)
        {
            string text = null;
            // A Windows Forms timer ticks on the UI thread's message loop, and a modal box keeps
            // pumping that loop. The tick therefore runs while action is still blocked inside the
            // box.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // The last open form that is both modal and visible is taken as the box, and text
                // keeps the title of the most recent box closed.
                Form box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                if (box != null)
                {
                    text = box.Text;
                    box.Close();
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // Disposing stops the timer even when action throws, so no tick reaches a later
                // test.
                timer.Dispose();
            }
            // Null means no box appeared while action ran.
            return text;
        }

        [Fact]
        public void TranslatesTypedTextAndShowsAccuracy()
        {
            using (var form = Open())
            {
                Choose(form._cbxFrom, "en");
                Choose(form._cbxTo, "es");
                form._rtbSource.Text = "Hello world";
                form._btnTranslate.PerformClick();
                Assert.Equal("Hola mundo", form._rtbTranslation.Text);
                // With the accuracy box unchecked, the label stays empty.
                Assert.Equal("", form._lblAccuracy.Text);

                form._rtbSource.Text = "Hi world";
                // Checking accuracy makes the click also translate the result back and compare it
                // with the source.
                form._ckbCalcAccuracy.Checked = true;
                form._btnTranslate.PerformClick();
                // back from "Hola mundo" comes "Hello world": 4 edits in 11 characters
                Assert.Equal("Hola mundo", form._rtbTranslation.Text);
                // Four edits in 11 characters leaves 7 of 11 right, which is 63.6% and is shown
                // rounded as 64%.
                Assert.Equal("Accuracy: 64%", form._lblAccuracy.Text);
            }
        }

        /// <summary>
        /// Each click makes two service calls from the window's thread; under Mono a call stalled
        /// until it timed out whenever it left the thread's synchronization context in place.
        /// </summary>
        [Fact]
        public void EveryTranslationFromTheWindowComesBack()
        {
            using (var form = Open())
            {
                Choose(form._cbxFrom, "en");
                Choose(form._cbxTo, "es");
                form._rtbSource.Text = "Hello world";
                form._ckbCalcAccuracy.Checked = true;
                // Thirty rounds make an occasional stalled call likely to show up.
                for (int i = 0; i < 30; i++)
                {
                    // Clearing first proves that each round writes its own result, instead of the
                    // previous one simply staying.
                    form._rtbTranslation.Clear();
                    // A null title means the click raised no error box.
                    Assert.Null(Dismissed(() => form._btnTranslate.PerformClick()));
                    Assert.Equal("Hola mundo", form._rtbTranslation.Text);
                }
            }
        }

        [Fact]
        public void TranslatesAnSrtFileFragmentByFragment()
        {
            // Two fragments in the file's own "HH:MM:SS,mmm --> HH:MM:SS,mmm" layout, the second
            // spanning two lines.
            string file = TempFile.Write("1\r\n00:00:20,000 --> 00:00:22,000\r\nHello world\r\n\r\n2\r\n00:00:25,000 --> 00:00:27,000\r\nThe red cat\r\nin the house\r\n", ".srt");
            using (var form = Open(file))
            {
                // Import already puts a credit fragment numbered 1, running from 4 to 16 seconds,
                // ahead of the file's text, and it rewrites timings without the spaces around the
                // arrow.
                Assert.StartsWith("1\r\n00:00:04,000-->00:00:16,000\r\n" + Site, form._rtbSource.Text);
                Choose(form._cbxFrom, "en");
                Choose(form._cbxTo, "es");
                form._btnTranslate.PerformClick();
                // The file's fragments are renumbered 2 and 3 behind the leading credit, with each
                // line translated. A closing credit numbered 4 starts 2 seconds after the last end
                // of 27 s and lasts 10 s, giving 29 to 39.
                Assert.Equal(
                    "1\r\n00:00:04,000-->00:00:16,000\r\nTranslated from English to Spanish  using FreeLanguageTranslator\r\nIt's available at http://" + Site + "\r\n\r\n" +
                    "2\r\n00:00:20,000-->00:00:22,000\r\nHola mundo\r\n\r\n" +
                    "3\r\n00:00:25,000-->00:00:27,000\r\nEl rojo gato\r\nin el casa\r\n\r\n" +
                    "4\r\n00:00:29,000-->00:00:39,000\r\nTranslated from English to Spanish  using FreeLanguageTranslator\r\nIt's available at http://" + Site + "\r\n\r\n",
                    form._rtbTranslation.Text);
            }
        }

        [Fact]
        public void EveryLineOfAnSrtFragmentIsImportedAndTranslated()
        {
            // One fragment with three text lines, to check that none is lost on import or
            // translation.
            string file = TempFile.Write("1\r\n00:00:20,000 --> 00:00:22,000\r\nThe red cat\r\nin the house\r\nthe house\r\n", ".srt");
            using (var form = Open(file))
            {
                Assert.Contains("The red cat\r\nin the house\r\nthe house\r\n", form._rtbSource.Text);
                Choose(form._cbxFrom, "en");
                Choose(form._cbxTo, "es");
                form._btnTranslate.PerformClick();
                // The fragment becomes number 2 behind the added credit, with all three lines
                // translated.
                Assert.Contains("2\r\n00:00:20,000-->00:00:22,000\r\nEl rojo gato\r\nin el casa\r\nel casa\r\n\r\n", form._rtbTranslation.Text);
            }
        }

        [Fact]
        public void TranslatesASubFileFragmentByFragment()
        {
            // Each .sub line is a pair of {start}{end} frame counts followed by text, with '|'
            // separating the lines inside a fragment.
            string file = TempFile.Write("{500}{600}Hello|world\r\n{900}{1000}The cat\r\n", ".sub");
            using (var form = Open(file))
            {
                Choose(form._cbxFrom, "en");
                Choose(form._cbxTo, "fr");
                form._btnTranslate.PerformClick();
                string logo = "Translated from English to French using FreeLanguageTranslator | It's available at http://" + Site;
                // A credit at frames 100 to 400 goes first, and one at 1100 to 2100 goes last:
                // that is 100 frames after the final end of 1000, and 1000 frames long. The '|'
                // survives translation, and "The cat" is expected back unchanged.
                Assert.Equal("{100}{400}" + logo + "\r\n{500}{600}Bonjour|monde\r\n{900}{1000}The cat\r\n{1100}{2100}" + logo + "\r\n", form._rtbTranslation.Text);
            }
        }

        /// <summary>
        /// A film-length subtitle: each fragment is compared with its own back-translation, so the
        /// figure comes at once; every second fragment comes back with 4 edits in 11 characters.
        /// </summary>
        [Fact]
        public void AccuracyOfALongSubtitleComesFragmentByFragment()
        {
            var srt = new StringBuilder();
            // Builds 1500 fragments, one per second. Fragment i starts at minute i/60+1, second
            // i%60, and lasts half a second, so i = 1499 gives 00:25:59,000 --> 00:25:59,500. Even
            // fragments say "Hello world" and odd ones "Hi world".
            for (int i = 0; i < 1500; i++)
                srt.AppendFormat("{0}\r\n00:{1:00}:{2:00},000 --> 00:{1:00}:{2:00},500\r\n{3}\r\n\r\n", i + 1, i / 60 + 1, i % 60, i % 2 == 0 ? "Hello world" : "Hi world");
            using (var form = Open(TempFile.Write(srt.ToString(), ".srt")))
            {
                Choose(form._cbxFrom, "en");
                Choose(form._cbxTo, "es");
                form._ckbCalcAccuracy.Checked = true;
                var watch = System.Diagnostics.Stopwatch.StartNew();
                form._btnTranslate.PerformClick();
                // The whole click, back-translation included, must finish within 10 seconds.
                Assert.InRange(watch.Elapsed.TotalSeconds, 0, 10);
                // Half the fragments round-trip exactly and half score 7 of 11, so (100 + 63.6) /
                // 2 is about 81.8, shown as 82%. Counting characters instead, 3000 edits over
                // 16500 characters gives the same figure.
                Assert.Equal("Accuracy: 82%", form._lblAccuracy.Text);
            }
        }

        /// <summary>
        /// The '|' that a .sub keeps between lines comes back as a line break: both are compared
        /// in one form, so a round trip that gives every word back is 100%.
        /// </summary>
        [Fact]
        public void AccuracyOfASubFileComparesItsLinesAlike()
        {
            // Both fragments hold a '|' between two lines.
            using (var form = Open(TempFile.Write("{500}{600}Hello|world\r\n{900}{1000}The cat|in the house\r\n", ".sub")))
            {
                Choose(form._cbxFrom, "en");
                Choose(form._cbxTo, "es");
                form._ckbCalcAccuracy.Checked = true;
                form._btnTranslate.PerformClick();
                Assert.Equal("Accuracy: 100%", form._lblAccuracy.Text);
            }
        }

        [Fact]
        public void ChosenLanguagesComeBackAtTheNextStart()
        {
            using (var form = Open())
            {
                Choose(form._cbxFrom, "fr");
                Choose(form._cbxTo, "de");
                // After this form closes, a fresh form must start with the same pair.
                form.Close();
            }
            using (var form = Open())
            {
                Assert.Equal("fr", form._cbxFrom.ComboBox.SelectedValue);
                Assert.Equal("de", form._cbxTo.ComboBox.SelectedValue);
                FreeTranslatorForm.PersistedData data;
                // LoadData reads the stored record that the form restores from, here checked for
                // the target code.
                FreeTranslatorForm.LoadData(out data);
                Assert.Equal("de", data.to);
            }
        }

        [Fact]
        public void UtfThirtyTwoTextOfEitherByteOrderIsImported()
        {
            using (var form = Open())
            {
                // UTF32Encoding takes (bigEndian, byteOrderMark), so the first encoding writes
                // little-endian and the second big-endian, both with a byte-order mark.
                foreach (var encoding in new[] { new UTF32Encoding(false, true), new UTF32Encoding(true, true) })
                {
                    // The mark is prepended by hand because GetBytes does not emit it.
                    string file = TempFile.Write(encoding.GetPreamble().Concat(encoding.GetBytes("Hello world")).ToArray(), ".txt");
                    Assert.True(form.ImportTextFromFile(file));
                    // The mark must not show up in the imported text.
                    Assert.Equal("Hello world", form._rtbSource.Text);
                }
            }
        }

        [Fact]
        public void AnUnreadableFileReportsItsError()
        {
            // An .srt file with no fragment layout at all.
            string file = TempFile.Write("not a subtitle", ".srt");
            using (var form = Open())
            {
                // Starting at true means the later false proves that the import call itself
                // returned false.
                bool imported = true;
                string message = Dismissed(() => imported = form.ImportTextFromFile(file));
                Assert.False(imported);
                // Dismissed returns the box's title, which names the failed import.
                Assert.Contains("Can't import the file", message);
                // The status label reports the extraction error followed by the file path.
                Assert.StartsWith("Error during text extraction from Text-file: " + file, form._lblStatus.Text);
            }
        }
    }
}
