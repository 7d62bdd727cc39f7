using System;

using CalroVex.InstrumentSupport;
using CalroVex.Utils;
using CalroVex.ThermalResources;

namespace CalroVex.Mercury.GeneralUI.Options
{
    using System.Windows.Forms;

    partial class TempCalOptions
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private OptionsBorderBox optionsBorderBox2;
        private Panel topPanel;
        private Panel fillPanel;
        private DataGridView standardsGrid;
        private MainStandardsPanel mainPanel;
        private Button addRow;
        private Button restoreBtn;
        private DataGridViewTextBoxColumn nameID;
        private DataGridViewComboBoxColumn MaterialType;
        private DataGridViewTextBoxColumn tmBox;
        private DataGridViewTextBoxColumn hfBox;
        private DataGridViewButtonColumn resetBtn;
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(global::CalroVex.Mercury.GeneralUI.Options.TempCalOptions));
            global::System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new global::System.Windows.Forms.DataGridViewCellStyle();
            global::System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new global::System.Windows.Forms.DataGridViewCellStyle();
            global::System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new global::System.Windows.Forms.DataGridViewCellStyle();
            this.topPanel = new global::System.Windows.Forms.Panel();
            this.optionsBorderBox2 = new global::CalroVex.Utils.OptionsBorderBox();
            this.fillPanel = new global::System.Windows.Forms.Panel();
            this.restoreBtn = new global::System.Windows.Forms.Button();
            this.addRow = new global::System.Windows.Forms.Button();
            this.standardsGrid = new global::System.Windows.Forms.DataGridView();
            this.nameID = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaterialType = new global::System.Windows.Forms.DataGridViewComboBoxColumn();
            this.tmBox = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
            this.hfBox = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
            this.resetBtn = new global::System.Windows.Forms.DataGridViewButtonColumn();
            this.mainPanel = new CalroVex.Mercury.GeneralUI.Options.MainStandardsPanel();
            this.topPanel.SuspendLayout();
            this.fillPanel.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.standardsGrid)).BeginInit();
            this.mainPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // topPanel
            // 
            this.topPanel.Controls.Add(this.optionsBorderBox2);
            resources.ApplyResources(this.topPanel, "topPanel");
            this.topPanel.Name = "topPanel";
            // 
            // optionsBorderBox2
            // 
            resources.ApplyResources(this.optionsBorderBox2, "optionsBorderBox2");
            this.optionsBorderBox2.BackColor = global::System.Drawing.SystemColors.Window;
            this.optionsBorderBox2.Name = "optionsBorderBox2";
            this.optionsBorderBox2.TabStop = false;
            this.optionsBorderBox2.Load += new global::System.EventHandler(this.optionsBorderBox2_Load);
            // 
            // fillPanel
            // 
            this.fillPanel.Controls.Add(this.restoreBtn);
            this.fillPanel.Controls.Add(this.addRow);
            this.fillPanel.Controls.Add(this.standardsGrid);
            resources.ApplyResources(this.fillPanel, "fillPanel");
            this.fillPanel.Name = "fillPanel";
            // 
            // restoreBtn
            // 
            resources.ApplyResources(this.restoreBtn, "restoreBtn");
            this.restoreBtn.Name = "restoreBtn";
            this.restoreBtn.UseVisualStyleBackColor = true;
            this.restoreBtn.Click += new global::System.EventHandler(this.onRestoreAll);
            // 
            // addRow
            // 
            resources.ApplyResources(this.addRow, "addRow");
            this.addRow.Name = "addRow";
            this.addRow.UseVisualStyleBackColor = true;
            this.addRow.Click += new global::System.EventHandler(this.OnAddStandard);
            // 
            // standardsGrid
            // 
            this.standardsGrid.AllowUserToAddRows = false;
            this.standardsGrid.AllowUserToOrderColumns = true;
            this.standardsGrid.AutoSizeColumnsMode = global::System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.standardsGrid.BackgroundColor = global::System.Drawing.SystemColors.Window;
            this.standardsGrid.ColumnHeadersHeightSizeMode = global::System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.standardsGrid.Columns.AddRange(new global::System.Windows.Forms.DataGridViewColumn[] {
            this.nameID,
            this.MaterialType,
            this.tmBox,
            this.hfBox,
            this.resetBtn});
            resources.ApplyResources(this.standardsGrid, "standardsGrid");
            this.standardsGrid.Name = "standardsGrid";
            this.standardsGrid.CellBeginEdit += new global::System.Windows.Forms.DataGridViewCellCancelEventHandler(this.onCellBeginEdit);
            this.standardsGrid.CellContentClick += new global::System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellContentClick);
            this.standardsGrid.CellEndEdit += new global::System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellEndEdit);
            this.standardsGrid.CellPainting += new global::System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.onCellPaint);
            // 
            // nameID
            // 
            dataGridViewCellStyle1.ForeColor = global::System.Drawing.SystemColors.WindowText;
            this.nameID.DefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.nameID, "nameID");
            this.nameID.Name = "nameID";
            // Not read-only as a whole: FillRow locks the names of built-in rows, and Mono's grid,
            // unlike .NET's, lets no cell of a read-only column be edited.
            this.nameID.SortMode = global::System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // MaterialType
            // 
            this.MaterialType.DisplayStyle = global::System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            resources.ApplyResources(this.MaterialType, "MaterialType");
            this.MaterialType.Items.AddRange(new object[] {
            "Curie Point",
            "Melt Point"});
            this.MaterialType.Name = "MaterialType";
            // 
            // tmBox
            // 
            dataGridViewCellStyle2.ForeColor = global::System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.Format = "N2";
            dataGridViewCellStyle2.NullValue = "25.0";
            this.tmBox.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.tmBox, "tmBox");
            this.tmBox.Name = "tmBox";
            this.tmBox.SortMode = global::System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // hfBox
            // 
            dataGridViewCellStyle3.ForeColor = global::System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.Format = "N2";
            dataGridViewCellStyle3.NullValue = "25";
            this.hfBox.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(this.hfBox, "hfBox");
            this.hfBox.Name = "hfBox";
            this.hfBox.SortMode = global::System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // resetBtn
            // 
            resources.ApplyResources(this.resetBtn, "resetBtn");
            this.resetBtn.Name = "resetBtn";
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.fillPanel);
            this.mainPanel.Controls.Add(this.topPanel);
            resources.ApplyResources(this.mainPanel, "mainPanel");
            this.mainPanel.Instrument = null;
            this.mainPanel.Name = "mainPanel";
            // 
            // TempCalOptions
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.mainPanel);
            resources.ApplyResources(this, "$this");
            this.Click += new System.EventHandler(this.OnAddStandard);
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.fillPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.standardsGrid)).EndInit();
            this.mainPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }


        #endregion
    }
}
