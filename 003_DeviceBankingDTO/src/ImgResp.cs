/*
 * Holds check images both as single front and rear strings and as front and back lists.
 */
using System.Collections.Generic;

namespace DeviceBanking.DTO
{
    public class ImgResp
    {
        /// <summary>
        /// Creates both lists so callers can Add without null checks; FrontImage and RearImage stay
        /// null.
        /// </summary>
        public ImgResp()
        {
            FrontImages = new List<string>();
            BackImages = new List<string>();
        }

        public string FrontImage;

        public string RearImage;

        public List<string> FrontImages;

        public List<string> BackImages;
    }

}
