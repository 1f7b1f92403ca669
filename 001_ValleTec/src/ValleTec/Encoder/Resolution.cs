namespace ValleTec.Encoder
{
    /// <summary>
    /// A frame size in pixels. A class, so callers can set Width and Height on the instance a
    /// settings object holds.
    /// </summary>
    public class Resolution
    {
        public Resolution()
        {
        }

        public Resolution(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }
        public int Height { get; set; }
    }
}
