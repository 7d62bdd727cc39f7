using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Globalization;
using CalroVex.CommonComponents.ResultsHandler.InstrumentGeneral;
using CalroVex.InstrumentSupport;
using CalroVex.MercuryDeviceSupport;
using CalroVex.Mercury.General;
using CalroVex.ThermalResources;
using CalroVex.Utils;

namespace CalroVex.Mercury.GeneralUI.Options
{
    using Properties = CalroVex.ThermalResources.Properties;

    /// <summary>
    /// Calibration Standards Panel
    /// </summary>
    public partial class TempCalOptions : Panel, CalroVex.Utils.IOptionSubForm
    {
        private readonly Font _boldFont;
        private readonly Font _defFont;
        private readonly TriosMercuryCommonInstrument _instrument;

        // cell/column indexes
        private const int iName = 0;
        private const int iMaterial = 1;
        private const int iTmRef = 2;
        private const int iHfRef = 3;
        private const int iBtnCol = 4;
        #region UI control event handlers

        #region constructors
        public TempCalOptions(IInstrument instrument)
        {
            // Everything below this check uses TriosMercuryCommonInstrument members, so any other
            // IInstrument is rejected here rather than failing later.
            _instrument = instrument as TriosMercuryCommonInstrument;
            if (_instrument == null)
            {
                throw new Exception("Instrument is not of type TriosMercuryCommonInstrument!!!!");
            }
            InitializeComponent();
            // The grid edits a copy of the list; the instrument's list stays unchanged until
            // MainStandardsPanel.SaveDataChanges assigns it back.
            mainPanel.ModifiedList = new List<MercuryTemperatureKCellStandard>(_instrument.TemperatureStandardsList);

            // Column visibility by model: DSC2500/TPA2500 show Material only when DTA is enabled
            // and never show enthalpy; DSC3 shows all columns; every other model hides Material.
            if (_instrument.InstrumentType == InstrumentType.DSC2500 || _instrument.InstrumentType == InstrumentType.TPA2500)
            {
                if (!_instrument.TheMercuryInstrument.Cortex.IsDtaEnabled)
                {
                    this.standardsGrid.Columns[iMaterial].Visible = false;
                }
                this.standardsGrid.Columns[iHfRef].Visible = false;// QT-171 Hide Reference Enthalpy for DSC2500
            }
            else if(_instrument.InstrumentType != InstrumentType.DSC3) 
            {
                this.standardsGrid.Columns[iMaterial].Visible = false; // hide the Material Type column
            }
            // The button column width is set from the grid width minus the header and the name,
            // temperature and enthalpy columns, with 2 pixels spare for the border.
            this.standardsGrid.EditMode = DataGridViewEditMode.EditOnEnter;
            // button column takes the remaining width
            this.standardsGrid.Columns[iBtnCol].Width = this.standardsGrid.Width - this.standardsGrid.RowHeadersWidth - this.standardsGrid.Columns[iName].Width - this.standardsGrid.Columns[iHfRef].Width - this.standardsGrid.Columns[iTmRef].Width-2; 
            // The bold and regular fonts are made once here and shared by every cell, which
            // FillRow switches between.
            this._boldFont = new System.Drawing.Font(this.standardsGrid.Font, FontStyle.Bold);
            this._defFont = new System.Drawing.Font(this.standardsGrid.Font, FontStyle.Regular);
            this.mainPanel.Instrument = this._instrument;
        }

        /// <summary>
        /// Leaves _instrument and the list null, so FillRow and OnAddStandard cannot run on an
        /// instance built this way.
        /// </summary>
        public TempCalOptions()
        {
            InitializeComponent();
        }
        #endregion constructors

        #region control event handlers

        private void OnCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // A duplicate name is replaced in the cell by CheckUniqueStandard with the standard's
            // previous name, and the return skips UpdateCell, so the model keeps that name too.
            if ((e.ColumnIndex == iName) && !CheckUniqueStandard(sender as DataGridView, e.RowIndex, e.ColumnIndex, mainPanel.ModifiedList.ElementAt(e.RowIndex).UserName))
            {
                // The message box is shown on another task so that CellEndEdit returns without
                // waiting for the user.
                Task.Factory.StartNew(() =>
                    TAMessageBox.Show(
                        MainApp.App.MainForm,
                        Properties.Resources.BadStandardNameTitle,
                        Properties.Resources.DuplicateStandardName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error)
                        );
                return;
            }
            object value = standardsGrid[e.ColumnIndex, e.RowIndex].Value;
            // Mono's grid gives an edited number back in the type of the value it replaced, where
            // .NET gives the typed text, so the value is read as text either way.
            UpdateCell(e.RowIndex, e.ColumnIndex, value?.ToString());
        }

