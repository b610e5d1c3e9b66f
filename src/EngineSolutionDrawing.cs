/*
 * Draws data tables onto ZedGraph controls and sets localized text on the ZedGraph right-click
 * menu. ShowZedGraphChart splits one four-column table into three time-indexed series, each on its
 * own control. ShowZedGraphChartPoint draws a two-coordinate scatter on one control. Both plotting
 * methods clear old curves and then delete rows with empty values from the caller's table in
 * place. They then style the panes, bind the data through DataSourcePointList, and end with
 * AxisChange before Refresh. All three methods are static and share no state.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ZedGraph;

namespace BRARENEX.Common
{
    /// <summary>
    /// 图形绘制操作类
    /// </summary>
    public class EngineSolutionDrawing
    {
        /// <summary>
        /// 显示复线图
        /// </summary>
        /// <param name="zedGraphControlX"></param>
        /// <param name="zedGraphControlY"></param>
        /// <param name="zedGraphControlH"></param>
        /// <param name="dt"></param>
        public static void ShowZedGraphChart(ZedGraphControl zedGraphControlX, ZedGraphControl zedGraphControlY, ZedGraphControl zedGraphControlH, DataTable dt,int flagX,int flagY,int flagH)
        {
            // Clearing first makes repeated calls replace the previous curves instead of stacking
            // new ones; axis formats and fonts set below are simply overwritten on each call.
            zedGraphControlX.GraphPane.CurveList.Clear();
            zedGraphControlY.GraphPane.CurveList.Clear();
            zedGraphControlH.GraphPane.CurveList.Clear();

            GraphPane myPaneX = zedGraphControlX.GraphPane;
            GraphPane myPaneY = zedGraphControlY.GraphPane;
            GraphPane myPaneH = zedGraphControlH.GraphPane;

            // Columns 0 to 3 are read as time, X, Y and H. Any row with null or DBNull in one of
            // those four columns is removed from dt itself, so the caller's table loses those rows
            // as well; columns after index 3 are not checked.
            for (int i = 0; i < dt.Rows.Count;i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (dt.Rows[i][j] == null || dt.Rows[i][j] == DBNull.Value)
                    {
                        // After RemoveAt the later rows shift down one place, so i-- makes the
                        // loop re-examine index i, and break skips the deleted row's remaining
                        // columns. Example: rows A, B(empty), C; B is removed at i=1, i drops to
                        // 0, and the increment lands on C, now at index 1.
                        dt.Rows.RemoveAt(i);
                        i--;
                        break;
                    }                    
                }
            }
            // A flag of 1 pads labels to at least two integer digits, and any other value pads to
            // three; both keep four decimals. Example: 5.5 shows as 05.5000 with flag 1 and as
            // 005.5000 otherwise.
            if (flagX==1)
            {
                myPaneX.YAxis.Scale.Format = "00.0000";
            }
            else
            {
                myPaneX.YAxis.Scale.Format = "000.0000";
            }
            if (flagY == 1)
            {
                myPaneY.YAxis.Scale.Format = "00.0000";
            }
            else
            {
                myPaneY.YAxis.Scale.Format = "000.0000";
            }
            if (flagH == 1)
            {
                myPaneH.YAxis.Scale.Format = "00.0000";
            }
            else
            {
                myPaneH.YAxis.Scale.Format = "000.0000";
            }

            // Each series gets its own two-column table so that DataSourcePointList can bind the
            // shared time column against one value column by name.
            DataTable dtX = new DataTable();
            DataTable dtY = new DataTable();
            DataTable dtH = new DataTable();

            dtX.Columns.Add("GPSTime", typeof(DateTime));
            dtX.Columns.Add("X", typeof(double));

            dtY.Columns.Add("GPSTime", typeof(DateTime));
            dtY.Columns.Add("Y", typeof(double));

            dtH.Columns.Add("GPSTime", typeof(DateTime));
            dtH.Columns.Add("H", typeof(double));

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Values are copied by position: column 0 goes to GPSTime, and columns 1, 2 and 3
                // go to X, Y and H. Because these columns are typed, a value that cannot convert
                // to DateTime or double makes Rows.Add throw.
                dtX.Rows.Add(new object[] { dt.Rows[i][0], dt.Rows[i][1] });
                dtY.Rows.Add(new object[] { dt.Rows[i][0], dt.Rows[i][2] });
                dtH.Rows.Add(new object[] { dt.Rows[i][0], dt.Rows[i][3] });
            }

            // XDataMember and YDataMember must match the column names added above, because the
            // list reads its points from dtX by those names.
            DataSourcePointList listX = new DataSourcePointList();
            listX.DataSource = dtX;
            listX.XDataMember = "GPSTime";
            listX.YDataMember = "X";

            DataSourcePointList listY = new DataSourcePointList();
            listY.DataSource = dtY;
            listY.XDataMember = "GPSTime";
            listY.YDataMember = "Y";

            DataSourcePointList listH = new DataSourcePointList();
            listH.DataSource = dtH;
            listH.XDataMember = "GPSTime";
            listH.YDataMember = "H";


            // A Date axis lets ZedGraph plot the DateTime values and label them down to tenths of
            // a second. Turning IsUseTenPower off and setting Mag to 0 keeps the Y labels at full
            // value instead of scaled by a power of ten.
            myPaneX.XAxis.Type = AxisType.Date;
            myPaneX.XAxis.Scale.Format = "yyyy-MM-dd HH:mm:ss.f";
            myPaneX.YAxis.MajorGrid.IsVisible = true;
            myPaneX.XAxis.MajorGrid.IsVisible = true;
            myPaneX.YAxis.Scale.IsUseTenPower = false;
            myPaneX.YAxis.Scale.Mag = 0;

            myPaneY.XAxis.Type = AxisType.Date;
            myPaneY.XAxis.Scale.Format = "yyyy-MM-dd HH:mm:ss.f";
            myPaneY.YAxis.MajorGrid.IsVisible = true;
            myPaneY.XAxis.MajorGrid.IsVisible = true;
            myPaneY.YAxis.Scale.IsUseTenPower = false;
            myPaneY.YAxis.Scale.Mag = 0;

            myPaneH.XAxis.Type = AxisType.Date;
            myPaneH.XAxis.Scale.Format = "yyyy-MM-dd HH:mm:ss.f";
            myPaneH.YAxis.MajorGrid.IsVisible = true;
            myPaneH.XAxis.MajorGrid.IsVisible = true;
            myPaneH.YAxis.Scale.IsUseTenPower = false;
            myPaneH.YAxis.Scale.Mag = 0;

            myPaneX.XAxis.Scale.FontSpec.Size = 20;
            myPaneX.YAxis.Scale.FontSpec.Size = 20;
            myPaneY.XAxis.Scale.FontSpec.Size = 20;
            myPaneY.YAxis.Scale.FontSpec.Size = 20;
            myPaneH.XAxis.Scale.FontSpec.Size = 20;
            myPaneH.YAxis.Scale.FontSpec.Size = 20;
            // Every title is hidden, so the FontSpec assigned below takes effect only if a title
            // is made visible later.
            myPaneX.Title.IsVisible = false;
            myPaneX.XAxis.Title.IsVisible = false;
            myPaneX.YAxis.Title.IsVisible = false;
            myPaneY.Title.IsVisible = false;
            myPaneY.XAxis.Title.IsVisible=false;
            myPaneY.YAxis.Title.IsVisible = false;
            myPaneH.Title.IsVisible = false;
            myPaneH.XAxis.Title.IsVisible = false;
            myPaneH.YAxis.Title.IsVisible = false;
            // All nine titles share this one FontSpec instance, so changing a property on it
            // changes every title at once.
            FontSpec fSpec = new FontSpec("Arial",20,Color.Black, true, false, false);
            myPaneX.Title.FontSpec = fSpec;
            myPaneX.XAxis.Title.FontSpec = fSpec;
            myPaneX.YAxis.Title.FontSpec = fSpec;
            myPaneY.Title.FontSpec = fSpec;
            myPaneY.XAxis.Title.FontSpec = fSpec;
            myPaneY.YAxis.Title.FontSpec = fSpec;
            myPaneH.Title.FontSpec = fSpec;
            myPaneH.XAxis.Title.FontSpec = fSpec;
            myPaneH.YAxis.Title.FontSpec = fSpec;

            // All three curves are given the same Symbol instance, so a size or colour change made
            // through one curve shows on the other two.
            Symbol symbol = new Symbol(SymbolType.Triangle, Color.Red);
            symbol.Size = 9f;
            myPaneX.Legend.FontSpec.Size = 20;
            LineItem lineItemX = myPaneX.AddCurve("X", listX, Color.Blue);
            lineItemX.Symbol = symbol;
            lineItemX.Line.Width = 1f;


            myPaneY.Legend.FontSpec.Size = 20;
            LineItem lineItemY = myPaneY.AddCurve("Y", listY, Color.Blue);
            lineItemY.Symbol = symbol;
            lineItemY.Line.Width = 1f;

            myPaneH.Legend.FontSpec.Size = 20;
            LineItem lineItemH = myPaneH.AddCurve("H[Z]", listH, Color.Blue);
            lineItemH.Symbol = symbol;
            lineItemH.Line.Width = 1f;

            // Both gradient ends are white, so the 45 degree fill renders as plain white.
            myPaneX.Fill = new Fill(Color.White, Color.FromArgb(255, 255, 255), 45f);
            myPaneY.Fill = new Fill(Color.White, Color.FromArgb(255, 255, 255), 45f);
            myPaneH.Fill = new Fill(Color.White, Color.FromArgb(255, 255, 255), 45f);

            // AxisChange recomputes each pane's scale ranges from the new curves. It must run
            // before Refresh, or the repaint would use the old ranges.
            zedGraphControlX.AxisChange();
            zedGraphControlY.AxisChange();
            zedGraphControlH.AxisChange();
            zedGraphControlX.Refresh();
            zedGraphControlY.Refresh();
            zedGraphControlH.Refresh();
        }

        /// <summary>
        /// 显示坐标散点图
        /// </summary>
        /// <param name="zedGraphControlPoint"></param>
        /// <param name="dt"></param>
        public static void ShowZedGraphChartPoint(ZedGraphControl zedGraphControlPoint, DataTable dt)
        {
            zedGraphControlPoint.GraphPane.CurveList.Clear();

            GraphPane myPane = zedGraphControlPoint.GraphPane;
            // This is the same in-place cleanup as in ShowZedGraphChart, but it checks columns 0
            // and 1 only, and the rows are removed from the caller's dt.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    if (dt.Rows[i][j] == null || dt.Rows[i][j] == DBNull.Value)
                    {
                        dt.Rows.RemoveAt(i);
                        i--;
                        break;
                    }
                }
            }
            // The .0000 format prints no leading zero for magnitudes below one: 0.5 shows as .5000
            // and 12.3 as 12.3000.
            myPane.YAxis.Scale.Format = ".0000";
            myPane.XAxis.Scale.Format = ".0000";
            DataSourcePointList list = new DataSourcePointList();
            // The table is bound directly and read by column name, so dt must contain columns
            // named Y and X. Y feeds the horizontal axis and X the vertical one, matching the axis
            // titles set below.
            list.DataSource = dt;
            list.XDataMember = "Y";
            list.YDataMember = "X";
            myPane.XAxis.MajorGrid.IsVisible = true;
            myPane.XAxis.Scale.IsUseTenPower = false;
            myPane.XAxis.Scale.Mag = 0;
            myPane.YAxis.MajorGrid.IsVisible = true;
            myPane.YAxis.Scale.IsUseTenPower = false;
            myPane.YAxis.Scale.Mag = 0;

            myPane.XAxis.Scale.FontSpec.Size = 8;
            myPane.YAxis.Scale.FontSpec.Size = 8;
            myPane.Title.IsVisible = false;
            myPane.XAxis.Title.Text = "Y[m]";
            myPane.YAxis.Title.Text = "X[m]";
            FontSpec fSpec = new FontSpec("Arial", 6, Color.Black, true, false, false);
            myPane.XAxis.Title.FontSpec = fSpec;
            myPane.YAxis.Title.FontSpec = fSpec;

            // Small filled red circles with the connecting line hidden turn this curve into a
            // scatter plot. The legend is hidden, so the curve label is never shown.
            Symbol symbol = new Symbol(SymbolType.Circle, Color.Red);
            symbol.Size = 2f;
            symbol.Fill = new Fill(Color.Red);
            myPane.Legend.IsVisible = false;
            LineItem lineItem = myPane.AddCurve("Y", list, Color.Blue);
            lineItem.Symbol = symbol;
            lineItem.Line.Width = 1f;
            lineItem.Line.IsVisible = false;
            myPane.Fill = new Fill(Color.White, Color.FromArgb(255, 255, 255), 45f);
            zedGraphControlPoint.AxisChange();
            zedGraphControlPoint.Refresh();
        }

        /// <summary>
        /// 右键菜单语言转换
        /// </summary>
        /// <param name="menuStrip"></param>
        public static void ZedGraphContextMenuLanguageConvert(ContextMenuStrip menuStrip)
        {
            // Every entry in menuStrip.Items must be a ToolStripMenuItem, because the foreach cast
            // throws InvalidCastException on any other item type, such as a separator. Only
            // top-level items are visited, not their drop-down children.
            foreach (ToolStripMenuItem item in menuStrip.Items)
            {
                // Items are matched by Name and given the LangHelper text for the listed key; an
                // item whose name is not listed keeps its current text.
                switch (item.Name)
                {
                    case "copied_to_clip":
                        item.Text = LangHelper.Get("Z_COPIEDTOCLIP");
                        break;
                    case "copy":
                        item.Text = LangHelper.Get("Z_COPY");
                        break;
                    case "page_setup":
                        item.Text = LangHelper.Get("Z_PAGESETUP");
                        break;
                    case "print":
                        item.Text = LangHelper.Get("Z_PRINT");
                        break;
                    case "save_as":
                        item.Text = LangHelper.Get("Z_SAVEAS");
                        break;
                    case "set_default":
                        item.Text = LangHelper.Get("Z_SETDEFAULT");
                        break;
                    case "show_val":
                        item.Text = LangHelper.Get("Z_SHOEVAL");
                        break;
                    case "title_def":
                        item.Text = LangHelper.Get("Z_TITLEDEF");
                        break;
                    case "undo_all":
                        item.Text = LangHelper.Get("Z_UNDOALL");
                        break;
                    case "unpan":
                        item.Text = LangHelper.Get("Z_UNPAN");
                        break;
                    case "unzoom":
                        item.Text = LangHelper.Get("Z_UNZOOM");
                        break;
                    case "x_title_def":
                        item.Text = LangHelper.Get("Z_XTITLEDEF");
                        break;
                    case "y_title_def":
                        item.Text = LangHelper.Get("Z_YTITLEDEF");
                        break;
                }
            }
        }
    }
}
