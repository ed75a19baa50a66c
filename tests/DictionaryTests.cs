/*
 * Exercises the translator's custom dictionary. Corrections are added in the dictionary window,
 * listed on its forward and reverse tabs and deleted there. They are then saved to the file at
 * FreeTranslatorForm._fileDictLoc and applied to translations after the form is opened again.
 * Other tests work directly on a small sample CustomDict, covering DataSetHelper.SelectJoinInto,
 * the whole-word and case rules of InExpression and ApplyCorrections, and shrinking and restoring
 * the dataset. Each test that opens the form deletes the dictionary file first, so it starts with
 * an empty dictionary.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WebUtils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, not in parallel, which keeps these
    /// tests from using the one dictionary file at the same time.
    /// </summary>
    [Collection("stand-ins")]
    public class DictionaryTests
    {
        static void Add(Form dictionary, string translated, string corrected)
        {
            TranslatorWindowTests.Find<TextBox>(dictionary, "_txtTranslated").Text = translated;
            TranslatorWindowTests.Find<TextBox>(dictionary, "_txtCorrected").Text = corrected;
            TranslatorWindowTests.Find<Button>(dictionary, "_btnAddTranslation").PerformClick();
        }

        /// <summary>
        /// Pumps the message queue after changing the tab, so the tab's selection handling has run
        /// before the grid is fetched and read.
        /// </summary>
        static DataGridView Tab(Form dictionary, int index, string grid)
        {
            TranslatorWindowTests.Find<TabControl>(dictionary, "_tabControl").SelectedIndex = index;
            Application.DoEvents();
            return TranslatorWindowTests.Find<DataGridView>(dictionary, grid);
        }

        /// <summary>
        /// Skips the grid's empty new-row line and renders each correction as
        /// Original&gt;Correction, the form the assertions compare against.
        /// </summary>
        static string[] Rows(DataGridView grid)
        {
            return grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Cells["Original"].Value + ">" + r.Cells["Correction"].Value).ToArray();
        }

        [Fact]
        public void CorrectionsAreAddedListedDeletedSavedAndUsed()
        {
            File.Delete(FreeTranslatorForm._fileDictLoc);
            using (var form = TranslatorWindowTests.Open())
            {
                TranslatorWindowTests.Choose(form._cbxFrom, "en");
                TranslatorWindowTests.Choose(form._cbxTo, "es");
                form._rtbSource.Text = "Hello world, the house";
                form._btnTranslate.PerformClick();
                Assert.Equal("Hola mundo, el casa", form._rtbTranslation.Text);

                // Selects 5 characters starting at index 5 of "Hola mundo, el casa", that is
                // "mundo". The dictionary window takes this selection as its text to correct, as
                // the next assertion checks.
                form._rtbTranslation.Select(5, 5);
                form._btnDictionary.PerformClick();
                Application.DoEvents();
                Form dictionary = form.OwnedForms.Single();
                Assert.Equal("mundo", TranslatorWindowTests.Find<TextBox>(dictionary, "_txtTranslated").Text);
                // The main window's Translate button stays disabled while the dictionary window is
                // open, and is enabled again once that window closes, as checked further down.
                Assert.False(form._btnTranslate.Enabled);

                Add(dictionary, "mundo", "tierra");
                Add(dictionary, "el casa", "la casa");
                // An empty text to correct adds nothing: the forward tab below lists only the two
                // earlier corrections.
                Add(dictionary, "", "nada");
                // Sorting by length descending and then reversing puts the 12-character
                // "mundo>tierra" before the 15-character "el casa>la casa", so the check does not
                // depend on the grid's own row order.
                Assert.Equal(new[] { "mundo>tierra", "el casa>la casa" }, Rows(Tab(dictionary, 1, "_dataGridViewTranslation")).OrderByDescending(r => r.Length).Reverse().ToArray());
                // Each correction gets its reverse on the third tab, so the two corrections give
                // two reverse rows, one of them tierra>mundo.
                Assert.Equal(2, Rows(Tab(dictionary, 2, "_dataGridViewReverseTranslation")).Length);
                Assert.Contains("tierra>mundo", Rows(TranslatorWindowTests.Find<DataGridView>(dictionary, "_dataGridViewReverseTranslation")));

                // a text already in a correction asks first
                Tab(dictionary, 0, "_dataGridViewTranslation");
                // Adding tierra, which is already the correction of mundo, brings up a prompt that
                // Dismissed closes and reports as "Duplicate entry". The correction is still
                // added, as the tierra>planeta row checked after the delete shows.
                Assert.Equal("Duplicate entry", TranslatorWindowTests.Dismissed(() => Add(dictionary, "tierra", "planeta")));

                DataGridView grid = Tab(dictionary, 1, "_dataGridViewTranslation");
                // Making a cell of the el casa row current is what picks the correction that the
                // Delete button removes.
                grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["Original"].Value == "el casa").Cells["Original"];
                TranslatorWindowTests.Find<Button>(dictionary, "_btnDelete").PerformClick();
                Assert.Equal(new[] { "mundo>tierra", "tierra>planeta" }, Rows(Tab(dictionary, 1, "_dataGridViewTranslation")).OrderBy(r => r).ToArray());
                dictionary.Close();
                Application.DoEvents();
                Assert.True(form._btnTranslate.Enabled);
                form.Close();
            }
            // Once the forms close, the dictionary file holds each text in a Text element, and the
            // deleted correction's text, la casa, is no longer among them.
            string saved = File.ReadAllText(FreeTranslatorForm._fileDictLoc);
            Assert.Contains("<Text>tierra</Text>", saved);
            Assert.DoesNotContain("la casa", saved);

            using (var form = TranslatorWindowTests.Open())
            {
                // Four link rows: the two corrections left, mundo>tierra and tierra>planeta, each
                // with its reverse.
                Assert.Equal(4, form.CustomDictDataset.Links.Rows.Count);
                form._rtbSource.Text = "Hello world, the house";
                form._btnTranslate.PerformClick();
                // world comes back as mundo and is corrected to tierra, but tierra is not then
                // corrected again to planeta. el casa stays as it is because its correction was
                // deleted.
                Assert.Equal("Hola tierra, el casa", form._rtbTranslation.Text);

                // a save that fails is shown
                form._btnDictionary.PerformClick();
                Application.DoEvents();
                // Putting a directory where the dictionary file goes makes the save fail when the
                // dictionary window closes, and that failure is shown as "Dataset error".
                File.Delete(FreeTranslatorForm._fileDictLoc);
                Directory.CreateDirectory(FreeTranslatorForm._fileDictLoc);
                Assert.Equal("Dataset error", TranslatorWindowTests.Dismissed(() => form.OwnedForms.Single().Close()));
                Directory.Delete(FreeTranslatorForm._fileDictLoc);
                form.Close();
            }
            File.Delete(FreeTranslatorForm._fileDictLoc);
        }

        /// <summary>
        /// Two corrections share a text: deleting one, on either tab, removes it and its reverse
        /// and leaves the other with its reverse, in the file and in later translations.
        /// </summary>
        [Fact]
        public void DeletingACorrectionLeavesTheOnesThatShareItsTexts()
        {
            File.Delete(FreeTranslatorForm._fileDictLoc);
            using (var form = TranslatorWindowTests.Open())
            {
                TranslatorWindowTests.Choose(form._cbxFrom, "en");
                TranslatorWindowTests.Choose(form._cbxTo, "es");
                form._btnDictionary.PerformClick();
                Application.DoEvents();
                Form dictionary = form.OwnedForms.Single();
                Add(dictionary, "hola", "buenas");
                Add(dictionary, "saludos", "buenas");
                Add(dictionary, "mundo", "tierra");
                // Each tuple gives the tab index, the grid name, the delete button and the
                // Original text of the row to delete. The first deletes saludos>buenas on the
                // forward tab, the second tierra>mundo, the reverse of mundo>tierra, on the
                // reverse tab.
                foreach (var delete in new[] { Tuple.Create(1, "_dataGridViewTranslation", "_btnDelete", "saludos"), Tuple.Create(2, "_dataGridViewReverseTranslation", "_btnDelete2", "tierra") })
                {
                    DataGridView grid = Tab(dictionary, delete.Item1, delete.Item2);
                    grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["Original"].Value == delete.Item4).Cells["Original"];
                    TranslatorWindowTests.Find<Button>(dictionary, delete.Item3).PerformClick();
                }
                // hola>buenas and its reverse survive even though saludos>buenas shared buenas
                // with them. Deleting on the reverse tab also removed mundo>tierra from the
                // forward tab.
                Assert.Equal(new[] { "hola>buenas" }, Rows(Tab(dictionary, 1, "_dataGridViewTranslation")));
                Assert.Equal(new[] { "buenas>hola" }, Rows(Tab(dictionary, 2, "_dataGridViewReverseTranslation")));
                dictionary.Close();
                form.Close();
            }
            string saved = File.ReadAllText(FreeTranslatorForm._fileDictLoc);
            // buenas stays in the file because the remaining correction uses it, while saludos and
            // tierra are gone.
            Assert.Contains("<Text>buenas</Text>", saved);
            Assert.DoesNotContain("saludos", saved);
            Assert.DoesNotContain("tierra", saved);

            using (var form = TranslatorWindowTests.Open())
            {
                // One correction and its reverse give two links.
                Assert.Equal(2, form.CustomDictDataset.Links.Rows.Count);
                form._rtbSource.Text = "Hello world";
                form._btnTranslate.PerformClick();
                // The translation's first word is corrected to buenas by the remaining correction,
                // and mundo stays because its correction to tierra was deleted.
                Assert.Equal("buenas mundo", form._rtbTranslation.Text);
                form.Close();
            }
            File.Delete(FreeTranslatorForm._fileDictLoc);
        }

        /// <summary>
        /// Builds three texts and three links without any form. The links refer to the texts by
        /// keys 1, 2 and 3, which these tests take to be cat, Katze and dog in order of adding.
        /// Each tuple gives the source key, destination key, from language, to language and whether
        /// the match keeps case.
        /// </summary>
        static CustomDict Sample()
        {
            var dict = new CustomDict();
            foreach (string text in new[] { "cat", "Katze", "dog" })
            {
                var row = (CustomDict.RepositoryRow)dict.Repository.NewRow();
                row.Text = text;
                dict.Repository.AddRepositoryRow(row);
            }
            foreach (var link in new[] { Tuple.Create(1, 2, "en", "de", true), Tuple.Create(3, 2, "en", "de", false), Tuple.Create(2, 1, "de", "en", true) })
            {
                var row = (CustomDict.LinksRow)dict.Links.NewRow();
                row.SourceIndex = link.Item1;
                row.DestinationIndex = link.Item2;
                row.From = link.Item3;
                row.To = link.Item4;
                row.CaseSensitive = link.Item5;
                dict.Links.AddLinksRow(row);
            }
            return dict;
        }

        [Fact]
        public void SelectJoinIntoFollowsRelationsFilterAndSort()
        {
            CustomDict dict = Sample();
            var helper = new DataSetHelper(dict);
            DataTable joint;
            // The select list mixes a plain column, a column renamed by a second word, and
            // Relation.Column paths through the link's source and destination relations. The
            // filter keeps the two en links, and the descending sort on CaseSensitive puts
            // cat>Katze (true) before dog>Katze (false).
            helper.SelectJoinInto("Joint", dict.Links, "From, CaseSensitive caseing, Links_RepositorySource.Text Original,Repository_LinksDestination.Text Correction", "From = 'en'", "CaseSensitive desc", out joint);
            Assert.Equal(new[] { "From", "caseing", "Original", "Correction" }, joint.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new[] { "cat>Katze", "dog>Katze" }, joint.Rows.Cast<DataRow>().Select(r => r["Original"] + ">" + r["Correction"]));
            // The joined table is also placed in the dataset under the name given.
            Assert.Same(joint, dict.Tables["Joint"]);

            // a second join of the same name replaces the first
            helper.SelectJoinInto("Joint", dict.Links, "To", "", "", out joint);
            // With an empty filter and sort all three links come back, and the table named Joint
            // is replaced rather than added a second time.
            Assert.Equal(3, joint.Rows.Count);
            Assert.Single(dict.Tables.Cast<DataTable>(), t => t.TableName == "Joint");
            // A column path through a relation that does not exist throws ArgumentException.
            Assert.Throws<ArgumentException>(() => helper.SelectJoinInto("Joint", dict.Links, "NoSuch.Text", "", "", out joint));
        }

        [Fact]
        public void CorrectionsMatchWholeWordsAndCaseAsTheLinkSays()
        {
            // InExpression matches whole words only, with case following the comparison given: CAT
            // is found in "the cat" only when case is ignored, and cat is never found inside cats.
            Assert.True("the cat".InExpression("CAT", StringComparison.OrdinalIgnoreCase));
            Assert.False("the cat".InExpression("CAT", StringComparison.Ordinal));
            Assert.False("the cats".InExpression("cat", StringComparison.Ordinal));

            File.Delete(FreeTranslatorForm._fileDictLoc);
            using (var form = TranslatorWindowTests.Open())
            {
                form._dataset = Sample();
                TranslatorWindowTests.Choose(form._cbxFrom, "en");
                TranslatorWindowTests.Choose(form._cbxTo, "de");
                // cat -> Katze matches case; dog -> Katze does not; "cats" is another word
                Assert.Equal("Katze Cat Katze Katze cats", form.ApplyCorrections("cat Cat dog DOG cats"));
                TranslatorWindowTests.Choose(form._cbxFrom, "de");
                TranslatorWindowTests.Choose(form._cbxTo, "en");
                // In the de to en direction only the case-keeping link Katze>cat applies, so
                // lower-case katze is left alone.
                Assert.Equal("cat katze", form.ApplyCorrections("Katze katze"));
                form.Close();
            }
        }

        [Fact]
        public void ShrinkDropsUnusedTextsAndRestoreGoesOnAfterTheLargestKey()
        {
            CustomDict dict = Sample();
            var unused = (CustomDict.RepositoryRow)dict.Repository.NewRow();
            unused.Text = "unused";
            dict.Repository.AddRepositoryRow(unused);
            // unused is dropped because no link refers to it, and the three linked texts keep
            // their order.
            TranslatorBase.ShrinkDataSet(dict);
            Assert.Equal(new[] { "cat", "Katze", "dog" }, dict.Repository.Rows.Cast<CustomDict.RepositoryRow>().Select(r => r.Text));

            var loaded = new CustomDict();
            using (var stream = new MemoryStream())
            {
                // Writes the dataset to XML and reads it back, so the restore runs on a dataset
                // loaded the way the dictionary file is.
                dict.WriteXml(stream);
                stream.Position = 0;
                loaded.ReadXml(stream);
            }
            TranslatorBase.RestoreDataSet(loaded);
            var row = (CustomDict.RepositoryRow)loaded.Repository.NewRow();
            row.Text = "new";
            loaded.Repository.AddRepositoryRow(row);
            // After RestoreDataSet the next new text gets key 4, one past the largest key read
            // back, which is 3.
            Assert.Equal(4, row.Index);
        }
    }
}
