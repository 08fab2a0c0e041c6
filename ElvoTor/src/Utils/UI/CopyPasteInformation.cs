/*
 * Holds the mutable state of one copy-and-paste selection in a Telerik grid: the cell where it
 * started, the selected cells and regions, two indices and two flags. Callers read and write it
 * through plain properties. They record the anchor cell with SetCellElement and clear the state
 * with ResetValues between selections. Both indices use -1 to mean that no position has been set
 * yet.
 */
using System;
using System.Collections.Generic;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace ElvoTor.Utils.UI
{
    public class CopyPasteInformation
    {
        /// <summary>
        /// Grid selection mode stored by the caller; ResetValues sets it to Single.
        /// </summary>
        private System.Windows.Controls.SelectionMode originalSelectionMode;
        private GridViewCell startCell;
        /// <summary>
        /// Both lists start empty rather than null, in the constructor and in ResetValues, so
        /// callers can add to them without a null check.
        /// </summary>
        private List<CellRegion> cellRegions;
        private List<GridViewCell> selectedCells;
        private bool canCopy;
        /// <summary>
        /// Stays -1 until SetCellElement or a caller assigns a real index.
        /// </summary>
        private int startIndex;
        private int lastIndex;
        private bool isMouseClick;


        public CopyPasteInformation()
        {
            StartCell = null;
            CellRegions = new List<CellRegion>();
            SelectedCells = new List<GridViewCell>();
            CanCopy = true;
            StartIndex = -1;
            LastIndex = -1;
            IsMouseClick = false;
        }

        public System.Windows.Controls.SelectionMode OriginalSelectionMode
        {
            get
            {
                return this.originalSelectionMode;
            }

            set
            {
                this.originalSelectionMode = value;
            }
        }

        public GridViewCell StartCell
        {
            get
            {
                return this.startCell;
            }

            set
            {
                this.startCell = value;
            }
        }

        public List<CellRegion> CellRegions
        {
            get
            {
                return this.cellRegions;
            }

            set
            {
                this.cellRegions = value;
            }
        }

        public List<GridViewCell> SelectedCells
        {
            get
            {
                return this.selectedCells;
            }

            set
            {
                this.selectedCells = value;
            }
        }

        public bool CanCopy
        {
            get
            {
                return this.canCopy;
            }

            set
            {
                this.canCopy = value;
            }
        }

        public int StartIndex
        {
            get
            {
                return this.startIndex;
            }

            set
            {
                this.startIndex = value;
            }
        }

        public int LastIndex
        {
            get
            {
                return this.lastIndex;
            }

            set
            {
                this.lastIndex = value;
            }
        }

        public bool IsMouseClick
        {
            get
            {
                return this.isMouseClick;
            }

            set
            {
                this.isMouseClick = value;
            }
        }

        /// <summary>
        /// Sets the anchor cell and its index in one call, so the two describe the same cell;
        /// LastIndex is left unchanged.
        /// </summary>
        public void SetCellElement(GridViewCell element, int startIndex)
        {
            this.StartCell = element;
            this.StartIndex = startIndex;
        }

        public bool IsNewCell(GridViewCell element)
        {


            return true;
        }

        /// <summary>
        /// Restores the constructor's defaults with fresh lists, except StartCell, which keeps its
        /// last value; call SetCellElement before relying on it again.
        /// </summary>
        public void ResetValues()
        {
            // Single is the enum's default value, so this matches a newly built instance.
            this.OriginalSelectionMode = System.Windows.Controls.SelectionMode.Single;
            this.CellRegions = new List<CellRegion>();
            this.SelectedCells = new List<GridViewCell>();
            this.CanCopy = true;
            this.StartIndex = -1;
            this.LastIndex = -1;
            this.IsMouseClick = false;
        }
    }
}
