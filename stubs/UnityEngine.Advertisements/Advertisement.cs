// Stand-in for the engine's ad service (UnityEngine.Advertisements): there is no video to show here,
// so every Show reports the video watched to the end.
namespace UnityEngine.Advertisements {

	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public System.Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static void Show (string placementId, ShowOptions options) => options.resultCallback?.Invoke (ShowResult.Finished);
	}
}
