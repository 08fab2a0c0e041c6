// Stand-in for Telerik Reporting's styles: only the members this project calls.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Telerik.Reporting.Drawing
{
    public enum HorizontalAlign { Left, Center, Right, Justify }

    public enum VerticalAlign { Top, Middle, Bottom }

    public enum BorderType { None, Solid, Dashed, Dotted, Double }

    public enum ImageSizeMode { AutoSize, Stretch, Center, Normal, ScaleProportional }

    public class Font
    {
        public string Name { get; set; } = "Arial";

        public Unit Size { get; set; } = Unit.Point(10);

        public bool Bold { get; set; }

        public bool Italic { get; set; }

        public bool Underline { get; set; }

        public bool Strikeout { get; set; }
    }

    /// <summary>
    /// A value for each side; Default stands for every side not set on its own.
    /// </summary>
    public class Sides<T>
    {
        public T Default { get; set; }

        public T Left { get; set; }

        public T Right { get; set; }

        public T Top { get; set; }

        public T Bottom { get; set; }
    }

    public class BorderStyle : Sides<BorderType> { }

    public class BorderWidth : Sides<Unit> { }

    public class Padding : Sides<Unit> { }

    public class Style
    {
        public Font Font { get; } = new Font();

        public HorizontalAlign TextAlign { get; set; }

        public VerticalAlign VerticalAlign { get; set; }

        public BorderStyle BorderStyle { get; } = new BorderStyle();

        public BorderWidth BorderWidth { get; } = new BorderWidth();

        public Padding Padding { get; } = new Padding();

        public Color BackgroundColor { get; set; }
    }

    public interface ISelector
    {
    }

    /// <summary>
    /// Selects the report items of one type.
    /// </summary>
    public class TypeSelector : ISelector
    {
        public TypeSelector(Type type) { Type = type; }

        public Type Type { get; }
    }

    public class ItemList<T> : List<T>
    {
        public void AddRange(params T[] items) => base.AddRange(items);
    }

    public class StyleRule
    {
        public ItemList<ISelector> Selectors { get; } = new ItemList<ISelector>();

        public Style Style { get; } = new Style();
    }
}
