/*
 * Carries the LikeId that AddToFavorites stores and RemoveFromFavorites later passes back to
 * unlike.
 */
namespace Reskin.Soundboard.Core.Data
{
    public class LikeLiveCamResponse
    {
        public int LikeId { get; set; }
    }
}
