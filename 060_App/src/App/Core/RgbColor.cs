/*
 * Plain holder for red, green and blue ints, used by HsvColor, with no range enforced.
 */
namespace App.Core;

internal class RgbColor
{
    public int blue;

    public int green;

    public int red;

    public RgbColor(int R, int G, int B)
    {
        red = R;
        green = G;
        blue = B;
    }

    public override string ToString()
    {
        return string.Format("({0}, {1}, {2})", red, green, blue);
    }
}
