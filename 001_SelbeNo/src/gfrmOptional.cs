/*
 * Collects values for the optional fields of the current status ID, with one date picker or text
 * box per option and each field prefilled from GlobalInfo.Options. A ControlChain builds the
 * layout, and its Post, Reset and Close events accept, clear or cancel. The controls are rebuilt
 * on activation whenever the status ID or the program has changed since the last build.
 * ShowDialogAsync stores the callbacks, hides the parent and shows this form modally. Accept
 * validates and saves each field in order.
 */
using global::System.Diagnostics;
using global::System.Drawing;
using global::System.Windows.Forms;
using System;
using System.Collections.Generic;

namespace SelbeNo
{
	public class gfrmOptional : FormBase
	{
		private System.ComponentModel.IContainer components;
		internal System.Windows.Forms.Label lblHeader;
		/// <summary>
		/// Program and ID the current controls were built for; Activated compares them with the
		/// global values.
		/// </summary>
		private gclsInfo.eProgram lclProgram;
		private string lclID;
		/// <summary>
		/// Number of optional fields; Boxes[i - 1] holds option i, because options are numbered
		/// from 1.
		/// </summary>
		private int OptionCnt = 0;
		private List<Control> Boxes;
        /// <summary>
        /// These three are set by ShowDialogAsync and read when posting or cancelling.
        /// </summary>
        private Action okAction;
        private Action cancelAction;
        private Form parent;
		
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.lblHeader = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblHeader
			// 
			this.lblHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblHeader.Location = new System.Drawing.Point(0, 11);
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(240, 20);
			this.lblHeader.TabIndex = 26;
			this.lblHeader.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// gfrmOptional
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.lblHeader);
			this.Name = "gfrmOptional";
			this.Text = GlobalInfo.gblSystemName;
			this.ResumeLayout(false);
		}
		
		public gfrmOptional() : base(GlobalInfo.gblProgram)
		{
			Load += gfrmOptional_Load;
			Activated += gfrmOptional_Activated;
			InitializeComponent();
		}
		#region ControlChain
		private ControlChain _cChain;
		
		private ControlChain cChain {
			get { return _cChain; }
			// Moves the Post, Reset and Close subscriptions from the old chain to the new one, so
			// assigning null detaches the handlers from a chain that is being disposed.
			set {
				if (_cChain != null) {
					_cChain.Post -= cChain_Post;
					_cChain.Reset -= cChain_Reset;
					_cChain.Close -= cChain_Close;
				}
				_cChain = value;
				if (_cChain != null) {
					_cChain.Post += cChain_Post;
					_cChain.Reset += cChain_Reset;
					_cChain.Close += cChain_Close;
				}
			}
		}
		#endregion
		
		
		private void SetupForm()
		{
			Window.Top(lblHeader);
			// Options.ID is set from the status ID before the option count and items are read.
			GlobalInfo.Options.ID = GlobalInfo.Status.ID;
			lclID = GlobalInfo.Options.ID;
			lclProgram = GlobalInfo.gblProgram;
			OptionCnt = GlobalInfo.Options.OptionalCount;
			if (Boxes != null) {
				for (int i = 0; i < Boxes.Count - 1; i++) {
					Controls.Remove(Boxes[i]);
				}
				Boxes.Clear();
			} else {
				Boxes = new List<Control>();
			}
			// Tears down the previous chain by disposing its field controls in reverse order as
			// they are removed, then its panels and post button.
			if (cChain != null) {
				for (int i = cChain.MainPanel.Controls.Count - 1; i >= 0; i--) {
					Control C = cChain.MainPanel.Controls[i];
					gmdlUtility.WriteDebug("gfrmOptional.SetupForm", C.Name);
					cChain.MainPanel.Controls.Remove(C);
					C.Dispose();
				}
				Controls.Remove(cChain.MainPanel);
				cChain.MainPanel.Dispose();
				Controls.Remove(cChain.PanelBtns);
				cChain.PostButton.Dispose();
				cChain.PanelBtns.Dispose();
				cChain = null;
			}
			cChain = new ControlChain(this);
			Controls.Add(cChain.CreateMainPanel(Window.Below(lblHeader)));
			{
				int loopTo = OptionCnt;
				for (int i = 1; i <= loopTo; i++) {
					// Date-type options get a date picker and every other type gets a text box,
					// each labelled with its prompt followed by a colon.
					if (GlobalInfo.Options.OptionalItem(i).Type == clsOptions.eCodeType.eCTDate)
						{
						Boxes.Add(cChain.CreateDTP(GlobalInfo.Options.OptionalItem(i).Code, GlobalInfo.Options.OptionalItem(i).Prompt + ":"));
					}
					else
					{
						Boxes.Add(cChain.CreateTB(eFieldType.Other, GlobalInfo.Options.OptionalItem(i).Code, GlobalInfo.Options.OptionalItem(i).Prompt + ":"));
					}
					Boxes[i - 1].Text = GlobalInfo.Options.GetGeneric(i);
				}
			}
			lblHeader.Text = GlobalInfo.gblMsg + " : " + GlobalInfo.Status.ID;
			cChain.PostButtonText = R.gcAccept;
			cChain.ExitButtonText = "Cancel";
			Controls.Add(cChain.AddButtons());
			cChain.SetupForm(gclsInfo.eProgram.eUnknown, -1, Window.Below(lblHeader));
			cChain.FirstFocus();
			cChain.ForceFocus();
		}
		
		
		private void Clear()
		{
			// Empties every field and ignores any exception, then returns focus to the first
			// field.
			try {
				foreach (Control C in Boxes) {
					C.Text = string.Empty;
				}
			} catch {
			}
			cChain.FirstFocus();
			cChain.ForceFocus();
		}
		
		private void gfrmOptional_Activated(object sender, System.EventArgs e)
		{
			// Both comparisons run because of |; a change in either one rebuilds the form.
			if (lclID != GlobalInfo.Status.ID | lclProgram != GlobalInfo.gblProgram) {
				SetupForm();
			}
			// The chain handlers act only while CurrentForm holds this form's name.
			gmdlMain.CurrentForm = Name;
		}
		
		private void gfrmOptional_Load(object sender, System.EventArgs e)
		{
			Window.GlobalFormSetup(this);
			Activated += gfrmOptional_Activated;
			gfrmOptional_Activated(sender, e);
		}
		
		private void cChain_Post()
		{
			if (gmdlMain.CurrentForm != Name)
				return;
			int i = 0;
			{
				var loopTo = OptionCnt;
				for (i = 1; i <= loopTo; i++) {
					// Stops at the first invalid field and focuses it. Fields before it are
					// already saved: with three options and option 2 invalid, option 1 is stored
					// and the form stays open.
					if (!OptionValid(i, Boxes[i - 1].Text)) {
						Boxes[i - 1].Focus();
						return;
					}
					GlobalInfo.Options.SetGeneric(i, Boxes[i - 1].Text);
				}
			}
			DialogResult = DialogResult.OK;
            if (okAction != null)
            {
                // When a parent was given, this form is hidden and the parent is shown before the
                // callback runs.
                if (parent != null)
                {
                    this.Hide();
                    parent.Show();
                }
                okAction();
            }
			this.Close();
        }
		
		private void cChain_Reset()
		{
			if (gmdlMain.CurrentForm != Name)
				return;
			Clear();
		}
		
		private void cChain_Close()
		{
			if (gmdlMain.CurrentForm != Name)
				return;
			DialogResult = DialogResult.Cancel;
            if (cancelAction != null)
            {
                if (parent != null)
                {
                    this.Hide();
                    parent.Show();
                }
                cancelAction();
            }
            this.Close();
        }
		
		private bool OptionValid(int Item, string Info)
		{
			// A required field fails when its text is blank after trimming; a field whose code is
			// VIA must also be found in the Via list.
			if (GlobalInfo.Options.OptionalItem(Item).Required & string.IsNullOrEmpty(Info.Trim())) {
				Window.mBoxError(GlobalInfo.Options.OptionalItem(Item).Prompt + " Required", GlobalInfo.gblSystemName);
				return false;
			}
			if (GlobalInfo.Options.OptionalItem(Item).Code == "VIA") {
				if (!GlobalInfo.Lists.Lookup("Via", Info.Trim())) {
					Window.mBoxError("Invalid ship via code", GlobalInfo.gblSystemName);
					return false;
				}
			}
			return true;
		}
		
		internal override void ProcessScans()
		{
			ProcessingScans = true;
			try {
				while (Convert.ToBoolean(GlobalInfo.gblScans.Count)) {
					// Each queued scan goes to the chain, which routes it to its fields.
					cChain.ProcessInput(GlobalInfo.gblScans.Dequeue().ToString());
				}
			} finally {
				ProcessingScans = false;
			}
		}

        /// <summary>
        /// Parent must be non-null because it is hidden without a check. ShowDialog returns only
        /// after Post or Close has run a callback and closed the form.
        /// </summary>
        public void ShowDialogAsync(Action OkAction, Action CancelAction, Form Parent)
        {
            okAction = OkAction;
            cancelAction = CancelAction;
            parent = Parent;
            parent.Hide();
            base.ShowDialog();
        }
    }
}
