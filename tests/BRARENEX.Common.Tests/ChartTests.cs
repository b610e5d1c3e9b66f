/*
 * Tests EngineSolutionDrawing's ZedGraph helpers: English texts for the context menu, the
 * three-pane X/Y/H deformation chart, and the point chart. Each case builds its controls and
 * DataTable in memory, calls one helper, then inspects the panes, curves and the table it passed
 * in.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Xunit;
using ZedGraph;

namespace BRARENEX.Common.Tests
{
    public class ChartTests
    {
        [Fact]
        public void ZedGraphContextMenuLanguageConvert_GivesTheMenuItemsTheirEnglishTexts()
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add(new ToolStripMenuItem { Name = "copy" });
            menu.Items.Add(new ToolStripMenuItem { Name = "save_as" });

            EngineSolutionDrawing.ZedGraphContextMenuLanguageConvert(menu);

            Assert.Equal("Copy", menu.Items[0].Text);
            Assert.Equal("Save As...", menu.Items[1].Text);
            // LangHelper is also checked for a message key, showing that English text is the
            // language in effect for this run.
            Assert.Equal("EXE file does not contain the server program.\nClick OK to return and select the correct path!", LangHelper.Get("S_HSA_TIP_PROGRAMEXIST"));
        }

        [Fact]
        public void ShowZedGraphChart_DropsIncompleteRows_AndDrawsOneCurvePerPane()
        {
            ZedGraphControl x = new ZedGraphControl(), y = new ZedGraphControl(), h = new ZedGraphControl();
            DataTable dt = GnssTests.DeformationTable();
            DateTime t = new DateTime(2024, 3, 1);
            dt.Rows.Add(t, 0.001, 0.002, 0.003);
            // This row has no Y value. The helper removes it from dt itself, which leaves 2 of the
            // 3 rows.
            dt.Rows.Add(t.AddSeconds(1), 0.004, DBNull.Value, 0.006);
            dt.Rows.Add(t.AddSeconds(2), 0.007, 0.008, 0.009);

            EngineSolutionDrawing.ShowZedGraphChart(x, y, h, dt, 1, 0, 1);

            Assert.Equal(2, dt.Rows.Count);
            // The X and Y panes are expected to use different tick formats, and the test checks
            // each one separately.
            Assert.Equal("00.0000", x.GraphPane.YAxis.Scale.Format);
            Assert.Equal("000.0000", y.GraphPane.YAxis.Scale.Format);
            LineItem curveH = Assert.Single(h.GraphPane.CurveList);
            Assert.Equal("H[Z]", curveH.Label.Text);
            Assert.Equal("X", Assert.Single(x.GraphPane.CurveList).Label.Text);
            Assert.Equal("Y", Assert.Single(y.GraphPane.CurveList).Label.Text);
            DataTable pointsH = (DataTable)curveH.Points.DataSource;
            // Row 1 of the H curve's source is the third input row, because the incomplete row was
            // dropped. The source holds only the time and the H value.
            Assert.Equal(new object[] { t.AddSeconds(2), 0.009 }, pointsH.Rows[1].ItemArray);
            Assert.Equal("H", curveH.Points.YDataMember);
        }

        [Fact]
        public void ShowZedGraphChartPoint_DrawsThePointsWithoutALine()
        {
            ZedGraphControl chart = new ZedGraphControl();
            DataTable dt = new DataTable();
            dt.Columns.Add("X", typeof(double));
            dt.Columns.Add("Y", typeof(double));
            dt.Rows.Add(0.001, 0.002);
            dt.Rows.Add(DBNull.Value, 0.004);

            EngineSolutionDrawing.ShowZedGraphChartPoint(chart, dt);

            // The row with no X value is removed from the table the caller passed in.
            Assert.Equal(1, dt.Rows.Count);
            LineItem curve = Assert.Single(chart.GraphPane.CurveList);
            Assert.False(curve.Line.IsVisible);
            // The axes are swapped: the Y column is plotted horizontally and the X column
            // vertically.
            Assert.Equal("Y", curve.Points.XDataMember);
            Assert.Equal("X", curve.Points.YDataMember);
        }
    }
}
