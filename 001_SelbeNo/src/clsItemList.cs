/*
 * Keeps a ListBox and a parallel list of ListItemDetail records in step, one record per row, for
 * plates and for stock lines. Each add first scans the records for a match. A new record gets its
 * text from FormDisplay, is added to the ListBox, and stores the row index the ListBox returns.
 * Duplicate plates are refused, while a repeated stock line is either refused or summed into its
 * existing row. Remove renumbers the stored row indexes so they keep pointing at the right rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SelbeNo
{
    class clsItemList
    {
        public enum eItemType
        {
            StockCode,
            Plate
        }

        /// <summary>
        /// Must be assigned before any add, since new rows and summed rows are written straight
        /// into its Items.
        /// </summary>
        public ListBox List;

        /// <summary>
        /// Records are kept in the order they were added; each record's ListItem holds its ListBox
        /// row index.
        /// </summary>
        public List<ListItemDetail> ListItems = new List<ListItemDetail>();


        public int Count
        {
            get { return ListItems.Count; }
        }

        public bool AddPlateToList(string Plate, decimal Quantity)
        {
            //Go through the list looking for a match
            ListItemDetail Item = null;
            int Index = -1;  
            // Linear scan for a plate record with the same text; setting i to Count ends the loop
            // at the first match.
            for (int i = 0; i < ListItems.Count; i++)
            {
                Item = ListItems[i];
                if (Item.Type == ListItemDetail.eItemType.Plate &&
                    Item.Plate == Plate)
                {
                    Index = i;
                    i = ListItems.Count;
                }
            }

            //Do we have an existing matching item from the list?
            if (Index > -1)
            {
                // Do not add duplicated Plate Code
                return false;
            }
            else
            {
                //Did not find exisiting match...need to add as new to the list
                Item = new ListItemDetail();

                Item.Type = ListItemDetail.eItemType.Plate;
                Item.Plate = Plate;
                Item.Quantity = Quantity;

                // ListBox.Items.Add returns the new row's index, which Remove and the summing path
                // later use to find this row.
                Item.ListItem = this.List.Items.Add(FormDisplay(Item));

                ListItems.Add(Item);
            }

            return true;

        }

        public bool AddStockToList(string StockCode, decimal Quantity, string Lot, string Serial, bool Sum, string User1, string User2, string User3, string User4, string User5)
        {
            //Go through the list looking for a match
            ListItemDetail Item = null;
            int Index = -1;
            for (int i = 0; i < ListItems.Count; i++)
            {
                Item = ListItems[i];
                // A stock line counts as the same only if stock code, lot and serial all match, so
                // a different lot or serial gives a new row.
                if (Item.Type == ListItemDetail.eItemType.StockCode &&
                    Item.StockCode == StockCode &&
                    Item.Lot == Lot &&
                    Item.Serial == Serial)
                {
                    Index = i;
                    i = ListItems.Count;
                }
            }

            //Do we have an existing matching item from the list?
            if (Index > -1)
            {
                // With Sum the quantities add up, e.g. an existing 2 plus 3 becomes 5 and the row
                // text is rebuilt as "S: A1 / 5"; the existing record's User values are kept as
                // they were.
                if (Sum)
                {
                    ListItems.RemoveAt(Index);
                    Item.Quantity = Item.Quantity + Quantity;
                    this.List.Items[Item.ListItem] = FormDisplay(Item);
                    ListItems.Insert(Index, Item);
                }
                else
                    return false;
            }
            else
            {
                //Did not find exisiting match...need to add as new to the list
                Item = new ListItemDetail();

                Item.Type = ListItemDetail.eItemType.StockCode;
                Item.StockCode = StockCode;
                Item.Quantity = Quantity;
                Item.Lot = Lot;
                Item.Serial = Serial;

                Item.ListItem = this.List.Items.Add(FormDisplay(Item));

                Item.User1 = User1;
                Item.User2 = User2;
                Item.User3 = User3;
                Item.User4 = User4;
                Item.User5 = User5;

                ListItems.Add(Item);
            }

            return true;
        }

        /// <summary>
        /// Empties only the records; the ListBox rows are left as they are.
        /// </summary>
        public void Clear()
        {
            this.ListItems.Clear();
        }

        /// <summary>
        /// Position is a ListBox row index, not an index into ListItems; it must match some
        /// record's ListItem, otherwise Index stays -1 and RemoveAt throws. Only the records change
        /// here.
        /// </summary>
        public void Remove(int Position)
        { 
            //Remove by index
            ListItemDetail Item = null;
            int Index = -1;

            //Remove item from internal list
            for (int i = 0; i < ListItems.Count; i++)
            {
                Item = ListItems[i];
                if (Item.ListItem == Position)
                {
                    Index = i;
                }
                // Records below the removed row move up one, e.g. with rows 0, 1, 2 and Position 1
                // the record at row 2 becomes row 1, matching the ListBox once that row is
                // removed.
                if (Item.ListItem > Position)
                {
                    //Adjust index positions to display properly
                    //when the item is removed
                    ListItems.RemoveAt(i);
                    Item.ListItem = Item.ListItem - 1;
                    ListItems.Insert(i, Item);
                }
            }

            ListItems.RemoveAt(Index);
            
        }

        /// <summary>
        /// Plates show as "P: " plus the plate; stock lines show code and quantity, then lot and
        /// serial only when non-empty, e.g. "S: A1 / 5 / L7".
        /// </summary>
        private string FormDisplay(ListItemDetail Item)
        {
            string ItemDisplay;
            
            if (Item.Type == ListItemDetail.eItemType.Plate)
            {
                ItemDisplay = "P: " + Item.Plate;
            }
            else 
            {
                ItemDisplay = "S: " + Item.StockCode + " / " + Item.Quantity.ToString();
                if (!String.IsNullOrEmpty(Item.Lot))
                {
                    ItemDisplay = ItemDisplay + " / " + Item.Lot;
                }
                if (!String.IsNullOrEmpty(Item.Serial))
                {
                    ItemDisplay = ItemDisplay + " / " + Item.Serial;
                }
            }

            return ItemDisplay;
        }

    }

    /// <summary>
    /// One row of the list; Type decides whether Plate or the stock fields are the ones filled.
    /// </summary>
    public class ListItemDetail
    {
        public enum eItemType
        {
            StockCode,
            Plate
        }

        public eItemType Type;
        public string Plate;
        public string StockCode;
        public string Warehouse;
        public string Bin;
        public decimal Quantity;
        public string Lot;
        public string Serial;
        /// <summary>
        /// Row index in the owning ListBox, kept current by clsItemList.Remove.
        /// </summary>
        public int ListItem;
        public string User1;
        public string User2;
        public string User3;
        public string User4;
        public string User5;
    }
}
