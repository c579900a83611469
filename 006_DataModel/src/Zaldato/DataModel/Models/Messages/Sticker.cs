using Newtonsoft.Json;

namespace Zaldato.DataModel.Models.Messages
{
    public class Sticker
    {
        private string stickerId;
        private string name;
        private int width;
        private int height;

        private bool animated;

        private int framesCount;

        private int framesInterval;

        /// <summary>
        /// Separate from framesInterval; as an array it is null until assigned.
        /// </summary>
        private int[] intervals;

        private bool isAnimating = false;
    }

}