        private void OnCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == iBtnCol)
            {
                // For user rows this deletes the standard; for built-in rows it restores the
                // default values.
                resetToReference(e.RowIndex);
            }
        }

        private void OnAddStandard(object sender, EventArgs e)
        {
            MercuryTemperatureKCellStandard newItem;

            // A new standard starts at 100 on DSC3 and DSC2500 and at 0 on other models, with the
            // other value set to 25.
            if (_instrument.InstrumentType == InstrumentType.DSC3 || _instrument.InstrumentType == InstrumentType.DSC2500)
            {
                newItem = new MercuryTemperatureKCellStandard(DefaultStandardsEnum.UserStandard,
                   UniqueStandardName(Properties.Resources.NewStandard),100f,25.0f);
            }
            else
            {
                newItem = new MercuryTemperatureKCellStandard(DefaultStandardsEnum.UserStandard,
                   UniqueStandardName(Properties.Resources.NewStandard), 0, 25.0f);
            }

            // On DSC2500 new standards are Curie points, so FillRow leaves their enthalpy blank
            // and read-only.
            if (_instrument.InstrumentType == InstrumentType.DSC2500)
            { 
                // Added for QT-3056.
                newItem.IsCurie = true;
            }
            mainPanel.ModifiedList.Add(newItem);
            mainPanel.Dirty = true;
            // The list append must happen before FillRow, because FillRow reads the list at the
            // same row index through isUserRow.
            int rowNo = standardsGrid.RowCount;
            standardsGrid.RowCount = rowNo + 1;
            FillRow(rowNo, newItem);
            // Explicitly unlocks the name, since the name column is read-only by default.
            standardsGrid[iName, rowNo].ReadOnly = false;
        }
        /// <summary>
        /// Reset one row back to default, either deleting or reverting to factory values
        /// </summary>
        /// <param name="iRow">the row to reset</param>
        void resetToReference(int iRow)
        {
            // Grid rows and ModifiedList entries share the same index; removing from both keeps
            // them lined up.
            var std = mainPanel.ModifiedList.ElementAt(iRow);
            if (isUserRow(iRow))
            {
                mainPanel.ModifiedList.Remove(std);
                standardsGrid.Rows.RemoveAt(iRow);
            }
            else
            {
                std.UserEnthalpy = std.DefaultEnthalpy;
                std.UserTemperature = std.DefaultTemperature;
                FillRow(iRow, std);
            }
            mainPanel.Dirty = true;
        }
        /// <summary>
        ///  Make sure the new name is unique
        /// </summary>
        /// <param name="baseName">the original name</param>
        /// <returns>new name that will be unique or the original if it already was</returns>
        private string UniqueStandardName([Localizable(false)] string baseName)
        {
            // Picks the first free numeric suffix: if "Name" and "Name1" exist, the result is
            // "Name2". The check is case-sensitive, unlike CheckUniqueStandard.
            if (mainPanel.ModifiedList.FirstOrDefault(x => x.UserName == baseName) != null)
            {
                string uniqueName;
                int i = 1;
                do
                {
                    uniqueName = baseName + (i++);
                } while (mainPanel.ModifiedList.FirstOrDefault(x => x.UserName == uniqueName) != null);
                return uniqueName;
            }
            else
            {
                return baseName;
            }
        }

        /// <summary>
        /// Since we are trying to see user changes on the temperature and enthalpy columns,
        /// we need to change the color of the cell text to a visible color
        /// </summary>
        private void onCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Edited text is forced to the normal text colour so that the value being typed is
            // visible.
            standardsGrid[e.ColumnIndex, e.RowIndex].Style.ForeColor = System.Drawing.SystemColors.WindowText;
        }
        /// <summary>
        /// delete all user entries and reset the factory values
        /// </summary>
        private void onRestoreAll(object sender, EventArgs e)
        {
            // Runs from the end of the list so that RemoveAt does not shift rows that have not
            // been visited yet.
            for (int i = mainPanel.ModifiedList.Count - 1; i >= 0; i--)
            {
                var std = mainPanel.ModifiedList.ElementAt(i);
                if (isUserRow(i))
                {
                    mainPanel.ModifiedList.Remove(std);
                    standardsGrid.Rows.RemoveAt(i);
                }
                else
                {
                    std.UserEnthalpy = std.DefaultEnthalpy;
                    std.UserTemperature = std.DefaultTemperature;
                    FillRow(i, std);
                }
                mainPanel.Dirty = true;
            }
        }
        /// <summary>
        /// Even when the Reset button is hidden (value==null), let the table look
        /// as if it is there to keep the UI from looking like it 'jumps' as the
        /// Reset button appears and disappears
        /// </summary>
        private void onCellPaint(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex == iBtnCol && e.Value == null)
            {
                paintHidden(e);
            }
        }
        private void paintHidden(DataGridViewCellPaintingEventArgs e)
        {
            // Fills the cell with the background colour and draws only the border, so a null
            // button value shows an empty framed cell while the column width stays the same.
            using (SolidBrush brush = new SolidBrush(this.standardsGrid.BackgroundColor))
            {
                e.Graphics.FillRectangle(brush, e.CellBounds);
            }
            Rectangle border = e.CellBounds;
            border.Width -= 1;
            border.Height -= 1;
            using (Pen pen = new Pen(this.standardsGrid.GridColor))
            {
                e.Graphics.DrawRectangle(pen, border);
            }
            // Handled stops the default painting, which would otherwise draw a button with no
            // text.
            e.Handled = true;
        }
        #endregion control event handlers

        #region Interface implementations
        public string ComboListString
        {
            get { return Properties.Resources.TempStandards; }
        }
        public Image PictureHeader
        {
            get { return Properties.Resources.Computer; }
        }
        public string LabelHeader
        {
            get {return Properties.Resources.TemperatureCalibrationStandards;} 
        }
        public Panel OptionForm
        {
            get
            {
                // The grid is rebuilt from ModifiedList every time the panel is requested.
                FillStandards();
                return this.mainPanel;
            }
        }
        public void DialogClosed()
        {
            // intentionally left empty
        }
        #endregion
        #endregion UI event handlers
        #region utils
        /// <summary>
        /// Fill the entire grid with all the saved entries
        /// </summary>
        private void FillStandards()
        {
            if (mainPanel.ModifiedList != null)
            {
                // Sets RowCount before filling so every index FillRow writes to already exists.
                this.standardsGrid.RowCount = mainPanel.ModifiedList.Count; // allocate rows first for performance
                int i = 0;
                foreach (MercuryTemperatureKCellStandard std in mainPanel.ModifiedList)
                {
                    FillRow(i++, std);
                }
            }
        }
        /// <summary>
        /// used to decide what kind of user-changes we have
        /// </summary>
        private bool isUserRow(int iRow)
        {
            var stdRow = mainPanel.ModifiedList.ElementAt(iRow);
            // Only standards of kind UserStandard can be deleted and renamed; all others are only
            // reset.
            return  stdRow.Standard == DefaultStandardsEnum.UserStandard;
        }
        /// <summary>
        /// fill one row of the table, setting the readonly status, hilighting user-modified cells,
        /// hiding the reset button, tooltips showing default values, etc
        /// </summary>
        private void FillRow(int iRow, MercuryTemperatureKCellStandard standard)
        {
            bool markTemp = false;
            bool markEnthalpy = false;
            bool isUserStandard = isUserRow(iRow);
            // name
            standardsGrid[iName, iRow].Value = standard.UserName;
            standardsGrid[iName, iRow].Style.Font = isUserStandard ? this._boldFont : this._defFont;
            standardsGrid[iName, iRow].ReadOnly = ! isUserStandard;
            // material type
            standardsGrid[iMaterial, iRow].Value = standard.IsCurie
                ? Properties.Resources.CuriePoint
                : Properties.Resources.MeltPoint;
            if (standard.Standard != DefaultStandardsEnum.UserStandard)
            {
                ((DataGridViewComboBoxCell)standardsGrid[iMaterial, iRow]).DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
                standardsGrid[iMaterial, iRow].ReadOnly = true;
            }
            else
            {
                ((DataGridViewComboBoxCell)standardsGrid[iMaterial, iRow]).DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
            }
            // temperature
            standardsGrid[iTmRef, iRow].Value = standard.UserTemperature;
            markTemp = standard.HasUserModifiedTemp;

            // On DSC2500 a changed enthalpy is never marked, which matches the hidden enthalpy
            // column on that model.
            if (_instrument.InstrumentType != InstrumentType.DSC2500) 
            {
                markEnthalpy = standard.HasUserModifiedEnthalpy;
            }

            standardsGrid[iTmRef, iRow].Style.Font = markTemp || isUserStandard ? this._boldFont : this._defFont;
            // The tooltip shows the default only for a changed value, with two decimals, for
            // example 156.6 shown as 156.60.
            standardsGrid[iTmRef, iRow].ToolTipText = markTemp ? Properties.Resources.OptionDSCStandards_fillRow_Default__ + standard.DefaultTemperature.ToString("F2") : "";
            // enthalpy
            if (standard.IsCurie)
            {
                // A Curie point has no enthalpy; the blank, read-only cell keeps it from being
                // edited.
                standardsGrid[iHfRef, iRow].Value = ""; // NO enthalpy for curie points
                standardsGrid[iHfRef, iRow].ReadOnly = true;
            }
            else
            {
                standardsGrid[iHfRef, iRow].Value = standard.UserEnthalpy;
                standardsGrid[iHfRef, iRow].ReadOnly = false;
            }
            standardsGrid[iHfRef, iRow].Style.Font = markEnthalpy || isUserStandard ? this._boldFont : this._defFont;
            standardsGrid[iHfRef, iRow].ToolTipText = markEnthalpy ? Properties.Resources.OptionDSCStandards_fillRow_Default__ + standard.DefaultEnthalpy.ToString("F2") : "";
            // row header text
            standardsGrid.Rows[iRow].HeaderCell.Value = (iRow + 1).ToString(CultureInfo.InvariantCulture);
            // reset button
            
            if (isUserStandard)
            {
                    standardsGrid[iBtnCol, iRow].Value = Properties.Resources.OptionDSCStandards_fillRow_Delete;
            }
            else
            {
                    // A null value hides the Reset button, which onCellPaint then draws as an
                    // empty cell.
                    standardsGrid[iBtnCol, iRow].Value = (markTemp || markEnthalpy ? Properties.Resources.OptionDSCStandards_fillRow_Reset : null);
            }
        }
        /// <summary>
        /// based on what col was edited, change the underlying MercuryTemperatureKCellStandard item
        /// </summary>
        /// <param name="iRow">the row that was edited</param>
        /// <param name="iCol">the column that was edited</param>
        /// <param name="valStr">the new value as a string</param>
        private void UpdateCell(int iRow, int iCol, string valStr)
        {
            MercuryTemperatureKCellStandard stdData = mainPanel.ModifiedList.ElementAt(iRow);
            // A null value, such as after a cleared cell, changes nothing in the model but still
            // redraws the row.
            if (valStr != null)
            {
                switch (iCol)
                {
                    case iName:
                        if (stdData.UserName != valStr)
                        {
                            stdData.UserName = valStr;
                            mainPanel.Dirty = true;
                        }
                        break;
                    case iMaterial:
                        if (valStr == Properties.Resources.CuriePoint && !stdData.IsCurie)
                        {
                            stdData.IsCurie = true;
                            mainPanel.Dirty = true;
                        }
                        else if (valStr != Properties.Resources.CuriePoint && stdData.IsCurie)
                        {
                            stdData.IsCurie = false;
                            mainPanel.Dirty = true;
                        }
                        break;
                    case iTmRef:
                        float temp;
                        // float.TryParse uses the current culture; text that does not parse or
                        // gives NaN is ignored, and FillRow then puts back the stored value.
                        if (float.TryParse(valStr, out temp) && !float.IsNaN(temp))
                        {
                            stdData.UserTemperature = temp;
                            if (isUserRow(iRow)) // when new, update the resetable numbers
                            {
                                // For user standards the default tracks the entered value, so such
                                // rows are never marked as modified and have no Reset button.
                                stdData.DefaultTemperature = stdData.UserTemperature;
                            }
                            mainPanel.Dirty = true;
                        }
                        break;
                    case iHfRef:
                        float hf;
                        if (float.TryParse(valStr, out hf) && !float.IsNaN(hf))
                        {
                            stdData.UserEnthalpy = hf;
                            if (isUserRow(iRow))
                            {
                                stdData.DefaultEnthalpy = stdData.UserEnthalpy;
                            }
                            mainPanel.Dirty = true;
                        }
                        break;
                    default:
                        break;
                }
            }
            FillRow(iRow, stdData);
        }
        /// <summary>
        /// Check if the standard name is unique in the list. If the name is not unique,
        /// the content will reset to the default name
        /// </summary>
        /// <param name="grid">the datagridview to check</param>
        /// <param name="rowIndex">the row of the value to check</param>
        /// <param name="columnIndex">the column of the value to check</param>
        /// <param name="defaultName">if this value is not unique</param>
        /// <returns>false if the standard name is not unique</returns>
        public static bool CheckUniqueStandard(DataGridView grid, int rowIndex, int columnIndex, string defaultName)
        {
            if (grid != null)
            {
                // The comparison ignores case and uses the UI culture, so "Indium" and "indium"
                // count as duplicates; the row being edited is excluded.
                string curValue = grid[columnIndex, rowIndex].Value as string;
                for (int rIndex = 0; rIndex < grid.Rows.Count; rIndex++)
                {
                    string rowName = grid[iName, rIndex].Value as string;
                    if ((string.Compare(curValue, rowName,true,CultureInfo.CurrentUICulture) == 0) && rIndex != rowIndex)
                    {
                        grid[iName, rIndex].Selected = false;
                        // The clashing cell is overwritten with defaultName so that the grid does
                        // not keep the duplicate.
                        grid[iName, rowIndex].Value = defaultName;
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion utils

        private void optionsBorderBox2_Load(object sender, EventArgs e)
        {

        }
    }
}
