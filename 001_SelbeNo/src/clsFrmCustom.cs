/*
 * Builds a data-entry screen at load time from a configured custom form definition, with one text
 * box per field, and posts the entered values as name/value extras to that form's function. Load
 * picks the definition from the global program number. Clear keeps sticky fields between entries,
 * and a successful post does that partial clear.
 */
using System;
using System.Collections.Generic;
using SelbeNo.myControls;

namespace SelbeNo
{
	class clsFrmCustom: DirectForm
	{
		
		private List<myTextbox> tbFields;
		private CustomForm lclForm;
		private int iForm;
		
		internal override void SetupForm()
		{
			cChain.SetupForm(gclsInfo.eProgram.eCustom1);
			Clear();
		}
		
		internal override void Clear()
		{
			Clear(true);
		}
		
		internal override void Clear(bool ClearAll)
		{
			Post.Clear();
			ClearStock = true;
			
			base.Clear(ClearAll);
			
			foreach (myTextbox tb in tbFields)
			{
				// A partial clear, as done after a successful post, keeps the values of Sticky
				// fields for the next entry; a full clear empties every field.
				if (ClearAll || tb.Persistence != myTextbox.ePersistence.Sticky)
				{
					tb.Clear();
				}
			}
			cChain.SetFirstFocus(true);
		}
		
		public override bool PerformPost()
		{
			Post.Clear();
			
			// Fields are checked in list order. The first required field left empty stops the post
			// with an error before any script call, leaving Post partly filled.
			foreach (myTextbox tb in tbFields)
			{
				if (tb.Required && tb.Empty)
				{
					Window.mBoxError("Required field '" + tb.Caption.TrimEnd(':') + "'");
					return false;
				}
				Post.AddExtra(tb.Tag.ToString(), tb.Text);
			}
			
			ScriptResponse = Post.PerformAction(Post.ScriptAction.None, "Posting " + lclForm.Title, lclForm.Function);
			
			bool bResult = CheckScriptResponse(ScriptResponse);
			if (!bResult)
			{
				return false;
			}
			
			Clear(false);
			
			return true;
		}

		internal override void frm_Activated(System.Object sender, System.EventArgs e)
		{
			base.frm_Activated(sender, e);
		}
		
		private void LoadFields()
		{
			
			// The form index is the program number minus 1000, so a program value of 1002 selects
			// Forms[2].
			iForm = (int) GlobalInfo.gblProgram - 1000;
			
			lclForm = GlobalInfo.gblCustomForms.Forms[iForm];
			
			tbFields = new List<myTextbox>();
			
			Text = lclForm.Title;
			
			foreach (Field field in lclForm.Fields)
			{
				myTextbox tb = cChain.CreateTB(eFieldType.Other, field.Name, field.Prompt);
				tb.Required = field.Required;
				// The field name kept in Tag becomes the extra's key when PerformPost builds the
				// posting.
				tb.Tag = field.Name;
				if (field.Sticky)
				{
					tb.Persistence = myTextbox.ePersistence.Sticky;
				}
				tbFields.Add(tb);
			}
			
			cChain.AutoPost = lclForm.AutoPost;
		}
		
		private void frm_Load(System.Object sender, System.EventArgs e)
		{
			// Fields are only built when StartLoad succeeds.
			if (!StartLoad())
			{
				return;
			}
			LoadFields();
			EndLoad();
		}
		
		public clsFrmCustom(): base(gclsInfo.eProgram.eCustom1)
		{
			this.Load += frm_Load;
			Start("CustomForm", "CustomForm");
		}
	}
}
