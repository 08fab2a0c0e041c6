// Stand-in for Telerik Reporting's measures: only the members this project calls.

namespace Telerik.Reporting.Drawing
{
    public enum UnitType { Pixel, Point, Pica, Inch, Mm, Cm }

    /// <summary>
    /// A length with its unit. Sums and differences are taken in the left operand's unit.
    /// </summary>
    public struct Unit
    {
        private static readonly double[] PointsPerUnit = { 0.75, 1, 12, 72, 72 / 25.4, 72 / 2.54 };

        public Unit(double value) : this(value, UnitType.Pixel) { }

        public Unit(double value, UnitType type)
        {
            Value = value;
            Type = type;
        }

        public double Value { get; }

        public UnitType Type { get; }

        public static Unit Cm(double value) => new Unit(value, UnitType.Cm);

        public static Unit Point(double value) => new Unit(value, UnitType.Point);

        public static Unit Pixel(double value) => new Unit(value, UnitType.Pixel);

        private Unit To(UnitType type) => new Unit(Value * PointsPerUnit[(int)Type] / PointsPerUnit[(int)type], type);

        public static Unit operator +(Unit a, Unit b) => new Unit(a.Value + b.To(a.Type).Value, a.Type);

        public static Unit operator -(Unit a, Unit b) => new Unit(a.Value - b.To(a.Type).Value, a.Type);
    }

    public struct PointU
    {
        public PointU(Unit x, Unit y)
        {
            X = x;
            Y = y;
        }

        public Unit X { get; set; }

        public Unit Y { get; set; }
    }

    public struct SizeU
    {
        public SizeU(Unit width, Unit height)
        {
            Width = width;
            Height = height;
        }

        public Unit Width { get; set; }

        public Unit Height { get; set; }
    }

    public class MarginsU
    {
        public MarginsU(Unit left, Unit right, Unit top, Unit bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public Unit Left { get; set; }

        public Unit Right { get; set; }

        public Unit Top { get; set; }

        public Unit Bottom { get; set; }
    }
}
