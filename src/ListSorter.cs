namespace CClouds
{
    using System;
    using System.Windows.Forms;
    using System.Collections;

    /// <summary>
    /// Column 1 sorts as case-insensitive text. Every other column is read as three comma-separated
    /// byte values, such as "10,200,3".
    /// </summary>
    public class ListViewColumnSorter : IComparer
	{
		/// <summary>
		/// Specifies the column to be sorted
		/// </summary>
		private int ColumnToSort;
		/// <summary>
		/// Specifies the order in which to sort (i.e. 'Ascending').
		/// </summary>
		private SortOrder OrderOfSort;

		/// <summary>
		/// Case insensitive comparer object
		/// </summary>
		private CaseInsensitiveComparer ObjectCompare;

		/// <summary>
		/// Class constructor.  Initializes various elements
		/// </summary>
		public ListViewColumnSorter()
		{
			// Initialize the column to '0'
			ColumnToSort = 0;

			// Initialize the sort order to 'none'
			OrderOfSort = SortOrder.None;

			// Initialize the CaseInsensitiveComparer object
			ObjectCompare = new CaseInsensitiveComparer();
		}

		/// <summary>
		/// This method is inherited from the IComparer interface.  It compares the two objects passed using a case insensitive comparison.
		/// </summary>
		/// <param name="x">First object to be compared</param>
		/// <param name="y">Second object to be compared</param>
		/// <returns>The result of the comparison. "0" if equal, negative if 'x' is less than 'y' and positive if 'x' is greater than 'y'</returns>
		public int Compare(object x, object y)
		{
			int compareResult;
			ListViewItem listviewX, listviewY;

			// Cast the objects to be compared to ListViewItem objects
			listviewX = (ListViewItem)x;
			// These casts sit outside the try, so anything other than a ListViewItem throws.
			listviewY = (ListViewItem)y;

			// Compare the two items
			if (ColumnToSort == 1)
			{
				compareResult = ObjectCompare.Compare(listviewX.SubItems[ColumnToSort].Text, listviewY.SubItems[ColumnToSort].Text);
			}
			else
			{
				compareResult = 0;
				try
				{
					byte rx1 = 0, rx2 = 0, rx3 = 0, ry1 = 0, ry2 = 0, ry3 = 0;
					string[] Split_x, Split_y;


					string x_text = listviewX.SubItems[ColumnToSort].Text.Trim();
					Split_x = x_text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
					// Text without exactly three parts keeps 0,0,0 and sorts together with
					// "0,0,0".
					if (Split_x.Length == 3)
					{
						rx1 = Convert.ToByte(Split_x[0]);
						rx2 = Convert.ToByte(Split_x[1]);
						rx3 = Convert.ToByte(Split_x[2]);
					}

					string y_text = listviewY.SubItems[ColumnToSort].Text.Trim();
					Split_y = y_text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
					if (Split_y.Length == 3)
					{
						ry1 = Convert.ToByte(Split_y[0]);
						ry2 = Convert.ToByte(Split_y[1]);
						ry3 = Convert.ToByte(Split_y[2]);
					}

					// The parts are compared in order and the first difference decides. For
					// example, "2,0,0" sorts after "1,255,255".
					if (rx1 > ry1)
						compareResult = 1;
					else if (rx1 < ry1)
						compareResult = -1;
					else if (rx2 > ry2)
						compareResult = 1;
					else if (rx2 < ry2)
						compareResult = -1;
					else if (rx3 > ry3)
						compareResult = 1;
					else if (rx3 < ry3)
						compareResult = -1;
					else
						compareResult = 0;

				}
				catch
				{
					// A part that is not a number or exceeds 255 makes Convert.ToByte throw, and
					// the pair then counts as equal. The same happens when the column index is out
					// of range.
					compareResult = 0;
				}
			}


			// Calculate correct return value based on object comparison
			if (OrderOfSort == SortOrder.Ascending)
			{
				// Ascending sort is selected, return normal result of compare operation
				return compareResult;
			}
			else if (OrderOfSort == SortOrder.Descending)
			{
				// Descending sort is selected, return negative result of compare operation
				return (-compareResult);
			}
			else
			{
				// Return '0' to indicate they are equal
				return 0;
			}
		}

		/// <summary>
		/// Gets or sets the number of the column to which to apply the sorting operation (Defaults to '0').
		/// </summary>
		public int SortColumn
		{
			set
			{
				ColumnToSort = value;
			}
			get
			{
				return ColumnToSort;
			}
		}

		/// <summary>
		/// Gets or sets the order of sorting to apply (for example, 'Ascending' or 'Descending').
		/// </summary>
		public SortOrder Order
		{
			set
			{
				OrderOfSort = value;
			}
			get
			{
				return OrderOfSort;
			}
		}
	}
}
