/*
 * Draws a drop-insertion marker over a drag target: a 3-pixel vertical line at the insert offset
 * plus small filled triangles at the adorned element's vertical centre. OnRender picks the line
 * side from DragDropInfo.RelativeInsertPosition, and each triangle is stamped through DrawTriangle
 * from one shared frozen geometry that the static constructor builds once.
 */
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;

namespace LANVOVIK.Controls.DragDrop
{
    public partial class DropTargetInsertionAdorner : DropTargetAdorner
    {
        protected override void OnRender(DrawingContext drawingContext)
        {
            Point location = new Point(this.RenderSize.Width / 2.0, this.RenderSize.Width / 2.0);
            // Only the before and after cases draw; any other position value leaves the adorner
            // empty.
            switch (base.DragDropInfo.RelativeInsertPosition)
            {
                case RelativeInsertPosition.BeforeTargetItem:
                    {
                        // X of the insert offset relative to the adorner origin, shifted one
                        // render width left. With Width 6, offset X 100 and origin 0, x = 100 - 6
                        // + 1.5 = 95.5.
                        double x = ((base.AdornedElementRect.LocationFromOffset(base.DragDropInfo.InsertPosition) - base.TransformToAdorner.Transform(new Point(0.0, 0.0))).X - base.RenderSize.Width) + 1.5;
                        location = new Point(x, location.Y);
                        // The line sits half a width right of x, so in that example it runs at
                        // 98.5 from the top to the bottom of the adorner.
                        drawingContext.DrawLine(new Pen(base.AdornerBrush, 3.0), new Point(location.X + (base.RenderSize.Width / 2.0), 0.0), new Point(location.X + (base.RenderSize.Width / 2.0), base.RenderSize.Height));
                        HorizontalAlignment horizontalAlignment = GetHorizontalAlignment(base.DragDropInfo.VisualTarget);
                        // Flow direction flips the rotation so the triangle points the same way
                        // visually in right-to-left layouts.
                        this.DrawTriangle(drawingContext, base.TransformToAdorner.Transform(new Point(x - (base.RenderSize.Width / 2.0), base.AdornedElementRect.Location.Y + (base.AdornedElementRect.Size.Height / 2.0))) - new Vector(0.0, 0.0), (GetFlowDirection(base.DragDropInfo.VisualTarget) == FlowDirection.LeftToRight) ? 90.0 : -90.0);
                        // A second triangle near the element's right edge is added only for
                        // Stretch or Right alignment.
                        if ((horizontalAlignment == HorizontalAlignment.Stretch) || (horizontalAlignment == HorizontalAlignment.Right))
                        {
                            this.DrawTriangle(drawingContext, base.TransformToAdorner.Transform(new Point((base.AdornedElementRect.Right - (base.RenderSize.Width / 2.0)) + 2.0, base.AdornedElementRect.Location.Y + (base.AdornedElementRect.Size.Height / 2.0))) - new Vector(0.0, 0.0), (GetFlowDirection(base.DragDropInfo.VisualTarget) == FlowDirection.LeftToRight) ? 90.0 : -90.0);
                        }
                        break;
                    }
                case RelativeInsertPosition.AfterTargetItem:
                    {
                        // Mirrors the before case: shift one width right and add 0.5, so offset X
                        // 100 with Width 6 gives 106.5 and a line at 103.5.
                        double num2 = ((base.AdornedElementRect.LocationFromOffset(base.DragDropInfo.InsertPosition) - base.TransformToAdorner.Transform(new Point(0.0, 0.0))).X + base.RenderSize.Width) + 0.5;
                        location = new Point(num2, location.Y);
                        drawingContext.DrawLine(new Pen(base.AdornerBrush, 3.0), new Point(location.X - (base.RenderSize.Width / 2.0), 0.0), new Point(location.X - (base.RenderSize.Width / 2.0), base.RenderSize.Height));
                        HorizontalAlignment horizontalAlignment = GetHorizontalAlignment(base.DragDropInfo.VisualTarget);
                        this.DrawTriangle(drawingContext, base.TransformToAdorner.Transform(new Point(num2 + (base.RenderSize.Width / 2.0), base.AdornedElementRect.Location.Y + (base.AdornedElementRect.Size.Height / 2.0))) - new Vector(0.0, 0.0), (GetFlowDirection(base.DragDropInfo.VisualTarget) == FlowDirection.LeftToRight) ? -90.0 : 90.0);
                        // The extra triangle goes at the left edge, and only for Left alignment.
                        if (horizontalAlignment == HorizontalAlignment.Left)
                        {
                            this.DrawTriangle(drawingContext, base.TransformToAdorner.Transform(new Point(base.AdornedElementRect.Left + (base.RenderSize.Width / 2.0), base.AdornedElementRect.Location.Y + (base.AdornedElementRect.Size.Height / 2.0))) - new Vector(0.0, 0.0), (GetFlowDirection(base.DragDropInfo.VisualTarget) == FlowDirection.LeftToRight) ? -90.0 : 90.0);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Stamps m_Triangle at origin, turned by rotation degrees about its own local origin.
        /// </summary>
        private void DrawTriangle(DrawingContext drawingContext, Point origin, double rotation)
        {
            // Translate is pushed first, so the later rotate is applied inside it: the shape spins
            // in place, then moves.
            drawingContext.PushTransform(new TranslateTransform(origin.X, origin.Y));
            drawingContext.PushTransform(new RotateTransform(rotation));
            drawingContext.DrawGeometry(base.AdornerBrush, null, m_Triangle);
            // Both pops are needed to restore the transform stack, or later drawing would inherit
            // the offset and rotation.
            drawingContext.Pop();
            drawingContext.Pop();
        }

        /// <summary>
        /// Builds the triangle once for every instance: apex at (5,0) and base from (0,-5) to
        /// (0,5), so at rotation 0 it points along +X.
        /// </summary>
        static DropTargetInsertionAdorner()
        {
            // Unstroked segments, so only the brush fill shows and no outline is drawn.
            LineSegment segment2 = new LineSegment(new Point(0.0, -5.0), false);
            segment2.Freeze();
            LineSegment segment = new LineSegment(new Point(0.0, 5.0), false);
            segment.Freeze();
            PathFigure figure = new PathFigure
            {
                StartPoint = new Point(5.0, 0.0)
            };
            figure.Segments.Add(segment2);
            figure.Segments.Add(segment);
            // Freezing makes the geometry immutable, so one instance can be reused on every
            // render.
            figure.Freeze();
            m_Triangle = new PathGeometry();
            m_Triangle.Figures.Add(figure);
            m_Triangle.Freeze();
        }
    }
}
