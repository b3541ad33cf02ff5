/*
 * Paints preflop diagram cells with a WPF DrawingContext and maps mouse points back to the hands
 * behind a cell. OnRender walks Cells and paints each one in one of two ways: a full square in the
 * raise or call colour, or, for cells holding both, two triangles split along the main diagonal,
 * with hand counts centred in their parts. The triangle geometries come from a static cache keyed
 * by the truncated size edge and a row-major cell index, so each is built and frozen once per
 * size. GetHitedDrawnElement finds the cell under the point and, for split cells, tests the call
 * shape to choose between call and raise hands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class PreflopDiagramDataRendered : FrameworkElement, IDrawnElementsHitTester
    {      
        /// <summary>
        /// Used for drawing only; hit testing uses each cell's own CellEdge instead.
        /// </summary>
        public double CellEdge { get; set; }
        public List<PreflopDiagramCellRenderData> Cells;
        private readonly BrushCache brushCache;

        /// <summary>
        /// One Arial typeface is shared by every count label drawn by this element.
        /// </summary>
        private Typeface typeface;

        public PreflopDiagramDataRendered(List<PreflopDiagramCellRenderData> cells, double cellEdge, BrushCache brushCache, PreflopDiagramSize size)
        {
            CellEdge = cellEdge;
            Cells = cells;
            this.brushCache = brushCache;
            typeface = new Typeface(FontProvider.Arial, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            // Adorners are set only after the element is loaded into the visual tree, using the
            // size given at construction.
            Loaded += (s, e) => PreflopDiagramHelper.SetAdorners(this, size);
        }

        protected override void OnRender(DrawingContext dc)
        {
            foreach (var cell in Cells)
            {
                // The branches are checked in order: raise-only, then call-only, then split. A
                // cell matching none of them is not painted.
                if (cell.IsRaiseOnlyCell)
                {
                    dc.DrawRectangle(brushCache.GetBrush(cell.RaiseColor), null, new Rect(cell.Column * CellEdge, cell.Row * CellEdge, CellEdge, CellEdge));
                    if (cell.RaiseHandsCountString != null)
                    {
                        var forDrawing = CreateFormattedText(cell.RaiseHandsCountString, cell.RaiseHandsCountBrush,
                                                             (cell.RaiseHandsCountFontSize));
                        // The label is centred horizontally and centred within the lower half. For
                        // example, with CellEdge 40 and text 10 wide and 8 high, the offset is
                        // x=(40-10)/2=15 and y=20+(20-8)/2=26. PointToCell then adds column*40 and
                        // row*40.
                        dc.DrawText(forDrawing,
                                    PointToCell(
                                        new Point((CellEdge - forDrawing.Width) / 2d,
                                                  CellEdge / 2d + (CellEdge / 2d - forDrawing.Height) / 2d), cell));
                    }
                }
                else if (cell.IsCallOnlyCell)
                {
                    dc.DrawRectangle(brushCache.GetBrush(cell.CallColor), null, new Rect(cell.Column * CellEdge, cell.Row * CellEdge, CellEdge, CellEdge));
                    if (cell.CallHandsCountString != null)
                    {
                        var forDrawing =
                            CreateFormattedText(cell.CallHandsCountString, cell.CallHandsCountBrush,
                                                (cell.CallHandsCountFontSize));
                        dc.DrawText(forDrawing,
                                    PointToCell(
                                        new Point((CellEdge - forDrawing.Width) / 2d,
                                                  CellEdge / 2d + (CellEdge / 2d - forDrawing.Height) / 2d), cell));
                    }
                }
                else if (cell.IsDoubleCell)
                {
                    // The raise triangle covers the lower-left half, with corners (0,0), (0,e) and
                    // (e,e).
                    dc.DrawGeometry(brushCache.GetBrush(cell.RaiseColor), null, PreflopDiagramGeomertiesCache.GetRaiseTriangle(cell));
                    if (cell.RaiseHandsCountString != null)
                    {
                        var forDrawing = CreateFormattedText(cell.RaiseHandsCountString, cell.RaiseHandsCountBrush, (cell.RaiseHandsCountFontSize));
                        // The raise count is centred in the lower-left quarter square:
                        // x=(e/2-w)/2, y in the lower half.
                        dc.DrawText(forDrawing, PointToCell(new Point((CellEdge / 2d - forDrawing.Width) / 2d, CellEdge / 2d + (CellEdge / 2d - forDrawing.Height) / 2d), cell));
                    }
                    if (cell.CallHandsCountString != null)
                    {
                        // When a call count exists, the call triangle is widened with a rounded
                        // piece over the lower-right quarter so the count has room. The text is
                        // then centred in that quarter.
                        dc.DrawGeometry(brushCache.GetBrush(cell.CallColor), null, PreflopDiagramGeomertiesCache.GetCallTriangleWithEllipse(cell));
                        var forDrawing = CreateFormattedText(cell.CallHandsCountString, cell.CallHandsCountBrush, (cell.CallHandsCountFontSize));
                        dc.DrawText(forDrawing, PointToCell(new Point(CellEdge / 2d + (CellEdge / 2d - forDrawing.Width) / 2d, CellEdge / 2d + (CellEdge / 2d - forDrawing.Height) / 2d), cell));
                    }
                    else
                    {
                        // Without a call count, only the plain upper-right triangle is filled.
                        dc.DrawGeometry(brushCache.GetBrush(cell.CallColor), null, PreflopDiagramGeomertiesCache.GetCallTriangle(cell));
                    }
                }
            }
        }

        private FormattedText CreateFormattedText(string text, string foregroundBrush, double fontSize)
        {
            return new FormattedText(text, System.Globalization.CultureInfo.InvariantCulture,
                                     FlowDirection.LeftToRight, typeface, fontSize, brushCache.GetBrush(foregroundBrush));
        }

        private Point PointToCell(Point point, PreflopDiagramCellRenderData data)
        {
            return new Point(data.Column * CellEdge + point.X, data.Row * CellEdge + point.Y);
        }

        public object GetHitedDrawnElement(Point point)
        {
            // The first cell whose square contains the point wins; squares use the cell's own
            // CellEdge.
            var cell =  Cells.FirstOrDefault(x => IsPointInCell(x.Column, x.Row, point, x.CellEdge));
            if (cell == null)
                return null;
            // A cell with no raise/call filter returns all of its hand ids, with a null raise
            // flag.
            if (cell.IsRaiseFilter == null)
                return new PreflopDiagramCellDrawnElement(cell.GetAllHandsIds().ToList(), null, cell.CellNmb);
            if (cell.IsCallOnlyCell)
                return new PreflopDiagramCellDrawnElement(cell.CallHands, false, cell.CellNmb);
            if (cell.IsRaiseOnlyCell)
                return new PreflopDiagramCellDrawnElement(cell.RaiseHands, true, cell.CellNmb);
            if (!cell.IsCallOnlyCell)
            {
                // Moves the point into cell-local coordinates, because the geometry built below
                // with column and row 0 carries no translation.
                var relativePoint = point.Shift(-cell.Column * cell.CellEdge, -cell.Row * cell.CellEdge);
                // A fresh geometry is built for every hit test. Points inside the call triangle or
                // its rounded lower-right piece select the call hands.
                if (PreflopDiagramGeomertiesCache.CreateCallWithEllipseGeometry(cell.CellEdge, 0, 0).FillContains(relativePoint))
                    return new PreflopDiagramCellDrawnElement(cell.CallHands, false, cell.CellNmb);
            }
            // Any other point in a split cell, meaning the lower-left triangle, selects the raise
            // hands.
            return new PreflopDiagramCellDrawnElement(cell.RaiseHands, true, cell.CellNmb);
        }

        private bool IsPointInCell(int x, int y, Point point, double edge)
        {
            // Rect.Contains includes the borders, so a point on a shared edge matches whichever
            // cell comes first in Cells.
            return new Rect(x * edge, y * edge, edge, edge).Contains(point);
        }
    }

    public class PreflopDiagramGeomertiesCache
    {
        /// <summary>
        /// These static tables are shared by all diagrams. Each maps a truncated size edge to 169
        /// slots indexed row*13+column, filled lazily.
        /// </summary>
        public static Dictionary<int, Geometry[]> RaiseTriangles = new Dictionary<int, Geometry[]>();
        public static Dictionary<int, Geometry[]> CallTriangles = new Dictionary<int, Geometry[]>();
        public static Dictionary<int, Geometry[]> CallTringlesWithEllipse = new Dictionary<int, Geometry[]>();

        public static Geometry GetRaiseTriangle(PreflopDiagramCellRenderData cell)
        {
            return GetGeometry(cell, RaiseTriangles, CreateRaiseTriangle);
        }

        public static Geometry GetCallTriangle(PreflopDiagramCellRenderData cell)
        {
            return GetGeometry(cell, CallTriangles, CreateCallTriangle);
        }

        public static Geometry GetCallTriangleWithEllipse(PreflopDiagramCellRenderData cell)
        {
            return GetGeometry(cell, CallTringlesWithEllipse, CreateCallWithEllipseGeometry);
        }

        private static Geometry GetGeometry(PreflopDiagramCellRenderData cell, Dictionary<int, Geometry[]> dict, Func<double, int, int, Geometry> createFunc)
        {
            // For example, row 2, column 5 gives slot 31. Rows and columns must lie in 0..12 to
            // fit the array.
            int index = cell.Row * 13 + cell.Column;
            Geometry[] geos;
            // The key is the size's edge cast to int, so edges that differ only in their fraction
            // share one array.
            if (!dict.TryGetValue((int) cell.Size.Edge, out geos))
            {
                geos = new Geometry[13 * 13];
                dict.Add((int)cell.Size.Edge, geos);
            }
            var geo = geos[index];
            if (geo == null)
            {
                // The created geometry already carries the translation to this cell's position,
                // which is why it is cached per cell and not per size alone.
                geo = createFunc(cell.CellEdge, cell.Column, cell.Row);
                geos[index] = geo;
            }
            return geo;
        }

        public static Geometry CreateRaiseTriangle(double cellEdge, int column, int row)
        {
            var lSegments = new[]
            {
                new LineSegment(new Point(0, cellEdge), true),
                new LineSegment(new Point(cellEdge, cellEdge), true)
            };
            var geo = new PathGeometry(new[]
                {
                    new PathFigure(new Point(0, 0), lSegments, true)
                });
            Translate(geo, cellEdge, column, row);
            // Freezing makes the geometry immutable so one instance can be reused on every render.
            geo.Freeze();
            return geo;
        }

        public static Geometry CreateCallTriangle(double cellEdge, int column, int row)
        {
            var lSegments = new[]
            {
                new LineSegment(new Point(cellEdge, 0), true),
                new LineSegment(new Point(cellEdge, cellEdge), true)
            };
            var geo = new PathGeometry(new[]
                {
                    new PathFigure(new Point(0, 0), lSegments, true)
                });
            Translate(geo, cellEdge, column, row);
            geo.Freeze();
            return geo;
        }

        public static Geometry CreateCallWithEllipseGeometry(double cellEdge, int column, int row)
        {
            // For example, with e=30: r=10 and the circle centre is (25,25). Intersecting with the
            // lower-right quarter square (15..30) clips the circle at the cell's edge, leaving a
            // rounded shape.
            double radius = cellEdge / 3;
            var ell = new EllipseGeometry(new Point(cellEdge / 2d + radius, cellEdge / 2d + radius), radius, radius);
            var geo2 = new RectangleGeometry(new Rect(cellEdge / 2d, cellEdge / 2d, cellEdge / 2d, cellEdge / 2d));
            var geo3 = new CombinedGeometry(GeometryCombineMode.Intersect, ell, geo2);
            // The inner triangle is built at (0,0) so that only the combined geometry is
            // translated, once.
            var geo4 = new CombinedGeometry(GeometryCombineMode.Union, geo3, CreateCallTriangle(cellEdge, 0, 0));
            Translate(geo4, cellEdge, column, row);
            geo4.Freeze();
            return geo4;
        }

        public static Geometry Translate(Geometry geo, double cellEdge, int column, int row)
        {
            // This replaces any transform the geometry already has, shifting it by whole cells.
            geo.Transform = new TranslateTransform(cellEdge * column, cellEdge * row);
            return geo;
        }
    }
}
