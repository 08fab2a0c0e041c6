/*
 * Contract for the lockchart grid controller: it holds the item collections on each axis as plain
 * objects, reports the first and last visible positions, tracks one selected item per axis, and
 * exposes flipping, repainting, zooming and focus.
 */
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.Columns;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.CustomControls.Interfaces
{
    public interface ILockchartController
    {
        ObservableCollection<Object> HorizontalItems { get; }
        ObservableCollection<Object> VerticalItems { get; }

        int FirstHorizontalItemXPos { get; }
        int LastHorizontalItemXPos { get; }

        int FirstVerticalItemYPos { get; }
        int LastVerticalItemYPos { get; }

        Object SelectedLockchartVerticalItem { get; set; }
        Object SelectedLockchartHorizontalItem { get; set; }

        bool Flipped { get; }

        void SetInitialFlippedState(bool flipped);
        void Flip();

        
        void Repaint();
        void RepaintAccesses();

        void SetZoom(int rowHeight, double fontSize, int borderWidth, int separationWidth);
        void SetupZoom(int rowHeight, double fontSize, int borderWidth, int separationWidth);

        void SetupFieldsAffected(ColumnsDataModel columns, bool isVertical);
        void GiveFocusToLockchartAccesses();
        void ClearSelection();

        /// <summary>
        /// Sets the first and last horizontal and vertical positions in one call; these are the
        /// same four values that the position getters above expose.
        /// </summary>
        void SetReportRange(int firstHorizontalItemXPos, int lastHorizontalItemXPos, int firstVerticalItemYPos, int lastVerticalItemYPos);
    }
}
