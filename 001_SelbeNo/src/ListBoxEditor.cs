using System;
using System.Windows.Forms;

namespace SelbeNo
{
	/// <summary>
	/// Panel with a caption over a list box of selected entries (plates, pallets ...). The list's
	/// context menu removes the selected entry and reports its position in Removed, so the screen
	/// can drop the matching item from its own list.
	/// </summary>
	public class ListBoxEditor : Panel
	{
		public delegate void RemovedEventHandler(int Position);
		public event RemovedEventHandler Removed;

		internal Label lblCaption;
		internal ListBox ListBox;

		public ListBoxEditor(string Caption)
		{
			lblCaption = new Label();
			lblCaption.Text = GlobalInfo.Translation.Translate(Caption);
			lblCaption.Dock = DockStyle.Top;
			lblCaption.Height = (int)(18 * GlobalInfo.gblDisplayFactor.Height);

			ListBox = new ListBox();
			ListBox.Dock = DockStyle.Fill;
			ListBox.IntegralHeight = false;
			ListBox.ContextMenu = new ContextMenu();
			MenuItem remove = new MenuItem();
			remove.Text = GlobalInfo.Translation.Translate(R.gcRemove);
			remove.Click += Remove_Click;
			ListBox.ContextMenu.MenuItems.Add(remove);

			this.Controls.Add(ListBox);
			this.Controls.Add(lblCaption);
		}

		/// <summary>
		/// Removes the selected entry; nothing happens when no entry is selected.
		/// </summary>
		public void RemoveSelected()
		{
			int i = ListBox.SelectedIndex;
			if (i < 0)
				return;
			ListBox.Items.RemoveAt(i);
			if (Removed != null)
				Removed(i);
		}

		private void Remove_Click(object sender, EventArgs e)
		{
			RemoveSelected();
		}
	}
}
