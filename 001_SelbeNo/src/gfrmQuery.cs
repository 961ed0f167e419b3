/*
 * A form that hosts a gcntlQuery control to run a lookup of the chosen QueryType and keep the
 * user's pick. Scanned or typed input comes in through ProcessInput, which strips a
 * three-character "<X>" prefix when it fits the current query type, puts the value into the
 * control's text box and posts the query. On activation, the form resets the control when another
 * form was current, runs a preset LookupCode, and moves focus to the input box once activation
 * finishes. On deactivation, it copies the control's selection into Selected, and when the control
 * raises Closed, the form closes with OK.
 */
using System;
using System.Windows.Forms;

namespace SelbeNo
{
    public class gfrmQuery : FormBase
    {
        /// <summary>
        /// Kept on the control through QueryType. ProcessInput uses it to decide which scan
        /// prefixes are accepted.
        /// </summary>
        public enum eQueryType
        {
            None,
            StockCode,
            Bin,
            Warehouse,
            SalesOrder,
            PurchaseOrder,
            LotNumber,
            Job,
            Serial,
            LPSummary,
            LPDetail,
            LPList,
            LPListBySO,
            LPStockCode,
            RecommendedBin,
            FIFOBuckets,
            WhereUsed,
            DispatchNote,
            PalletCarton,
            Customer,
            StockCodeWithLot,
            Shipment,
            Custom0,
            Custom1,
            Custom2,
            Custom3,
            Custom4,
            Custom5,
            Custom6,
            Custom7,
            Custom8,
            Custom9
        };

        public gfrmQuery()
            : base(GlobalInfo.gblProgram)
        {
            this.Activated += new System.EventHandler(this.frm_Activated);
            this.Load += new System.EventHandler(this.frm_Load);
            this.Deactivate += new System.EventHandler(this.frm_Deactivate);

            this.InitializeComponent();
        }

        private System.ComponentModel.IContainer components;

        internal gcntlQuery Query;

        private const string URL_PREFIX = "";

        /// <summary>
        /// Tagged input keeps its value only when the tag suits the query type. For example,
        /// "&lt;B&gt;A12" on a Bin query becomes "A12", while on a StockCode query it becomes empty
        /// and nothing is posted. Input without a tag passes through unchanged.
        /// </summary>
        internal override void ProcessInput(string Scan)
        {
            string MyText = Scan;

            // The length check guards Substring(2, 1). Text that starts with "<" but whose third
            // character is not ">" is treated as untagged.
            if ((MyText.Length >= 3) && MyText.StartsWith("<") && (MyText.Substring(2, 1) == ">"))
            {
                switch (MyText.Substring(0, 3))
                {
                    case "<B>":
                        if (this.QueryType == eQueryType.Bin)
                        {
                            MyText = MyText.Substring(3);
                        }
                        else
                        {
                            MyText = string.Empty;
                        }
                        break;
                    case "<S>":
                        if (this.QueryType == eQueryType.StockCode)
                        {
                            MyText = MyText.Substring(3);
                        }
                        else
                        {
                            MyText = string.Empty;
                        }
                        break;
                    case "<O>":
                        // A dispatch note query accepts both the "<O>" and "<U>" tags.
                        if ((this.QueryType == eQueryType.SalesOrder) || (this.QueryType == eQueryType.LPListBySO) || (this.QueryType == eQueryType.DispatchNote))
                        {
                            MyText = MyText.Substring(3);
                        }
                        else
                        {
                            MyText = string.Empty;
                        }
                        break;
                    case "<U>":
                        if ((this.QueryType == eQueryType.PurchaseOrder) || (this.QueryType == eQueryType.DispatchNote))
                        {
                            MyText = MyText.Substring(3);
                        }
                        else
                        {
                            MyText = string.Empty;
                        }
                        break;
                    case "<Q>":
                        // "<Q>" input is discarded on every query type, as is any unlisted tag in
                        // the default branch.
                        MyText = string.Empty;
                        break;
                    case "<L>":
                        if (this.QueryType == eQueryType.LotNumber)
                        {
                            MyText = MyText.Substring(3);
                        }
                        else
                        {
                            MyText = string.Empty;
                        }
                        break;
                    case "<1>":
                        if ((this.QueryType == eQueryType.LPDetail) || (this.QueryType == eQueryType.LPList) || (this.QueryType == eQueryType.LPSummary))
                        {
                            MyText = MyText.Substring(3);
                        }
                        else
                        {
                            MyText = string.Empty;
                        }
                        break;
                    default:
                        MyText = string.Empty;
                        break;
                }
            }

            // Discarded or empty input leaves the current text and results untouched.
            if (!string.IsNullOrEmpty(MyText))
            {
                Query.tbInfo.Text = MyText;
                // For stock code queries, a successful lookup replaces the entered text with the
                // value Codes.StockCode holds afterward.
                if ((QueryType == eQueryType.StockCode) && GlobalInfo.Codes.Lookup(MyText))
                {
                    Query.tbInfo.Text = GlobalInfo.Codes.StockCode;
                }

                // The query is posted only when the control's input box is named "tbInfo".
                if (Query.tbInfo.Name == "tbInfo")
                {
                    Query.PostQuery();
                }
            }
        }

