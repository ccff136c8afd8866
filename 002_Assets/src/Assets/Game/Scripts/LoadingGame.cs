/*
 * Picks a background for the screen shape, then hands off to ViewLoader.
 */
using System.Collections;
using Components.Loading;
using UnityEngine;

public class LoadingGame : MonoBehaviour {
	public GameObject bg16_9;
	public GameObject bg4_3;

	public UIProgressBar bar;
	public UILabel loadingProgressText;

	IEnumerator Start () {
		float aspect = (float)Screen.height / (float)Screen.width;

		// The aspect is height over width: a 1080x1920 portrait screen gives 1.78 and keeps the
		// 16:9 background, while 768x1024 gives 1.33 and switches to 4:3.
		bool need4_3 = aspect < 1.77f;
		bg16_9.SetActive(need4_3 == false);
		bg4_3.SetActive(need4_3 == true);

		yield return new WaitForEndOfFrame();
		yield return ViewLoader.WaitForInitializationAndLoadNeededView();
	}

	void Update () {
		
	}
}
