// Stand-in for the StartApp ad SDK, which can't be had here: it holds at most one loaded ad.
using System;

namespace StartApp {
	public static class StartAppWrapper {
		static bool loaded;

		public static void loadAd() {
			loaded = true;
		}

		/// <summary>Shows the loaded ad and uses it up; false when none is loaded.</summary>
		public static bool onBackPressed(string gameObjectName) {
			if (!loaded)
				return false;
			loaded = false;
			Console.WriteLine("StartApp: ad shown on back from " + gameObjectName);
			return true;
		}
	}
}