        /// <summary>
        /// XSL and QueryType are stored on the control, not on this form.
        /// </summary>
        public string XSL
        {
            get
            {
                return Query.XSL;
            }

            set
            {
                Query.XSL = value;
            }
        }

        public eQueryType QueryType
        {
            get
            {
                return Query.QueryType;
            }

            set
            {
                Query.QueryType = value;
            }
        }

        public TextBoxStyled QueryTextBox;

        private AskQueryClass AskQuery;

        public string Warehouse;
        public string Selected;
        public bool AcceptResponse;

        /// <summary>
        /// A preset code is run once on the next activation, then cleared.
        /// </summary>
        public string LookupCode;

        /// <summary>
        /// Set on activation and cleared on deactivation, so repeated Activated events while
        /// already active only make the control visible again.
        /// </summary>
        private bool bActive;
        private bool bMaximized;
        /// <summary>
        /// Limits the Load setup to once per instance, even if Load fires again.
        /// </summary>
        private bool FormLoaded;

        private delegate void CallSetFocus();

        private void frm_Activated(object sender, System.EventArgs e)
        {
            this.Query.Visible = true;

            if (bActive)
            {
                return;
            }

            // A form with the same name returning keeps its query state. Switching from another
            // form resets it.
            if (gmdlMain.CurrentForm != this.Name)
            {
                gmdlMain.CurrentForm = this.Name;
                Query.ResetForm();
            }

            bActive = true;
            Query.ResizeAll(this.ClientSize);

            Selected = string.Empty;

            if (!string.IsNullOrEmpty(this.LookupCode))
            {
                Query.tbInfo.Text = this.LookupCode;
                LookupCode = string.Empty;
                Query.PostQuery();
            }
            else
            {
                AcceptResponse = false;
            }

            CallSetFocus MySetFocus = new CallSetFocus(SetFocus);
            // BeginInvoke queues the focus change, so it runs after the activation handling
            // completes.
            BeginInvoke(MySetFocus);
        }

        private void SetFocus()
        {
            Query.tbInfo.Focus();
        }

        private void frm_Deactivate(object sender, System.EventArgs e)
        {
            bActive = false;

            NetworkStatus.Image = null;
            // Copied here so a caller can read the pick after the form is gone.
            Selected = Query.Selected;
        }

        private void frm_Load(object sender, System.EventArgs e)
        {
            if (!FormLoaded)
            {
                Window.GlobalFormSetup(this);
                gmdlMenus.AddHelp(this);
                gmdlMenus.AddContextMenu(this);
                bMaximized = Window.Restore(this);
                FormLoaded = true;
            }
        }

		/// <summary>
		/// Handles the query control's Closed event, wired in InitializeComponent, and ends the
		/// form with an OK result.
		/// </summary>
		private void br(object s, EventArgs e)
		{
			// No longer current, so the next opening resets the prompt for its query type.
			gmdlMain.CurrentForm = string.Empty;
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The control fills the client area here, and each first activation resizes it again
        /// through ResizeAll.
        /// </summary>
        private void InitializeComponent()
        {
            this.Query = new gcntlQuery(this);
            this.SuspendLayout();
            this.Query.Location = new System.Drawing.Point(0, 0);
            this.Query.Name = "wbResults";
            this.Query.Closed += new System.EventHandler(this.br);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScroll = false;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Query.Size = this.ClientSize;
            this.Controls.Add(this.Query);
            this.Name = "gfrmQuery";
            this.Text = GlobalInfo.Translation.Translate("Query");
            this.ResumeLayout(false);
        }
	}
}
