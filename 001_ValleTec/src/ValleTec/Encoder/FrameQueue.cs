using System.Collections.Generic;

namespace ValleTec.Encoder
{
    /// <summary>
    /// Stored frames waiting their turn, oldest first; callers may also look at, insert and remove
    /// entries by position.
    /// </summary>
    public class FrameQueue : List<FrameInfo>
    {
        public void Enqueue(FrameInfo frame)
        {
            Add(frame);
        }

        public FrameInfo Dequeue()
        {
            FrameInfo frame = this[0];
            RemoveAt(0);
            return frame;
        }

        public FrameInfo Peek()
        {
            return this[0];
        }
    }
}
