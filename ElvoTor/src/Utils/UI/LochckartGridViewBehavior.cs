/*
 * Telerik grid behavior that marks every preview key press on the grid as handled without calling
 * the base handler, so the grid's own keyboard handling is skipped.
 */
using System.Windows.Input;
using Telerik.Windows.Controls.GridView;

namespace ElvoTor.Utils.UI
{
    public class LochckartGridViewBehavior : GridViewBehavior
    {
        public LochckartGridViewBehavior() : base()
        {

        }


        protected override void OnAttached()
        {
            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
        }

        protected override void OnGridPreviewKeyDown(object sender, KeyEventArgs e)
        {

            e.Handled = true;
        }
    }
}
