// Stand-in for the ZedGraph charting library, which the package registry here does not serve.
// It holds only the members that EngineSolutionDrawing uses, keeps what it is given and draws nothing.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ZedGraph
{
    public enum AxisType { Linear, Date }

    public enum SymbolType { Triangle, Circle }

    public class ZedGraphControl : UserControl
    {
        public GraphPane GraphPane = new GraphPane();

        /// <summary>
        /// Empty here, whereas ZedGraph's AxisChange recalculates the axis scale ranges from the
        /// curve data.
        /// </summary>
        public void AxisChange()
        {
        }
    }

    public class GraphPane
    {
        public List<LineItem> CurveList = new List<LineItem>();
        public Axis XAxis = new Axis();
        public Axis YAxis = new Axis();
        public Label Title = new Label();
        public Legend Legend = new Legend();
        /// <summary>
        /// Left null here, while a ZedGraph pane starts with a default fill.
        /// </summary>
        public Fill Fill;

        public LineItem AddCurve(string label, DataSourcePointList points, Color color)
        {
            LineItem curve = new LineItem(label, points, color);
            CurveList.Add(curve);
            return curve;
        }
    }

    public class Axis
    {
        public AxisType Type;
        public Scale Scale = new Scale();
        public MajorGrid MajorGrid = new MajorGrid();
        public Label Title = new Label();
    }

    public class Scale
    {
        public string Format;
        public bool IsUseTenPower = true;
        public int Mag;
        public FontSpec FontSpec = new FontSpec("Arial", 14, Color.Black, false, false, false);
    }

    public class MajorGrid
    {
        public bool IsVisible;
    }

    public class Label
    {
        public string Text;
        public bool IsVisible = true;
        public FontSpec FontSpec = new FontSpec("Arial", 16, Color.Black, true, false, false);
    }

    public class Legend
    {
        public bool IsVisible = true;
        public FontSpec FontSpec = new FontSpec("Arial", 12, Color.Black, false, false, false);
    }

    public class FontSpec
    {
        public string Family;
        public float Size;
        public Color FontColor;
        public bool IsBold;
        public bool IsItalic;
        public bool IsUnderline;

        public FontSpec(string family, float size, Color color, bool isBold, bool isItalic, bool isUnderline)
        {
            Family = family;
            Size = size;
            FontColor = color;
            IsBold = isBold;
            IsItalic = isItalic;
            IsUnderline = isUnderline;
        }
    }

    public class Fill
    {
        public Color Color;
        public Color SecondColor;
        public float Angle;

        public Fill(Color color) : this(color, color, 0f)
        {
        }

        public Fill(Color color1, Color color2, float angle)
        {
            Color = color1;
            SecondColor = color2;
            Angle = angle;
        }
    }

    public class DataSourcePointList
    {
        public object DataSource;
        public string XDataMember;
        public string YDataMember;
    }

    public class Symbol
    {
        public SymbolType Type;
        public Color Color;
        public float Size;
        public Fill Fill;

        public Symbol(SymbolType type, Color color)
        {
            Type = type;
            Color = color;
        }
    }

    public class Line
    {
        public float Width = 1f;
        public bool IsVisible = true;
    }

    public class LineItem
    {
        public Label Label = new Label();
        public DataSourcePointList Points;
        public Color Color;
        public Symbol Symbol;
        public Line Line = new Line();

        /// <summary>
        /// Symbol stays null here, whereas ZedGraph's LineItem constructor creates a default Symbol
        /// in the curve's color.
        /// </summary>
        public LineItem(string label, DataSourcePointList points, Color color)
        {
            Label.Text = label;
            Points = points;
            Color = color;
        }
    }
}
