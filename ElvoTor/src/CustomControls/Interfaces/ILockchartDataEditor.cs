/*
 * Declares a single edit call that takes both axis collections, a cell's column and row, the
 * access side and the flip state, and returns a bool.
 */
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.Types.Lockchart;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.CustomControls.Interfaces
{
    public interface ILockchartDataEditor
    {
        bool EditAccess(ObservableCollection<Object> horizontalItems, ObservableCollection<Object> verticalItems, int column, int row, LockchartAccessSide accessSide, bool flipped);
    }
}
