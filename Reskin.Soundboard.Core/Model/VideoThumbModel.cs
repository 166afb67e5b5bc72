/*
 * Plain data holder for one video entry with its caption, video and image references, optional
 * order, category, and view and like counts.
 */
using System;
namespace Reskin.Soundboard.Core.Model
{
    public class VideoThumbModel
    {
        #region Properties
        public Int32 Id { get; set; }
        public String UniqueName { get; set; }
        public String Caption { get; set; }
        public String VideoUri { get; set; }
        public String ImageName { get; set; }
        public Int32? Order { get; set; }
        public Boolean IsInteresting { get; set; }
        public Int32 CategoryId { get; set; }
        public Int32 ViewCount { get; set; }
        public Int32 LikeCount { get; set; }
        #endregion
    }
}
