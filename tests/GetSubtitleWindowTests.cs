/*
 * Drives GetMySubtitleForm end to end. Each test seeds movie files whose subtitles the service
 * started by StandIns holds, then writes the shared WebUtils settings the form reads. It opens the
 * form on a path, pumps messages until the download ends, and checks the status text, the saved
 * files and the message box titles. The settings are static shared state, so tests that change an
 * option set it back afterwards. The collection attribute runs these tests one at a time, together
 * with the other classes that use the StandIns services.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GetMySubtitle;
using WebUtils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The get-subtitles window against the subtitle stand-in, opened as Program opens it.
    /// </summary>
    [Collection("stand-ins")]
    public class GetSubtitleWindowTests
    {
        /// <summary>
        /// Reads the text of the first item on the strip named _statusStrip, where the form reports
        /// the result of a download.
        /// </summary>
        static string Status(Form form)
        {
            return TranslatorWindowTests.Find<StatusStrip>(form, "_statusStrip").Items[0].Text;
        }

        /// <summary>
        /// Clears Exact and Any, sets Selected, and replaces the language list with just the given
        /// codes, so no code left by an earlier test can stay checked when the form opens.
        /// </summary>
        static void Languages(params string[] codes)
        {
            var settings = WebUtils.Properties.Settings.Default;
            settings.Exact = settings.Any = false;
            settings.Selected = true;
            settings.Languages = new StringCollection();
            settings.Languages.AddRange(codes);
        }

        /// <summary>
        /// Puts the path in the location box as well as passing it to the constructor; once shown
        /// with a path and a checked language the form starts downloading, so callers follow this
        /// with WaitForDownload or Dismissed.
        /// </summary>
        static GetMySubtitleForm Open(string path)
        {
            var form = new GetMySubtitleForm(path);
            form._txtLocation.Text = path;
            form.Show();
            return form;
        }

        /// <summary>
        /// Pumps messages until the download has ended; returns the title of a message box shown.
        /// </summary>
        static string WaitForDownload(Form form)
        {
            // The form is shown without a message loop of its own, so DoEvents is what lets its
            // events run; Dismissed hands back the title of any message box raised meanwhile, or
            // null.
            return TranslatorWindowTests.Dismissed(() =>
            {
                var watch = Stopwatch.StartNew();
                Application.DoEvents();
                // The loop ends when the Get button shows "&Get Subtitle(s)" again, taken as the
                // end of the download, or after 60 seconds, so a stuck download fails the
                // assertions below instead of hanging the run.
                while (TranslatorWindowTests.Find<Button>(form, "_buttonGetSubTitle").Text != "&Get Subtitle(s)" && watch.Elapsed.TotalSeconds < 60)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                // One more pass handles messages queued by the last change, so the status text is
                // current before the caller reads it.
                Application.DoEvents();
            });
        }

        /// <summary>
        /// Each test gets its own empty folder named by a fresh GUID under the temp directory, so
        /// file names never clash across tests.
        /// </summary>
        static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void DownloadsForAMovieThenTranslatesAndPlays()
        {
            string folder = NewFolder();
            // Seed 11 gives this movie its own random contents and hence its own hash, under which
            // Movie files an English and a Spanish subtitle for the service.
            string movie = SubtitleClientTests.Movie(folder, "film.avi", 11);
            Languages("en", "es");
            using (var form = Open(movie))
            {
                // Null means no message box appeared; with two languages the status counts 2 files
                // and names the Spanish one last, while English takes the movie's plain name
                // film.srt.
                Assert.Null(WaitForDownload(form));
                // the client names the movie's folder with a backslash, which MONO_IOMAP takes as a separator
                Assert.Equal("Downloaded 2 files, last:" + Path.Combine(folder, "film.es.srt"), Status(form).Replace('\\', '/'));
                Assert.Contains("Hello film.avi", File.ReadAllText(Path.Combine(folder, "film.srt")));

                string log = Path.Combine(folder, "opened.log");
                Environment.SetEnvironmentVariable("XDG_OPEN_LOG", log);
                // The stubs folder goes first on PATH so the program the Play button launches is
                // taken from there; the test expects that program to write the path it was given
                // into the file named by XDG_OPEN_LOG.
                Environment.SetEnvironmentVariable("PATH", Path.Combine(StandIns.Root, "stubs") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
                TranslatorWindowTests.Find<Button>(form, "_btnPlay").PerformClick();
                // The launched program runs as a separate process, so the log is polled for up to
                // 100 × 50 ms = 5 s.
                for (int i = 0; i < 100 && !File.Exists(log); i++)
                    Thread.Sleep(50);
                Assert.Equal(movie, File.ReadAllText(log).Trim());

                // Translate opens a FreeTranslatorForm loaded with the subtitle just saved; Single
                // fails unless exactly one is open, and it is closed before the window so no form
                // is left for the next test.
                TranslatorWindowTests.Find<Button>(form, "_buttonTranslate").PerformClick();
                FreeTranslatorForm translator = Application.OpenForms.OfType<FreeTranslatorForm>().Single();
                Assert.Contains("Hello film.avi", translator._rtbSource.Text);
                Assert.Equal(Path.Combine(folder, "film.srt"), translator._lblStatus.Text);
                translator.Close();
                form.Close();
            }
        }

        [Fact]
        public void DownloadsForAFolderWithSubfoldersAndOnlyNewFiles()
        {
            string folder = NewFolder();
            SubtitleClientTests.Movie(folder, "old.avi", 12);
            // old.avi already has a subtitle holding this test's own text, so with NewFiles set it
            // must be skipped and left unchanged.
            File.WriteAllText(Path.Combine(folder, "old.srt"), "mine");
            // The new movie sits in a subfolder; with Spanish as the only language it is still
            // saved under the plain name new.srt.
            SubtitleClientTests.Movie(Path.Combine(folder, "inner"), "new.mkv", 13);
            Languages("es");
            WebUtils.Properties.Settings.Default.NewFiles = true;
            using (var form = Open(folder))
            {
                // Opening on a folder leaves the subfolders box checked, which is how
                // inner/new.mkv is found.
                Assert.True(TranslatorWindowTests.Find<CheckBox>(form, "_checkBoxSubfolders").Checked);
                Assert.Null(WaitForDownload(form));
                Assert.Equal("Downloaded 1 files, last:" + Path.Combine(folder, "inner", "new.srt"), Status(form));
                Assert.Equal("mine", File.ReadAllText(Path.Combine(folder, "old.srt")));
                form.Close();
            }
            // NewFiles is shared static state, so it is cleared for the tests that follow.
            WebUtils.Properties.Settings.Default.NewFiles = false;
        }

        [Fact]
        public void InsertLanguageInNameNamesEverySubtitleWithItsLanguage()
        {
            string folder = NewFolder();
            SubtitleClientTests.Movie(folder, "film.avi", 14);
            Languages("en", "es");
            // With Rename on, both subtitles carry their language in the name.
            WebUtils.Properties.Settings.Default.Rename = true;
            using (var form = Open(folder))
            {
                Assert.Null(WaitForDownload(form));
                form.Close();
            }
            // Rename is cleared before the check because the settings are shared; sorted, the
            // folder then holds only the movie, film.en.srt and film.es.srt, so no plain film.srt
            // was written.
            WebUtils.Properties.Settings.Default.Rename = false;
            Assert.Equal(new[] { "film.avi", "film.en.srt", "film.es.srt" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f));
        }

        [Fact]
        public void NoPathOrNoLanguageShowsItsMessage()
        {
            Languages("en");
            GetMySubtitleForm form = null;
            // opened on a path with a language checked, the download starts at once
            Assert.Equal("No target selected", TranslatorWindowTests.Dismissed(() => form = Open(Path.Combine(NewFolder(), "missing.avi"))));
            // form was assigned inside the lambda, so the window that showed the missing-path box
            // is the one reused and closed here.
            using (form)
            {
                var list = TranslatorWindowTests.Find<CheckedListBox>(form, "_checkedListBox");
                // CheckedIndices is a live view of the list, so it is copied with ToList before
                // unchecking changes it.
                foreach (int i in list.CheckedIndices.Cast<int>().ToList())
                    list.SetItemChecked(i, false);
                // The click handler is called directly with null sender and args; with nothing
                // checked it shows its message instead of starting.
                Assert.Equal("No languages were selected", TranslatorWindowTests.Dismissed(() => form._buttonGetSubTitle_Click(null, null)));
                form.Close();
            }
        }

        [Fact]
        public void ChosenLanguagesAndOptionsComeBack()
        {
            Languages("fr");
            string folder = NewFolder();
            using (var form = Open(folder))
            {
                // The new folder holds no movie, so the download ends in an error box, while the
                // checked list still shows only fr as set by Languages.
                Assert.Equal("Error getting the subtitles", WaitForDownload(form));
                var list = TranslatorWindowTests.Find<CheckedListBox>(form, "_checkedListBox");
                Assert.Equal(new[] { "fr" }, list.CheckedItems.Cast<SubtitleClient.langMap>().Select(l => l.twoLetter));
                // de is found by its two-letter code rather than a fixed index, so the order of
                // the list does not matter.
                list.SetItemChecked(list.Items.Cast<SubtitleClient.langMap>().ToList().FindIndex(l => l.twoLetter == "de"), true);
                TranslatorWindowTests.Find<CheckBox>(form, "_checkBoxFolders").Checked = true;
                TranslatorWindowTests.Find<RadioButton>(form, "_radioButtonExact").Checked = false;
                // Closing the window writes the checked languages and the options back to the
                // settings read below.
                form.Close();
            }
            var settings = WebUtils.Properties.Settings.Default;
            // Sorted, because the saved order follows the list rather than the order of checking.
            Assert.Equal(new[] { "de", "fr" }, settings.Languages.Cast<string>().OrderBy(l => l));
            Assert.True(settings.CreateFolders);
            // Reopening the same empty folder ends in the error box again; its title is ignored
            // here, and only the restored controls are checked.
            using (var form = Open(folder))
            {
                WaitForDownload(form);
                Assert.True(TranslatorWindowTests.Find<CheckBox>(form, "_checkBoxFolders").Checked);
                Assert.Equal(2, TranslatorWindowTests.Find<CheckedListBox>(form, "_checkedListBox").CheckedItems.Count);
                form.Close();
            }
            // CreateFolders is cleared for later tests; the language list is replaced by the next
            // call to Languages.
            settings.CreateFolders = false;
        }
    }
}
