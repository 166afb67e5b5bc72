/*
 * Plain data holder for one button; the long-press message fills only Id, Caption and SoundName.
 */
using Reskin.Soundboard.Core.Enums;

namespace Reskin.Soundboard.Core.Model
{
	public class ButtonModel
	{
		public string Id { get; set; }
		public string Caption { get; set; }
		public string SoundName { get; set; }
		public string ImageName { get; set; }
		public SoundCategoryEnum Category { get; set; }
	}
}
