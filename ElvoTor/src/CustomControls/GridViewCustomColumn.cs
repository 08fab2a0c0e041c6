using System;
using Telerik.Windows.Controls;

namespace ElvoTor.CustomControls
{
    /// <summary>
    /// A grid column that names the handler deciding whether its cells may be edited.
    /// </summary>
    public class GridViewCustomColumn : GridViewDataColumn
    {
        public GridViewCustomColumn(Type cellEditionHandlerType)
        {
            CellEditionHandlerType = cellEditionHandlerType;
        }

        public Type CellEditionHandlerType { get; private set; }
    }
}
