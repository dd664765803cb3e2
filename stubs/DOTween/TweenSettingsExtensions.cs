// Stand-in for DOTween's TweenSettingsExtensions: the chained settings, each returning the tween it was called on.
namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.EaseType = ease;
			return t;
		}

		public static T SetId<T>(this T t, object id) where T : Tween
		{
			t.id = id;
			return t;
		}

		/// <summary>The callback fired once when the tween reaches its end (or is completed).</summary>
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.Completed = action;
			return t;
		}

		/// <summary>Tweens play from their creation, so this only hands the tween back.</summary>
		public static T Play<T>(this T t) where T : Tween
		{
			return t;
		}
	}
}
