/*
 * Supplies lockchart data on request: RequestAccesses returns a two-dimensional AccessTypes block
 * for a column and row range, and RequestStatus returns job element statuses for an item range on
 * the axis chosen by isVertical; both calls take the flip state.
 */
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.Types.Jobs;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.CustomControls.Interfaces
{
    public interface ILockchartDataProvider
    {
        AccessTypes[,] RequestAccesses(ObservableCollection<Object> HorizontalItems, ObservableCollection<Object> verticalItems, int fromColumn, int fromRow, int toColumn, int toRow, bool flipped);
        JobElementStatus[] RequestStatus(ObservableCollection<Object> HorizontalItems, ObservableCollection<Object> verticalItems, int fromItem, int toItem, bool isVertical, bool flipped);
    }
}
