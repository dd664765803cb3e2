/*
 * Scrolls a RawImage texture by offsetting its uvRect with time.
 */
using UnityEngine;
using UnityEngine.UI;


namespace SeldeTra.EpisodeListenerApp {
	public class BackgroundAnimation : MonoBehaviour {
		[SerializeField] private RawImage _background;
		[SerializeField] private float _horizontalSpeed;
		[SerializeField] private float _verticalSpeed;
		
		// Update is called once per frame
		void Update()
		{
			float x = Time.time * _horizontalSpeed;
			float y = Time.time * _verticalSpeed;
			// The offset grows without bound; with speed 0.1 at five seconds the texture is
			// shifted by half its width.
			_background.uvRect = new Rect(x, y, 1, 1);
		}
	}
}
