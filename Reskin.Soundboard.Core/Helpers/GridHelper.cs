/*
 * Lays views out in a Grid row by row, filling columnCount cells per row before moving down, after
 * removing any existing children.
 */
using Reskin.Soundboard.Core.Services.Firebase;
using System.Collections.Generic;
using System;
using Xamarin.Forms;

namespace Reskin.Soundboard.Core.Helpers
{
    public static class GridHelper
    {
        #region Methods

        public static void PopulateGrid(Grid grid, List<View> viewList, Int32 columnCount)
        {
            Int32 rowIndex = 0,
                 colIndex = 0;
            grid.Children.Clear();

            foreach (View view in viewList)
            {
                try
                {
                    view.SetValue(Grid.ColumnSpanProperty, 1);
                    view.SetValue(Grid.RowSpanProperty, 1);
                    grid.Children.Add(view, colIndex, rowIndex);

                    // The position advances only after a successful Add, so a view that throws
                    // leaves its cell for the next view; e.g. 7 views in 3 columns end with one
                    // view at row 2, column 0.
                    colIndex++;

                    if (colIndex >= columnCount)
                    {
                        colIndex = 0;
                        rowIndex++;
                    }
                }
                catch(Exception exc)
                {
                    Firebase.LogError(new Exception("Grid popüle edilirken bir hata oluştu." + Environment.NewLine, exc));
                }
            }
        }

        #endregion
    }
}
