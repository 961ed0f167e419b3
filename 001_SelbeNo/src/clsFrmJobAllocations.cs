/*
 * Job allocation entry form: the job, warehouse, stock code and quantity are validated in that
 * order into Post, then posted with PerformJobAllocation. After a post with no error message,
 * Clear(false) keeps the job and warehouse and moves focus to the stock code for the next item.
 * Clear(true) empties everything and starts at the job.
 */
using System;
using System.Windows.Forms;

namespace SelbeNo
{
	internal class clsFrmJobAllocations : DirectForm
	{


		internal override void Clear()
		{
			Clear(true);
		}

		internal override void Clear(bool ClearAll)
		{

			Post.Clear();

			// Clear TextBoxes
			be.Clear();
			tbQuantity.Clear();

			if (ClearAll)
			{
				tbJob.Clear();
				bd.Clear();

				cChain.ToFocus = tbJob;
			}
			else
			{
				cChain.ToFocus = be;
			}

			cChain.ForceFocus();
		}

		/// <summary>
		/// Returns false on every path; any failed check returns at once and leaves the entries for
		/// correction.
		/// </summary>
		public override bool PerformPost()
		{

			// Assume False return to Do Not Clear all TextBoxes
			bool retVal = false;

			Post.Clear(); // Clear the Structure


			// Check specific TextBoxes for validity
			if (!gmdlChecks.CheckJob(tbJob))
			{
				return retVal;
			}

            if (!gmdlChecks.CheckWH(bd))
			{
				return retVal;
			}

			if (!gmdlChecks.CheckStk(be))
			{
				return retVal;
			}

			if (!gmdlChecks.CheckQty(tbQuantity))
			{
				return retVal;
			}

			// set up structure with relavent values
			bool blnPosted = Post.PerformJobAllocation();

			// Return if error in posting transction
			if (!blnPosted)
			{
				return retVal;
			}


			// A reported error keeps all entries and puts focus on the warehouse field.
			if (Post.ErrorMessage.Length > 0)
			{
                MessageBox.Show(Post.ErrorMessage, "Posting Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

                bd.Focus();

			}
			else
			{
                Clear(false);
            }

			cChain.LastVisible = true; //Set to Start to Show Software Button
			return retVal;
		}


		#region  Event Handlers 

		/// <summary>
		/// Fields are created only after StartLoad succeeds. The job field's parent is the
		/// AddLastButton target, and the quantity field is linked to the stock code entry.
		/// </summary>
		private void frm_Load(object sender, System.EventArgs e)
		{


            if (!StartLoad())
			{
				return;
			}

            // Set all Standard Labels and Textboxes first
            tbJob = cChain.CreateTB(eFieldType.Job);
            cChain.AddLastButton(tbJob.Parent);

            bd = cChain.CreateTB(eFieldType.Warehouse);

            be = cChain.CreateStockCode();

            tbQuantity = cChain.CreateQty();

            be.Qty = tbQuantity;

			Controls.Add(cChain.AddButtons());

			gmdlMenus.AddQueries(this);
			gmdlMenus.AddModules(this);
			gmdlMenus.AddHelp(this);
			gmdlMenus.AddContextMenu(this);

			imgSignal = NetworkStatus.CreateImage();
			this.Controls.Add(imgSignal);

			bMaximized = Window.Restore(this);

			Activated += frm_Activated;
			frm_Activated(sender, e);

		}
		#endregion  

		public clsFrmJobAllocations() : base(gclsInfo.eProgram.eJobAllocations)
		{
			Load += frm_Load;
			Start("JobAllocations", "Job Allocations");
		}

	}
}
