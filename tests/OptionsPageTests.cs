/*
 * Tests for the temperature-standards options page, driven the way the host's options dialog
 * drives it. The Dialog helper builds an instrument whose standards file is a fresh temp path,
 * shows the page's panel in a form, and finds its standards grid. Edits go through the grid's
 * editing control; combo picks and row-button clicks are raised through the grid's protected event
 * methods. Tests check grid columns and cells and the panel's ModifiedList, while the instrument's
 * own list changes only when the panel is saved. Dispose closes the form and deletes the file.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CalroVex.InstrumentSupport;
using CalroVex.Mercury.General;
using CalroVex.Mercury.GeneralUI.Options;
using CalroVex.MercuryDeviceSupport;
using CalroVex.ThermalResources.Properties;
using CalroVex.Utils;
using Xunit;

namespace CalroVex.Mercury.GeneralUI.Tests
{
    /// <summary>
    /// Drives the options page as the host's options dialog does: it shows the panel that
    /// OptionForm returns, clicks its buttons, edits its grid, and on OK saves the panel.
    /// </summary>
    public class OptionsPageTests
    {
        /// <summary>
        /// The page of one instrument, shown in a dialog, with its standards kept in a new file.
        /// </summary>
        private sealed class Dialog : IDisposable
        {
            private readonly Form _form = new Form();

            public Dialog(InstrumentType model, bool dta = false)
            {
                // A GUID file name in the temp folder keeps each dialog's standards apart, and the
                // file is only written by a save that has changes.
                StandardsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
                Instrument = new TriosMercuryCommonInstrument(model, StandardsFile);
                // The DTA flag is set before the page and its panel are built, which is the order
                // the column-visibility cases depend on.
                Instrument.TheMercuryInstrument.Cortex.IsDtaEnabled = dta;
                Page = new TempCalOptions(Instrument);
                // The page's OptionForm is the standards panel, and the grid and buttons are found
                // inside it.
                Panel = (MainStandardsPanel)Page.OptionForm;
                _form.Controls.Add(Panel);
                // Showing the form creates the control handles that the grid needs before a cell
                // can enter edit mode.
                _form.Show();
                // Single() fails unless exactly one control with this name exists anywhere under
                // the panel.
                Grid = (DataGridView)Panel.Controls.Find("standardsGrid", true).Single();
            }

            public string StandardsFile { get; }
            public TriosMercuryCommonInstrument Instrument { get; }
            public IOptionSubForm Page { get; }
            public MainStandardsPanel Panel { get; }
            public DataGridView Grid { get; }

            /// <summary>
            /// Finds the named button anywhere under the panel and clicks it, so its click handler
            /// runs as if a user clicked.
            /// </summary>
            public void Click(string button)
            {
                ((Button)Panel.Controls.Find(button, true).Single()).PerformClick();
            }

            public void Edit(int column, int row, string text)
            {
                // Text goes through the editing control and EndEdit commits it, so the value
                // passes through the grid's parsing and the panel's end-edit handling as a typed
                // value would.
                Grid.CurrentCell = Grid[column, row];
                Grid.EditingControl.Text = text;
                Grid.EndEdit();
            }

            /// <summary>
            /// Picks an item of a combo box cell, as the grid does when its list closes.
            /// </summary>
            public void Choose(int column, int row, string item)
            {
                // The combo value is set directly and the end-edit event is raised by hand, so the
                // panel's handler sees the new item.
                Grid[column, row].Value = item;
                Raise("OnCellEndEdit", column, row);
            }

            /// <summary>
            /// Clicks the button in the last column of a row.
            /// </summary>
            public void ClickRowButton(int row)
            {
                // Column 4 holds the row's Delete or Reset button.
                Raise("OnCellContentClick", 4, row);
            }

            private void Raise(string gridEvent, int column, int row)
            {
                // Calls the grid's non-public OnCellEndEdit or OnCellContentClick overload that
                // takes DataGridViewCellEventArgs, which raises the event to the panel's handlers.
                typeof(DataGridView).GetMethod(gridEvent, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(DataGridViewCellEventArgs) }, null)
                    .Invoke(Grid, new object[] { new DataGridViewCellEventArgs(column, row) });
            }

            public void Dispose()
            {
                _form.Dispose();
                // File.Delete does not throw when the file is missing, as it is whenever nothing
                // was saved.
                File.Delete(StandardsFile);
            }
        }

        [Fact]
        public void ShowsEveryStandardWithItsValuesAndNoRowButton()
        {
            using (var dialog = new Dialog(InstrumentType.DSC3))
            {
                var standards = dialog.Instrument.TemperatureStandardsList;
                Assert.Equal(standards.Count, dialog.Grid.RowCount);
                Assert.True(dialog.Grid.Columns.Cast<DataGridViewColumn>().All(x => x.Visible));
                for (int row = 0; row < standards.Count; row++)
                {
                    Assert.Equal(standards[row].UserName, dialog.Grid[0, row].Value);
                    // Column 1 shows the material as text, and column 3 is blank for Curie-point
                    // standards.
                    Assert.Equal(standards[row].IsCurie ? "Curie Point" : "Melt Point", dialog.Grid[1, row].Value);
                    Assert.Equal(standards[row].UserTemperature, dialog.Grid[2, row].Value);
                    Assert.Equal(standards[row].IsCurie ? (object)"" : standards[row].UserEnthalpy, dialog.Grid[3, row].Value);
                    // Built-in rows start with no row button, and their names are read-only.
                    Assert.Null(dialog.Grid[4, row].Value);
                    Assert.True(dialog.Grid[0, row].ReadOnly);
                }
                Assert.Equal(Resources.TemperatureCalibrationStandards, dialog.Page.LabelHeader);
            }
        }

        [Theory]
        [InlineData(InstrumentType.DSC2500, false, false, false)]
        [InlineData(InstrumentType.DSC2500, true, true, false)]
        [InlineData(InstrumentType.TPA2500, true, true, false)]
        [InlineData(InstrumentType.DSC250, true, false, true)]
        public void ShowsTheColumnsOfTheModel(InstrumentType model, bool dta, bool material, bool enthalpy)
        {
            using (var dialog = new Dialog(model, dta))
            {
                // From the cases: DSC2500 shows the material column only with DTA; TPA2500 with
                // DTA shows it as well; DSC250 shows enthalpy but not material, even with DTA.
                Assert.Equal(material, dialog.Grid.Columns[1].Visible);
                Assert.Equal(enthalpy, dialog.Grid.Columns[3].Visible);
            }
        }

        [Fact]
        public void AddNumbersNewStandardsThatCanBeRenamedAndDeleted()
        {
            using (var dialog = new Dialog(InstrumentType.DSC3))
            {
                int count = dialog.Grid.RowCount;
                dialog.Click("addRow");
                dialog.Click("addRow");

                Assert.Equal(count + 2, dialog.Grid.RowCount);
                // New rows are named "New Standard", then "New Standard1" when that name is taken.
                Assert.Equal(new[] { "New Standard", "New Standard1" }, dialog.Panel.ModifiedList.Skip(count).Select(x => x.UserName));
                Assert.Equal(100f, dialog.Grid[2, count].Value);
                // A new row starts at 100 for temperature and 25 for enthalpy, with a Delete
                // button and an editable name, and it marks the panel dirty.
                Assert.Equal(25f, dialog.Grid[3, count].Value);
                Assert.Equal("Delete", dialog.Grid[4, count].Value);
                Assert.False(dialog.Grid[0, count].ReadOnly);
                Assert.True(dialog.Panel.Dirty);

                // Renaming the first new row frees "New Standard", so the next add takes that name
                // instead of counting on, and the renamed row keeps "Gallium".
                dialog.Edit(0, count, "Gallium");
                dialog.Click("addRow");
                Assert.Equal("New Standard", dialog.Panel.ModifiedList.Last().UserName);
                Assert.Equal("Gallium", dialog.Panel.ModifiedList[count].UserName);
            }
        }

        [Theory]
        [InlineData(InstrumentType.DSC2500, 100f, true)]
        [InlineData(InstrumentType.DSC250, 0f, false)]
        public void AddStartsByModel(InstrumentType model, float temperature, bool curie)
        {
            // DTA is on for both cases: DSC2500 starts a new standard at 100 as a Curie point with
            // a blank enthalpy, while DSC250 starts at 0 as a melt point with enthalpy 25.
            using (var dialog = new Dialog(model, true))
            {
                dialog.Click("addRow");

                var added = dialog.Panel.ModifiedList.Last();
                Assert.Equal(temperature, added.UserTemperature);
                Assert.Equal(curie, added.IsCurie);
                Assert.Equal(curie ? (object)"" : 25f, dialog.Grid[3, dialog.Grid.RowCount - 1].Value);
            }
        }

        [Fact]
        public void EditsChangeTheStandardAndMarkTheChange()
        {
            using (var dialog = new Dialog(InstrumentType.DSC3))
            {
                var indium = dialog.Panel.ModifiedList[0];
                dialog.Edit(2, 0, "160.5");
                dialog.Edit(3, 0, "30");

                // On a built-in row, the edit changes the user value but keeps the default at
                // 156.6.
                Assert.Equal(160.5f, indium.UserTemperature);
                Assert.Equal(156.6f, indium.DefaultTemperature);
                Assert.Equal(30f, indium.UserEnthalpy);
                Assert.True(dialog.Grid[2, 0].Style.Font.Bold);
                // Changed cells turn bold and show their default with two decimals as a tooltip,
                // and the row button becomes Reset.
                Assert.Equal("Default: 156.60", dialog.Grid[2, 0].ToolTipText);
                Assert.Equal("Default: 28.71", dialog.Grid[3, 0].ToolTipText);
                Assert.Equal("Reset", dialog.Grid[4, 0].Value);
                // The instrument's list still holds the old value, since edits stay in
                // ModifiedList until a save.
                Assert.Equal(156.6f, dialog.Instrument.TemperatureStandardsList[0].UserTemperature);
            }
        }

        [Fact]
        public void AUserStandardTakesItsValuesAsDefaultsAndItsMaterial()
        {
            using (var dialog = new Dialog(InstrumentType.DSC3))
            {
                dialog.Click("addRow");
                int row = dialog.Grid.RowCount - 1;
                // On a user standard the edited temperature also becomes its default, so it does
                // not count as user-modified and the button stays Delete.
                dialog.Edit(2, row, "29.76");
                // Choosing Curie Point blanks the enthalpy cell and locks it; switching back to
                // Melt Point restores 25 and unlocks it.
                dialog.Choose(1, row, "Curie Point");

                var added = dialog.Panel.ModifiedList[row];
                Assert.Equal(29.76f, added.DefaultTemperature);
                Assert.False(added.HasUserModifiedTemp);
                Assert.True(added.IsCurie);
                Assert.Equal("", dialog.Grid[3, row].Value);
                Assert.True(dialog.Grid[3, row].ReadOnly);
                Assert.Equal("Delete", dialog.Grid[4, row].Value);

                dialog.Choose(1, row, "Melt Point");
                Assert.False(added.IsCurie);
                Assert.Equal(25f, dialog.Grid[3, row].Value);
                Assert.False(dialog.Grid[3, row].ReadOnly);
            }
        }

        [Fact]
        public void TextThatIsNoNumberIsIgnored()
        {
            using (var dialog = new Dialog(InstrumentType.DSC3))
            {
                dialog.Edit(2, 1, "abc");
                // CancelEdit drops the rejected text so the next cell can be edited.
                dialog.Grid.CancelEdit();
                dialog.Edit(3, 1, "NaN");

                // Row 1 keeps the values it was loaded with, and since neither entry is taken, the
                // panel is not dirty.
                Assert.Equal(231.93f, dialog.Panel.ModifiedList[1].UserTemperature);
                Assert.Equal(60.46f, dialog.Panel.ModifiedList[1].UserEnthalpy);
                Assert.False(dialog.Panel.Dirty);
            }
        }

        [Fact]
        public void ANameThatAnotherRowHasIsRefusedWithAMessage()
        {
            using (var dialog = new Dialog(InstrumentType.DSC3))
            {
                dialog.Click("addRow");
                int row = dialog.Grid.RowCount - 1;
                // The name "indium" is refused here, so the row keeps "New Standard" and a message
                // box is shown.
                dialog.Edit(0, row, "indium");

                Assert.Equal("New Standard", dialog.Panel.ModifiedList[row].UserName);
                Form box = null;
                // The edit returns while the box is open, so the test polls the open forms every
                // 50 ms, up to 100 times (5 seconds), for one with the box's title.
                for (int wait = 0; wait < 100 && box == null; wait++)
                {
                    Thread.Sleep(50);
                    box = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Text == Resources.BadStandardNameTitle);
                }
                Assert.NotNull(box);
                // TAMessageBox.Shown keeps the title and text of each box, checked here as index 0
                // and 1.
                Assert.Contains(TAMessageBox.Shown, x => x[0] == Resources.BadStandardNameTitle && x[1] == Resources.DuplicateStandardName);
                // Invoke runs Close on the thread that owns the box.
                box.Invoke(new Action(box.Close));
            }
        }

        [Fact]
        public void TheRowButtonDeletesAUserRowAndResetsABuiltInRow()
        {
            using (var dialog = new Dialog(InstrumentType.DSC3))
            {
                int count = dialog.Grid.RowCount;
                dialog.Click("addRow");
                dialog.Edit(2, 0, "160");

                // The added row at index count is clicked first; deleting it leaves row 0 in place
                // for the Reset click.
                dialog.ClickRowButton(count);
                dialog.ClickRowButton(0);

                Assert.Equal(count, dialog.Grid.RowCount);
                Assert.Equal(count, dialog.Panel.ModifiedList.Count);
                // Reset returns row 0 to its default of 156.6 and clears the row button.
                Assert.Equal(156.6f, dialog.Panel.ModifiedList[0].UserTemperature);
                Assert.Equal(156.6f, dialog.Grid[2, 0].Value);
                Assert.Null(dialog.Grid[4, 0].Value);
            }
        }

        [Fact]
        public void RestoreAllDeletesUserRowsAndResetsTheOthers()
        {
            using (var dialog = new Dialog(InstrumentType.DSC3))
            {
                int count = dialog.Grid.RowCount;
                dialog.Click("addRow");
                // Row 2's enthalpy is changed so the restore can be seen bringing it back to its
                // loaded value.
                dialog.Edit(3, 2, "24");
                dialog.Click("addRow");

                // Restore All drops every user row and clears all user changes on the built-in
                // rows.
                dialog.Click("restoreBtn");

                Assert.Equal(count, dialog.Grid.RowCount);
                Assert.DoesNotContain(dialog.Panel.ModifiedList, x => x.Standard == DefaultStandardsEnum.UserStandard || x.HasUserModifiedEnthalpy);
                Assert.Equal(23.01f, dialog.Grid[3, 2].Value);
            }
        }

        [Fact]
        public void OkSavesOnlyWhatChangedAndTheSavedTableReadsBack()
        {
            using (var dialog = new Dialog(InstrumentType.DSC3))
            {
                // A save with nothing changed still returns true but writes no file.
                Assert.True(((IOptionsPanel)dialog.Panel).SaveDataChanges(true));
                Assert.False(File.Exists(dialog.StandardsFile));

                var before = dialog.Instrument.TemperatureStandardsList;
                dialog.Click("addRow");
                dialog.Edit(0, before.Count, "Gallium");
                // The rename is not yet in the instrument's list; only ModifiedList holds the new
                // row.
                Assert.Equal(before.Count, dialog.Instrument.TemperatureStandardsList.Count);

                Assert.True(((IOptionsPanel)dialog.Panel).SaveDataChanges(true));
                // Save, then DialogClosed, in the order the host calls them on OK.
                dialog.Page.DialogClosed();

                Assert.Equal("Gallium", dialog.Instrument.TemperatureStandardsList.Last().UserName);
                // A new instrument that reads the same file sees one more standard, marked as a
                // user standard.
                var reread = new TriosMercuryCommonInstrument(InstrumentType.DSC3, dialog.StandardsFile).TemperatureStandardsList;
                Assert.Equal(before.Count + 1, reread.Count);
                Assert.Equal("Gallium", reread.Last().UserName);
                Assert.Equal(DefaultStandardsEnum.UserStandard, reread.Last().Standard);
            }
        }
    }
}
