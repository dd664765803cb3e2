/*
 * Builds the Intro scene in code: one canvas holds the story bubble, the name box, the
 * backgrounds, the fade and the figures of Prohyas, Vambre and Zange. All of them are handed to a
 * single IntroAnimationController through chained Set calls. The controller's dialogue has one
 * entry per speaker in Speakers, and Setup tells it where the name box and the arrow go for each
 * speaker. The Next button drives the controller's NextButton.
 */
using System.Linq;
using SVGImporter;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Example.SceneKit;
using Speaker = IntroAnimationController.DialogueCharacter;

namespace Example
{
	/// <summary>
	/// "Intro", where Play takes a new player: after the zoom into the heroes' house, the story is told in
	/// steps, each with its text and voice, its speakers and background; a tap anywhere is the Next button.
	/// The backgrounds and voices are blank placeholders.
	/// </summary>
	public static class IntroScenes
	{
		/// <summary>Who speaks at each step, 0 to 17.</summary>
		private static readonly Speaker[] Speakers =
		{
			Speaker.Prohyas, Speaker.Vambre, Speaker.Zange, Speaker.ProhyasAndVambre, Speaker.Zange, Speaker.Zange,
			Speaker.ProhyasAndVambre, Speaker.Prohyas, Speaker.Zange, Speaker.Vambre, Speaker.Zange, Speaker.Prohyas,
			Speaker.Prohyas, Speaker.Vambre, Speaker.ProhyasAndVambre, Speaker.Zange, Speaker.Zange, Speaker.Zange
		};

		public static void Register()
		{
			Host.RegisterScene("Intro", Intro);
		}

		private static void Intro()
		{
			Context();
			var canvas = Object("IntroCanvas", null, typeof(RectTransform), typeof(Canvas)).transform;
			var next = Button("Next", canvas);
			var bubble = Object("Bubble", canvas, typeof(RectTransform)).GetComponent<RectTransform>();
			// The bubble is 800 by 200; the name box, the arrows and the dialogue text are its
			// children.
			bubble.sizeDelta = new Vector2(800f, 200f);
			var b = bubble.transform;
			var nameBox = Object("NameBox", b, typeof(RectTransform)).GetComponent<RectTransform>();
			var fade = Object("FadeToBlack", canvas, typeof(RectTransform), typeof(CanvasGroup)).GetComponent<CanvasGroup>();

			// One DialogueText per speaker gives 18 steps, each with only Character set; seven
			// backgrounds, Background0 to Background6, come from Resources.
			var intro = Add<IntroAnimationController>("IntroAnimationController", canvas)
				.Set("_introDialogue", Speakers.Select(s => new IntroAnimationController.DialogueText { Character = s }).ToArray())
				.Set("_backgroundSprites", Enumerable.Range(0, 7).Select(i => Resources.Load<Sprite>("Intro/Background" + i)).ToArray())
				.Set("_maskedBackgroundImage", Add<Image>("MaskedBackground", canvas))
				.Set("_fullScreenBackgroundImage", Add<Image>("FullScreenBackground", canvas))
				.Set("_fadeToBlack", fade).Set("_houseZoom", Object("HouseZoom", canvas, typeof(RectTransform)))
				.Set("_bubble", bubble).Set("_bubbleArrow", Object("BubbleArrow", b, typeof(RectTransform)).GetComponent<RectTransform>())
				.Set("_bubbleDoubleArrow", Object("BubbleDoubleArrow", b, typeof(RectTransform)))
				.Set("_nameBox", nameBox).Set("_nameText", Add<TextMeshProUGUI>("NameText", nameBox.transform))
				.Set("_dialogueText", Add<TextMeshProUGUI>("DialogueText", b)).Set("_nextArrow", Object("NextArrow", b, typeof(RectTransform)))
				.Set("_zangeCanvasGroup", Object("Zange", canvas, typeof(RectTransform), typeof(CanvasGroup)).GetComponent<CanvasGroup>())
				.Set("_phoneIn", Resources.Load<AudioClip>("Sounds/Intro/PhoneIn")).Set("_phoneOut", Resources.Load<AudioClip>("Sounds/Intro/PhoneOut"))
				.Set("_prohyasSetup", Setup("[prohyas]", -250f, false)).Set("_vambreSetup", Setup("[vambre]", 250f, false))
				.Set("_zangeSetup", Setup("[zange]", 0f, false)).Set("_prohyasAndVambreSetup", Setup("[prohyas_and_vambre]", 0f, true));
			// The Zange animator goes on the Zange object made in the chain above, found by name,
			// so this line must follow that chain.
			intro.Set("_zangeAnimator", Add<Animator>("ZangeAnimator", canvas.Find("Zange")));
			Hero(intro, "prohyas", canvas);
			Hero(intro, "vambre", canvas);
			next.onClick.AddListener(intro.NextButton);
		}

		/// <summary>A hero's figure, animated, with the portrait that grows in at his first step.</summary>
		private static void Hero(IntroAnimationController intro, string hero, Transform canvas)
		{
			// Field names are built from the hero string, so "prohyas" fills _prohyasTransform,
			// _prohyasAnimator and the rest; the string must match the controller's field names,
			// case included.
			var figure = Object(hero, canvas, typeof(RectTransform), typeof(CanvasGroup), typeof(Animator));
			var portrait = Object(hero + "Portrait", canvas, typeof(RectTransform)).transform;
			intro.Set("_" + hero + "Transform", figure.GetComponent<RectTransform>())
				.Set("_" + hero + "CanvasGroup", figure.GetComponent<CanvasGroup>())
				.Set("_" + hero + "Animator", figure.GetComponent<Animator>())
				.Set("_" + hero + "Portrait", portrait)
				.Set("_" + hero + "PortraitImage", Add<SVGImage>(hero + "PortraitImage", portrait))
				.Set("_" + hero + "PortraitMaskImage", Add<SVGImage>(hero + "PortraitMask", portrait));
		}

		/// <summary>Where the name box and the bubble's arrow point for a speaker.</summary>
		private static IntroAnimationController.DialogueCharacterSetup Setup(string name, float x, bool doubleArrow)
		{
			// The arrow sits at 0.6 of the name box's x: -250 gives -150 for Prohyas and 250 gives
			// 150 for Vambre. Zange and the pair stay at 0, and only the pair uses the double
			// arrow.
			return new IntroAnimationController.DialogueCharacterSetup
			{
				NameText = name, NameBoxPosX = x, BubbleArrowPosX = x * 0.6f, DoubleArrow = doubleArrow
			};
		}
	}
}
