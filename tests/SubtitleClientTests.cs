/*
 * Tests the subtitle client directly. Movie writes movie files of seeded random bytes and places
 * the subtitles the service should return for their hashes in StandIns.SubtitleFolder. Download
 * runs Client.Main_old on a BackgroundWorker with a path, a comma list of languages and switches.
 * Results are read from the completed worker's Result and Error and from the files saved beside
 * the movies. Client.movieFormats is static and set before folder runs, and Movie is also used by
 * the window tests.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using SubtitleClient;
using Xunit;

namespace Tests
{
    [Collection("stand-ins")]
    public class SubtitleClientTests
    {
        /// <summary>
        /// Runs Client.Main_old on a BackgroundWorker as the GetMySubtitle window does.
        /// </summary>
        internal static RunWorkerCompletedEventArgs Download(params string[] args)
        {
            var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            RunWorkerCompletedEventArgs done = null;
            var finished = new ManualResetEvent(false);
            // A non-zero return from Main_old clears Result; an exception it throws reaches
            // done.Error through the worker.
            worker.DoWork += (s, e) => { if (Client.Main_old((string[])e.Argument, worker, e) != 0) e.Result = null; };
            worker.RunWorkerCompleted += (s, e) => { done = e; finished.Set(); };
            worker.RunWorkerAsync(args);
            // The test thread blocks on the event for up to 60 s, and the assertion fails on
            // timeout.
            Assert.True(finished.WaitOne(60000));
            return done;
        }

        internal static string Movie(string folder, string name, int seed)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name);
            // 150000 bytes seeded by seed, so each test gets fixed contents and a hash of its own.
            var bytes = new byte[150000];
            new Random(seed).NextBytes(bytes);
            File.WriteAllBytes(path, bytes);
            string hash = SubtitleUtils.HashToString(SubtitleUtils.ComputeHash(path));
            // Subtitles are filed as hash.eng.srt and hash.spa.srt, and each text names the movie
            // so a test can tell whose subtitle was saved.
            File.WriteAllText(Path.Combine(StandIns.SubtitleFolder, hash + ".eng.srt"), "1\r\n00:00:20,000 --> 00:00:22,000\r\nHello " + name + "\r\n");
            File.WriteAllText(Path.Combine(StandIns.SubtitleFolder, hash + ".spa.srt"), "1\r\n00:00:20,000 --> 00:00:22,000\r\nHola " + name + "\r\n");
            return path;
        }

        static string NewFolder()
        {
            // Unlike the window tests' helper this only builds the path, so a Download of it sees
            // a path that does not exist.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void DownloadsSubtitlesForAMovieAndAFolder()
        {
            string folder = NewFolder();
            string movie = Movie(folder, "first.avi", 1);
            // en is saved under the plain first.srt and es as first.es.srt; Result counts the 2
            // saved files.
            var done = Download(movie, "en,es");
            Assert.Null(done.Error);
            Assert.Equal(2, done.Result);
            Assert.Contains("Hello first.avi", File.ReadAllText(Path.Combine(folder, "first.srt")));
            Assert.Contains("Hola first.avi", File.ReadAllText(Path.Combine(folder, "first.es.srt")));

            Movie(folder, "second.avi", 2);
            // Only avi files count as movies in folder runs; the field is static and stays set for
            // later tests.
            Client.movieFormats = new[] { "avi" };
            // Both movies in the folder get both languages, 2 × 2 = 4.
            done = Download(folder, "en,es");
            Assert.Null(done.Error);
            Assert.Equal(4, done.Result);
            Assert.Contains("Hola second.avi", File.ReadAllText(Path.Combine(folder, "second.es.srt")));
        }

        [Fact]
        public void EmptyFolderAndMissingPathReportTheirErrors()
        {
            string empty = NewFolder();
            Directory.CreateDirectory(empty);
            Client.movieFormats = new[] { "avi" };
            // An empty folder names itself in the error; a path that is neither a file nor a
            // folder has a message of its own.
            Assert.StartsWith("No movie to search subtitles for in " + empty, Download(empty, "en").Error.Message);
            Assert.Equal("'' is neither a file nor a folder", Download(NewFolder(), "en").Error.Message);
        }

        [Fact]
        public void MovieHashAddsSizeAndTheWordsOfFirstAndLastChunk()
        {
            // 131072 zero bytes add nothing, so the hash is the size alone, 0x20000.
            string path = TempFile.Write(new byte[131072], ".avi");
            Assert.Equal("0000000000020000", SubtitleUtils.HashToString(SubtitleUtils.ComputeHash(path)));
            // a 64 KiB file is its own first and last chunk, so its words count twice
            var bytes = new byte[65536];
            // Byte 0 makes the first 8-byte word 1 and byte 65528 makes the last one 0x10; with
            // size 0x10000 the hash is 0x10000 + 2 × (1 + 0x10) = 0x10022.
            bytes[0] = 1;
            bytes[65528] = 0x10;
            path = TempFile.Write(bytes, ".avi");
            Assert.Equal("0000000000010022", SubtitleUtils.HashToString(SubtitleUtils.ComputeHash(path)));
        }

        [Fact]
        public void MovieFileNamesItsSubtitles()
        {
            string folder = NewFolder();
            string movie = Movie(folder, "film.avi", 3);
            File.WriteAllText(Path.Combine(folder, "film.en.sub"), "old");
            var file = new MovieFile { filename = movie };
            // Given the formats and the language, getOldSubtitle finds film.en.sub as the movie's
            // existing subtitle.
            file.getOldSubtitle(new List<string> { "srt", "sub" }, Client.theLangMap, "en");
            Assert.Equal(Path.Combine(folder, "film.en.sub"), file.oldSubtitle);

            file.subtitle = new byte[] { 65 };
            file.subRes = new oSubInfo { ISO639 = "en", SubFormat = "SRT" };
            // The first save of en takes the plain film.srt, and _lastSubtitleFileName, a static,
            // holds the name of the latest save; es with 1 as third argument becomes
            // film.es.1.srt.
            file.saveSubtitle(true, false, 0, false);
            Assert.Equal(Path.Combine(folder, "film.srt"), MovieFile._lastSubtitleFileName);
            file.subRes = new oSubInfo { ISO639 = "es", SubFormat = "srt" };
            file.saveSubtitle(true, false, 1, false);
            Assert.Equal(Path.Combine(folder, "film.es.1.srt"), MovieFile._lastSubtitleFileName);

            // a new run keeps an existing file unless told to overwrite it, and removes the old one when asked
            var again = new MovieFile { filename = movie, oldSubtitle = file.oldSubtitle, subtitle = new byte[] { 66 }, subRes = new oSubInfo { ISO639 = "en", SubFormat = "srt" } };
            // film.srt exists and this call does not overwrite, so en goes to film.en.srt; the old
            // film.en.sub is deleted, and film.srt still holds the byte 65 written first, read
            // back as "A".
            again.saveSubtitle(false, true, 0, false);
            Assert.Equal(Path.Combine(folder, "film.en.srt"), MovieFile._lastSubtitleFileName);
            Assert.False(File.Exists(file.oldSubtitle));
            Assert.Equal("A", File.ReadAllText(Path.Combine(folder, "film.srt")));

            // The pattern is filled with the movie name without extension, giving "film movie",
            // and filename becomes the movie inside that folder under folder.
            again.newFolder(folder, "{0} movie");
            Assert.Equal(Path.Combine(folder, "film movie", "film.avi"), again.filename);
        }

        [Fact]
        public void WindowSwitchesReachTheirOptions()
        {
            string folder = NewFolder();
            Movie(folder, "top.avi", 21);
            File.WriteAllText(Path.Combine(folder, "top.srt"), "mine");
            Movie(Path.Combine(folder, "inner"), "deep.avi", 22);
            Client.movieFormats = new[] { "avi" };
            // without -sub the subfolder is not searched; -r leaves the movie that has a subtitle
            Assert.StartsWith("No movie to search subtitles for in", Download(folder, "en", "-r").Error.Message);
            // -sub searches it, and -n moves its movie into a folder of its own
            var done = Download(folder, "en", "-r", "-sub", "-n");
            Assert.Null(done.Error);
            Assert.Equal(1, done.Result);
            // -n placed deep.avi in a folder named after it, with its subtitle beside it; Result
            // counts 1.
            Assert.True(File.Exists(Path.Combine(folder, "deep", "deep.avi")));
            Assert.True(File.Exists(Path.Combine(folder, "deep", "deep.srt")));
            Assert.Equal("mine", File.ReadAllText(Path.Combine(folder, "top.srt")));
            // an existing subtitle is kept unless -f is given
            string top = Path.Combine(folder, "top.avi");
            // top.srt exists, so without -f the new subtitle goes to top.en.srt.
            Assert.Equal(1, Download(top, "en").Result);
            Assert.Equal("mine", File.ReadAllText(Path.Combine(folder, "top.srt")));
            Assert.Contains("Hello top.avi", File.ReadAllText(Path.Combine(folder, "top.en.srt")));
            // With -f the same download replaces top.srt.
            Assert.Equal(1, Download(top, "en", "-f").Result);
            Assert.Contains("Hello top.avi", File.ReadAllText(Path.Combine(folder, "top.srt")));
            // a language that maps to no code asks for none
            Assert.Equal("No subtitles were found", Download(top, "xx").Error.Message);
        }
    }
}
