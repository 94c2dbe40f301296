/*
 * Centers a rectangle of a given size inside another and returns it in the outer rectangle's
 * coordinates.
 */
using System.Drawing;

namespace DataGridViewEx.DataGridViewEx.CommonEx
{
    public class RectangleCommon
    {
        public static Rectangle GetSmallRectOfRectangle(Rectangle rectangle, Size smallSize, out Rectangle absRectangle)
        {
            var result = new Rectangle();
            absRectangle = new Rectangle();

            absRectangle.Size = smallSize;

            // Integer division rounds down: outer X 100, width 20 and small width 11 give offset 4
            // and result X 104, while the out rectangle keeps only the offset 4.
            absRectangle.X = (rectangle.Width - smallSize.Width) / 2;
            absRectangle.Y = (rectangle.Height - smallSize.Height) / 2;

            result.Size = smallSize;
            result.X = absRectangle.X + rectangle.X;
            result.Y = absRectangle.Y + rectangle.Y;

            return result;
        }
    }
}
