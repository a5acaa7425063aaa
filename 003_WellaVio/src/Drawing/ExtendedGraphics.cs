/*
 * Builds a closed GraphicsPath around a rectangle with arcs at its corners, then strokes or fills
 * it on the Graphics passed to the constructor. The three public methods differ only in pen or
 * brush and in whether the bottom corners are rounded. Each one disposes its path after drawing.
 */
using System.Drawing.Drawing2D;

namespace System.Drawing.Extended
{
    /// <summary>
    /// Rounded rectangles drawn on a Graphics: a corner of radius r on each corner, or on the
    /// top corners only (FillRoundRectangleTopo).
    /// </summary>
    public class ExtendedGraphics
    {
        private readonly Graphics _graphics;

        public ExtendedGraphics(Graphics graphics)
        {
            _graphics = graphics;
        }

        public void DrawRoundRectangle(Pen pen, float x, float y, float width, float height, float radius)
        {
            using (GraphicsPath path = RoundRectangle(x, y, width, height, radius, true))
                _graphics.DrawPath(pen, path);
        }

        public void FillRoundRectangle(Brush brush, float x, float y, float width, float height, float radius)
        {
            using (GraphicsPath path = RoundRectangle(x, y, width, height, radius, true))
                _graphics.FillPath(brush, path);
        }

        public void FillRoundRectangleTopo(Brush brush, float x, float y, float width, float height, float radius)
        {
            using (GraphicsPath path = RoundRectangle(x, y, width, height, radius, false))
                _graphics.FillPath(brush, path);
        }

        private static GraphicsPath RoundRectangle(float x, float y, float width, float height, float radius, bool roundBottom)
        {
            // d is the side of each corner arc's bounding square, capped by the shorter side so
            // the arcs never overlap: radius 10 on a 15×40 rectangle gives d = min(20, min(15,
            // 40)) = 15.
            float d = Math.Min(radius * 2, Math.Min(width, height));
            GraphicsPath path = new GraphicsPath();
            // A zero or negative radius or size gives a plain rectangle, with a negative width or
            // height clamped to 0.
            if (d <= 0)
            {
                path.AddRectangle(new RectangleF(x, y, Math.Max(width, 0), Math.Max(height, 0)));
                return path;
            }
            // The arcs run clockwise: top-left (180° sweeping 90), top-right, then bottom-right
            // and bottom-left. GraphicsPath links each arc to the one before it with a straight
            // edge.
            path.AddArc(x, y, d, d, 180, 90);
            path.AddArc(x + width - d, y, d, d, 270, 90);
            if (roundBottom)
            {
                path.AddArc(x + width - d, y + height - d, d, d, 0, 90);
                path.AddArc(x, y + height - d, d, d, 90, 90);
            }
            else
            {
                // A square bottom is one edge from the bottom-right corner to the bottom-left.
                // CloseFigure then closes the left side back up to the start of the top-left arc.
                path.AddLine(x + width, y + height, x, y + height);
            }
            path.CloseFigure();
            return path;
        }
    }
}
