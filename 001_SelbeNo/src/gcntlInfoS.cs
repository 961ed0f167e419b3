/*
 * A user control that shows a message label above a read-only grid of extra fields, errors or
 * comments for the current record, loaded from GlobalInfo.Options according to the chosen info
 * type. Callers set Type, and for comments also Line and AlternateLine, then call Show, which
 * reloads only when one of those setters marked a change since the last reload. Column widths of
 * the first table style are saved on Clear and Dispose, and restored on each reload, under
 * ColumnSettingsName plus the numeric type, so each type keeps its own widths.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.ComponentModel;

namespace SelbeNo
{
    public class gcntlInfoS : UserControl
    {
        private LinearLayoutPanel llMain;
        private IContainer components;
        internal Label lblmsg;
        private gcntDataGrid dgInfo;
        private string lclMsg;
        /// <summary>
        /// The numeric values matter: InfoType turns them into the suffix of the column-width
        /// settings key.
        /// </summary>
        public enum eInfoType
        {
            eInfoTypeBins = 0,
            eInfoTypeLots = 1,
            eInfoTypeSerials = 2,
            eInfoTypeExtra = 3,
            eInfoTypeErrors = 4,
            eInfoTypeComments = 5
        }
        private eInfoType myType;
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Saves widths before the components are disposed, using the same key that Show
            // restores from.
            if (this.dgInfo.TableStyles != null && this.dgInfo.TableStyles.Count > 0 && !String.IsNullOrEmpty(ColumnSettingsName))
            {
                Window.SaveColumnWidths(dgInfo.TableStyles[0], this.ColumnSettingsName + this.InfoType);
            }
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
            this.lblmsg = new System.Windows.Forms.Label();
            this.dgInfo = new SelbeNo.gcntDataGrid();
            this.SuspendLayout();
            // 
            // lblmsg
            // 
            this.lblmsg.Name = "lblmsg";
            this.lblmsg.TabStop = false;
            // 
            // dgInfo
            // 
            this.dgInfo.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgInfo.Name = "dgInfo";
            this.dgInfo.TabStop = false;
            // 
            // gcntlInfoS
            // 

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.llMain.LayoutMargin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.llMain.AddControl(this.lblmsg, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.Fixed, System.Drawing.Scaling.Scaled(new System.Drawing.Size(0, 21)).Height);
            this.llMain.AddControl(this.dgInfo, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.FillEvenly, 0);
            this.llMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Controls.Add(llMain);
            this.Name = "gcntlInfoS";
            Window.ScaleControl(this);
            this.ResumeLayout(false);

        }

        #endregion
        /// <summary>
        /// Gives the enum's integer as text, e.g. eInfoTypeComments gives "5", so a
        /// ColumnSettingsName of "Info" yields the key "Info5".
        /// </summary>
        private string InfoType
        {
            get
            {
                return ((int)myType).ToString();
            }
        }
        /// <summary>
        /// Change flag set by the Line and Type setters and cleared by Show.
        /// </summary>
        private bool lineChanged = false;
        private int line = 0;
        public int Line
        {
            get { return line; }
            set
            {
                 lineChanged = true; 
                 line = value; 
            }
        }
        private bool alternateLineChanged = false;
        private int alternateLine = 0;
        public int AlternateLine 
        { 
            get { return alternateLine; }
            set { alternateLineChanged = true; alternateLine = value; }
        }

        /// <summary>
        /// Write-only, and it marks a change only when the type actually differs.
        /// </summary>
        public eInfoType Type { set { if (myType != value) { lineChanged = true; } myType = value; } }
        /// <summary>
        /// Widths are saved before unbinding. The change flags are left as they are, so a later
        /// Show reloads only if a setter was used since the last reload.
        /// </summary>
        public void Clear()
        {
            if (this.dgInfo.TableStyles != null && this.dgInfo.TableStyles.Count > 0 && !String.IsNullOrEmpty(ColumnSettingsName))
            {
                Window.SaveColumnWidths(dgInfo.TableStyles[0], this.ColumnSettingsName + this.InfoType);
            }
            this.lblmsg.Visible = false;
            dgInfo.DataSource = null;
        }

        /// <summary>
        /// Kept in lclMsg so the parameterless Show can reuse it.
        /// </summary>
        public string Message
        {
            set
            {
                lclMsg = value;
                this.lblmsg.Text = value;
            }
        }
        public string ColumnSettingsName { get; set; }

        public new void Show()
        {
            Show(lclMsg);
        }
        public new void Show(string Message)
        {
            // Refreshes only when Line or AlternateLine was assigned, or Type changed, since the
            // last refresh, so repeated calls for the same line skip the reload; assigning the
            // same line still counts as a change.
            if (!this.alternateLineChanged && !this.lineChanged) { return; }
            // Both flags are cleared before loading, so a later call with no new assignment
            // returns early.
            this.lineChanged = false;
            this.alternateLineChanged = false;
            Window.Waiting(true);
            lclMsg = Message;
            this.lblmsg.Text = Message;
            this.lblmsg.Visible = true;
            dgInfo.RowHeadersVisible = false;
            dgInfo.ReadOnly = true;
            dgInfo.SelectionBackColor = this.dgInfo.BackColor;
            dgInfo.SelectionForeColor = this.dgInfo.ForeColor;
            dgInfo.Left = 3;
            // Insets the grid 3 pixels on each side.
            dgInfo.Width = this.Width - 6;
            DataTable tblFld = null;
            System.Drawing.Font baseFont;
            System.Drawing.Font headerFont;
            System.Drawing.Font errorFont;
            // Bins, Lots and Serials have no case here, so for those types tblFld stays null and
            // the grid is bound to nothing.
            switch (myType)
            {
                case eInfoType.eInfoTypeExtra:
                    tblFld = GlobalInfo.Options.ExtraView(GlobalInfo.Status.ID);
                    if (!dgInfo.TableStyles.Contains(GlobalInfo.Options.View))
                    {
                        headerFont = new System.Drawing.Font(dgInfo.Font.Name, dgInfo.Font.Size, System.Drawing.FontStyle.Bold);
                        dgInfo.TableStyles.Add(GlobalInfo.Options.ExtraStyle(headerFont, dgInfo));
                    }
                    break;
                case eInfoType.eInfoTypeErrors:
                    tblFld = GlobalInfo.Options.ErrorView(GlobalInfo.Status.ID);
                    if (!dgInfo.TableStyles.Contains(GlobalInfo.Options.View))
                    {
                        errorFont = new System.Drawing.Font(dgInfo.Font.Name, dgInfo.Font.Size, System.Drawing.FontStyle.Bold);
                        dgInfo.TableStyles.Add(GlobalInfo.Options.ErrorStyle(errorFont, dgInfo));
                    }
                    break;
                case eInfoType.eInfoTypeComments:
                    tblFld = GlobalInfo.Options.CommentView(GlobalInfo.Status.ID, this.Line, this.AlternateLine);
                    if (!dgInfo.TableStyles.Contains(GlobalInfo.Options.View))
                    {
                        baseFont = new System.Drawing.Font(dgInfo.Font.Name, dgInfo.Font.Size, System.Drawing.FontStyle.Bold);
                        dgInfo.TableStyles.Add(GlobalInfo.Options.CommentStyle(baseFont, dgInfo));
                    }
                    this.Line = 0; 
                    dgInfo.ReadOnly = true;
                break;
            }
            dgInfo.RowHeadersVisible = false;
            dgInfo.CaptionVisible = false;
            // Restores widths under the same key used by Clear and Dispose. This happens after any
            // style was added, so a newly added style also gets its saved widths.
            if (this.dgInfo.TableStyles.Count > 0 && !String.IsNullOrEmpty(ColumnSettingsName))
            {
                Window.RestoreColumnWidths(dgInfo.TableStyles[0], this.ColumnSettingsName + this.InfoType);
            }
            dgInfo.DataSource = tblFld;
            Window.Waiting(false);
        }

        public gcntlInfoS()
        {
            // llMain must exist before InitializeComponent runs, because that method sets llMain's
            // margin and adds the label and grid to it.
            this.llMain = new LinearLayoutPanel(Orientation.Vertical);
            this.llMain.BackColor = GlobalInfo.gblBackColor;
            lclMsg = string.Empty;
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }
    }
}
