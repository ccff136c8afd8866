/*
 * Content that reports its own height and frees its view when removed.
 */
namespace Scroll.Content {
	public abstract class VariousHeightContent : BaseContent {
		public abstract int GetHeight();

		public abstract void ReleaseView();
	}
}
