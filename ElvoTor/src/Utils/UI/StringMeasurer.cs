/*
 * Returns a string's GDI+ width using the typographic format, which leaves out default padding,
 * plus the caller's extra margin.
 */
using System.Drawing;

namespace ElvoTor.Utils.UI
{
    public class StringMeasurer
    {
        public StringMeasurer()
        {

        }
        public float MeasureString(Graphics graphics, string text, Font font, float added)
        {
            return graphics.MeasureString(text, font, 0, StringFormat.GenericTypographic).Width + added;
        }
    }
}
