/*
 * Holds a list of element infos, and Execute pushes that list as a menu on DVMainCanvas.
 */
namespace DebugView {
	using System.Collections.Generic;

	public class DVFillMenuAction  {
		private readonly IList<DVBaseElementInfo> mInfos;

		public DVFillMenuAction(IList<DVBaseElementInfo> infos) {
			this.mInfos = infos;
		}

		public void Execute() {
			DVMainCanvas.instance.PushMenu(mInfos);
		}
	}
}
