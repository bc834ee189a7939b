/*
 * Fades the Image on this GameObject between clear and black with DOTween. StartScene and EndScene
 * each kill the running tween, raise their start callback, then tween the color over FadeSpeed
 * seconds after FadeDelay. When the tween completes, the final color is set, IsInTransition is
 * cleared and OnFadeIn or OnFadeOut is raised. The Trans and Fade methods change the color without
 * the tracked tween or the flag.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class ScreenFader : MonoBehaviour {

	// event when fade
	public delegate void ScreenFaderDelegate();
	public ScreenFaderDelegate OnFadeIn;
	public ScreenFaderDelegate OnFadeOut;
	public ScreenFaderDelegate StartFadeIn;
	public ScreenFaderDelegate StartFadeOut;

	private Image imageTexture;
	private RectTransform rectTransform;
	public float FadeSpeed = 1.5f;
	public float FadeDelay = 0.0f;
	private bool _IsInTransition = false; public bool IsInTransition { get { return _IsInTransition; } }
	private IEnumerator _StartCoroutine;
	private Tween _TweenProcess;

	// Use this for initialization
	void Awake () {
		// Every fade method uses imageTexture, so an Image must sit on this GameObject.
		imageTexture = GetComponent<Image> ();
		rectTransform = GetComponent<RectTransform> ();
	}

	public void TransToClear(){
		imageTexture.color = Color.clear;
	}
	public void TransToBlack(){
		imageTexture.color = Color.black;
	}
	/// <summary>
	/// This tween is not stored in _TweenProcess, so StartScene, EndScene and OnDisable cannot kill
	/// it.
	/// </summary>
	public void FadeToClear(float delayTime){
		imageTexture.DOColor(Color.clear, FadeSpeed).SetDelay(delayTime);
	}
	public void FadeToBlack(float delayTime){
		imageTexture.DOColor(Color.black, FadeSpeed).SetDelay(delayTime);
	}


	public void StartScene()
	{
		if (_TweenProcess != null) {
			// Kill(true) completes the previous fade first, so its final color and completion
			// callback apply before the new fade begins.
			_TweenProcess.Kill (true);
			_TweenProcess = null;
		}
		
		_IsInTransition = true;

		if (StartFadeIn != null) {
			StartFadeIn ();
		}

		_TweenProcess = imageTexture.DOColor (Color.clear, FadeSpeed)
			.OnComplete (StartSceneComplete)
			.SetDelay (FadeDelay);
	}

	public void EndScene()
	{
		if (_TweenProcess != null) {
			_TweenProcess.Kill (true);
			_TweenProcess = null;
		}

		_IsInTransition = true;
		// Only EndScene re-enables the Image, so the fade to black is drawn.
		imageTexture.enabled = true;

		if (StartFadeOut != null) {
			StartFadeOut ();
		}

		_TweenProcess = imageTexture.DOColor (Color.black, FadeSpeed)
			.OnComplete (EndSceneComplete)
			.SetDelay (FadeDelay)
				.SetUpdate (true);
	}

	/// <summary>
	/// Runs only when started as a coroutine; sets the color after time scaled seconds.
	/// </summary>
	public IEnumerator ForceToComplete(float time, Color color){
		yield return new WaitForSeconds (time);
		imageTexture.color = color;
	}

	void StartSceneComplete()
	{
		imageTexture.color = Color.clear;
		_IsInTransition = false;

		if (OnFadeIn != null) {
			OnFadeIn ();
		}
	}

	void EndSceneComplete()
	{
		imageTexture.color = Color.black;
		_IsInTransition = false;

		if (OnFadeOut != null) {
			OnFadeOut ();
		}
	}

	void OnDisable()
	{
		if (_TweenProcess != null) {
			_TweenProcess.Kill (true);
			_TweenProcess = null;
		}
		// Kill(true) has already raised any completion callback; clearing the flag keeps a
		// disabled fader from reporting a transition.
		_IsInTransition = false;
	}
}
