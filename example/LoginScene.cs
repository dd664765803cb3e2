/*
 * Builds the Login scene in code: a LoginInstaller passed to Context, one root canvas, a
 * background page group, and a content group that starts on the welcome page and holds four
 * overlay pages. LoginMainView switches between these overlays. Each overlay holds its own
 * PageGroup of pages, a view controller on the overlay object, validated input fields and an error
 * page whose controller sits on the group. The reset overlay is built before the login overlay
 * because the login overlay needs its controller. The cross-overlay buttons are wired last, two of
 * them found by path under the overlays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalvaVan.UI;
using Common.Login;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Example.SceneKit;

namespace Example
{
	/// <summary>
	/// The login scene: a welcome page and four overlays (log in, register, reset the PIN, lost
	/// username), each a group of pages with its own error page, over a background group. Buttons are
	/// wired as the scene's inspector events would be.
	/// </summary>
	public static class LoginScene
	{
		/// <summary>
		/// One settings object serves the tweens of every group and sequence, so a change to it
		/// reaches all of them.
		/// </summary>
		private static readonly PageTweenSettings Tween = new PageTweenSettings();

		public static void Register()
		{
			Host.RegisterScene("Login", Build);
		}

		private static void Build()
		{
			// The installer exists before Context receives it, and its _mainView is set once the
			// main view is made.
			var installer = Add<LoginInstaller>("LoginInstaller");
			Context(installer);
			var canvas = Object("Canvas", null, typeof(RectTransform), typeof(Canvas)).transform;

			var backgrounds = Group("Backgrounds", canvas);
			var bottom = Page("BottomBackground", backgrounds.transform);
			var top = Page("TopBackground", backgrounds.transform);
			// The background group starts on the bottom page.
			backgrounds.Set("_startPage", bottom);

			var content = Group("Content", canvas);
			var welcome = Page("Welcome", content.transform);
			content.Set("_startPage", welcome);
			var mainView = Add<LoginMainView>("LoginMainView", canvas);
			installer.Set("_mainView", mainView);

			var reset = ResetOverlay(content.transform);
			var login = LoginOverlay(content.transform, mainView, reset.GetComponent<ResetPasswordViewController>());
			var registration = RegistrationOverlay(content.transform, mainView);
			var lost = LostUsernameOverlay(content.transform);

			mainView.Set("_pageGroup", content).Set("_welcomePage", welcome)
				.Set("_registrationOverlay", registration).Set("_loginOverlay", login)
				.Set("_resetPasswordOverlay", reset).Set("_lostUsernameOverlay", lost)
				.Set("_backgroundPageGroup", backgrounds).Set("_bottomPage", bottom).Set("_topPage", top);

			// The welcome buttons open the login and registration overlays; the login overlay's
			// own buttons open the reset and lost-username overlays.
			On(Button("ToLogin", welcome.transform), mainView.ShowLoginPages);
			On(Button("ToRegistration", welcome.transform), mainView.ShowRegistrationPages);
			On(Button("ToReset", login.transform), mainView.ShowResetPages);
			On(Button("ToLostUsername", login.transform), mainView.ShowLostUsernamePages);
			// These Find paths rely on the names that ResetOverlay and LostUsernameOverlay give
			// their groups and pages. Done after a PIN reset leads to login, and Done after a
			// lost-username mail leads to welcome.
			On(Button("Done", reset.transform.Find("ResetPages/ResetSuccessPage")), mainView.ShowLoginPages);
			On(Button("Done", lost.transform.Find("LostUsernamePages/LostEmailSentPage")), mainView.ShowWelcomePages);
		}

		private static Page LoginOverlay(Transform content, LoginMainView mainView, ResetPasswordViewController reset)
		{
			var overlay = Page("LoginOverlay", content);
			var pages = Group("LoginPages", overlay.transform);
			var usernamePage = Page("LoginUsernamePage", pages.transform);
			var pinPage = Page("LoginPinPage", pages.transform);
			// The sequence steps through the username page, then the PIN page; the wait and error
			// pages are added to the group later and are not steps.
			var sequence = Sequence(pages, overlay, usernamePage, pinPage);

			var next = Button("Next", usernamePage.transform);
			// Next only advances the sequence; the username validator decides when it can be
			// tapped.
			On(next, sequence.Next);
			var usernameField = Field<UsernameValidator>("Username", usernamePage.transform, next);
			var login = Button("LogIn", pinPage.transform);
			// The PIN pad's validator gates LogIn.
			var pin = PinPad(pinPage.transform, login);

			overlay.gameObject.AddComponent<LoginViewController>()
				.Set("_pageGroup", pages).Set("_pageGroupSequence", sequence).Set("_waitPage", Page("Wait", pages.transform))
				.Set("_resetController", reset)
				.Set("_usernameField", usernameField).Set("_usernameValidator", usernameField.GetComponent<UsernameValidator>())
				.Set("_passwordInput", pin).Set("_passwordValidator", pin.GetComponent<PasswordInputValidator>())
				.Set("_loginButton", login).Set("_errorPage", ErrorPage(pages));
			return overlay;
		}

		private static Page RegistrationOverlay(Transform content, LoginMainView mainView)
		{
			var overlay = Page("RegistrationOverlay", content);
			var pages = Group("RegistrationPages", overlay.transform);
			var steps = new[] { "RegisterUsernamePage", "RegisterEmailPage", "RegisterPinPage", "RegisterConfirmPage" }
				.Select(name => Page(name, pages.transform)).ToArray();
			var sequence = Sequence(pages, overlay, steps);

			// Claim is not wired to the sequence here, unlike the email and PIN Next buttons.
			var claim = Button("Claim", steps[0].transform);
			var usernameField = Field<UsernameValidator>("Username", steps[0].transform, claim);
			var emailNext = Button("Next", steps[1].transform);
			On(emailNext, sequence.Next);
			var emailField = Field<EmailValidator>("Email", steps[1].transform, emailNext);
			var pinNext = Button("Next", steps[2].transform);
			var pin = PinPad(steps[2].transform, pinNext);
			On(pinNext, sequence.Next);
			var confirm = Button("Confirm", steps[3].transform);

			// There is one step view per page, four in all, and each one's Circle image and Number
			// text are placed on the overlay itself.
			var stepViews = Enumerable.Range(0, steps.Length).Select(i =>
				Add<RegistrationStep>("Step" + i, overlay.transform)
					.Set("_circleImage", Add<Image>("Circle", overlay.transform))
					.Set("_numberText", Add<TextMeshProUGUI>("Number", overlay.transform))).ToArray();
			// There is one progress line fewer than there are steps: three lines for four steps.
			Add<RegistrationStepsView>("RegistrationSteps", overlay.transform)
				.Set("_steps", stepViews).Set("_pageSequence", sequence)
				.Set("_progressLines", Enumerable.Range(0, steps.Length - 1).Select(i => Add<Image>("Line" + i, overlay.transform)).ToArray());

			// The confirm page shows the email, the username and the PIN again; the PIN there has
			// its own four digits and key sprites.
			overlay.gameObject.AddComponent<RegistrationViewController>()
				.Set("_pageGroup", pages).Set("_pageGroupSequence", sequence).Set("_waitPage", Page("Wait", pages.transform))
				.Set("_privacyButtons", new[] { Button("Privacy", overlay.transform) })
				.Set("_usernameField", usernameField).Set("_usernameValidator", usernameField.GetComponent<UsernameValidator>())
				.Set("_usernameButton", claim)
				.Set("_emailField", emailField).Set("_emailValidator", emailField.GetComponent<EmailValidator>())
				.Set("_passwordInput", pin).Set("_passwordInputValidator", pin.GetComponent<PasswordInputValidator>())
				.Set("_passwordButton", pinNext)
				.Set("_email", Add<TextMeshProUGUI>("ConfirmEmail", steps[3].transform))
				.Set("_username", Add<TextMeshProUGUI>("ConfirmUsername", steps[3].transform))
				.Set("_passwordDigitHolder", Add<PasswordDigitHolder>("ConfirmPin", steps[3].transform)
					.Set("_digits", Digits(steps[3].transform)).Set("_keySprites", KeySprites()))
				.Set("_confirmButton", confirm).Set("_errorPage", ErrorPage(pages));
			return overlay;
		}

		private static Page ResetOverlay(Transform content)
		{
			var overlay = Page("ResetOverlay", content);
			var pages = Group("ResetPages", overlay.transform);
			var emailPage = Page("ResetEmailPage", pages.transform);
			// Reset has no sequence: the group starts on the email page, and the controller is
			// given the sent, update and success pages directly.
			pages.Set("_startPage", emailPage);
			var sentPage = Page("ResetEmailSentPage", pages.transform);
			var updatePage = Page("ResetPinPage", pages.transform);

			var emailButton = Button("SendMail", emailPage.transform);
			var emailField = Field<EmailValidator>("Email", emailPage.transform, emailButton);
			var tokenButton = Button("CheckCode", sentPage.transform);
			// The sent-mail page asks for a code, which PasswordTokenValidator checks before
			// CheckCode can be tapped.
			var tokenField = Field<PasswordTokenValidator>("Code", sentPage.transform, tokenButton);
			var pinButton = Button("SavePin", updatePage.transform);
			var pin = PinPad(updatePage.transform, pinButton);

			overlay.gameObject.AddComponent<ResetPasswordViewController>()
				.Set("_pageGroup", pages).Set("_updatePasswordPage", updatePage).Set("_emailSentPage", sentPage)
				.Set("_successPage", Page("ResetSuccessPage", pages.transform))
				.Set("_emailField", emailField).Set("_emailValidator", emailField.GetComponent<EmailValidator>()).Set("_emailButton", emailButton)
				.Set("_passwordInput", pin).Set("_passwordInputValidator", pin.GetComponent<PasswordInputValidator>()).Set("_passwordButton", pinButton)
				.Set("_tokenInputField", tokenField).Set("_tokenInputValidator", tokenField.GetComponent<PasswordTokenValidator>())
				.Set("_tokenButton", tokenButton).Set("_errorPage", ErrorPage(pages));
			return overlay;
		}

		private static Page LostUsernameOverlay(Transform content)
		{
			var overlay = Page("LostUsernameOverlay", content);
			var pages = Group("LostUsernamePages", overlay.transform);
			var emailPage = Page("LostEmailPage", pages.transform);
			// The lost-username flow needs only the email page and the sent page.
			pages.Set("_startPage", emailPage);
			var emailButton = Button("SendMail", emailPage.transform);

			overlay.gameObject.AddComponent<LostUsernameViewController>()
				.Set("_pageGroup", pages).Set("_emailSentPage", Page("LostEmailSentPage", pages.transform))
				.Set("_emailField", Field<EmailValidator>("Email", emailPage.transform, emailButton)).Set("_emailButton", emailButton)
				.Set("_errorPage", ErrorPage(pages));
			return overlay;
		}

		private static PageGroup Group(string name, Transform parent)
		{
			// Both directions use the shared Tween.
			return Object(name, parent, typeof(RectTransform)).AddComponent<PageGroup>()
				.Set("_tweenIn", Tween).Set("_tweenOut", Tween);
		}

		private static Page Page(string name, Transform parent)
		{
			return Object(name, parent, typeof(RectTransform)).AddComponent<Page>();
		}

		private static LoginPageGroupSequence Sequence(PageGroup pages, Page overlay, params Page[] steps)
		{
			// Each sequence gets its own zero-duration tween for instant page changes, beside the
			// shared tweens.
			var immediate = new PageTweenSettings().Set("_duration", 0f);
			// The sequence lives on the overlay's object, and its step order is the order of the
			// pages passed in.
			return overlay.gameObject.AddComponent<LoginPageGroupSequence>()
				.Set("_pageGroup", pages).Set("_pages", steps)
				.Set("_immediateTween", immediate).Set("_pageTweenIn", Tween).Set("_pageTweenOut", Tween);
		}

		/// <summary>A text field with its validator, which lets the button be tapped only for valid text.</summary>
		private static TMP_InputField Field<TValidator>(string name, Transform parent, Button button) where TValidator : BaseValidator
		{
			var field = Object(name, parent, typeof(RectTransform)).AddComponent<TMP_InputField>();
			// The validator holds the button as its only selectable.
			field.gameObject.AddComponent<TValidator>().Set("_selectables", new Selectable[] { button });
			return field;
		}

		/// <summary>The four-picture PIN with its keypad (keys 1 to 9 and Delete) and validator.</summary>
		private static PasswordInput PinPad(Transform parent, Button button)
		{
			// The digits are made under the same parent as the pad, beside the keys.
			var pin = Object("Pin", parent, typeof(RectTransform)).AddComponent<PasswordInput>()
				.Set("_digits", Digits(parent)).Set("_keySprites", KeySprites());
			pin.gameObject.AddComponent<PasswordInputValidator>().Set("_selectables", new Selectable[] { button });
			for (int number = 1; number <= 9; number++)
			{
				// Copying number into n gives each lambda its own value; capturing the loop
				// variable itself would make every key add 10, its value after the loop.
				int n = number;
				On(Button("Key" + n, parent), () => pin.AddDigit(n));
			}
			// Delete calls the pad's RemoveDigit.
			On(Button("KeyDelete", parent), pin.RemoveDigit);
			return pin;
		}

		private static PasswordDigit[] Digits(Transform parent)
		{
			// There are always four digits, Digit0 to Digit3, each with a picture and a number
			// text.
			return Enumerable.Range(0, 4).Select(i =>
			{
				var digit = Object("Digit" + i, parent, typeof(RectTransform));
				return digit.AddComponent<PasswordDigit>()
					.Set("_image", Add<Image>("Picture", digit.transform))
					.Set("_numberText", Add<TextMeshProUGUI>("Number", digit.transform));
			}).ToArray();
		}

		private static Sprite[] KeySprites()
		{
			// Nine sprites are loaded, key_1 to key_9, so key_n lands at index n - 1.
			return Enumerable.Range(1, 9).Select(i => Resources.Load<Sprite>("Art/Login/key_" + i)).ToArray();
		}

		/// <summary>The group's error page: ErrorPageController sits on the group's object.</summary>
		private static ErrorPageController ErrorPage(PageGroup pages)
		{
			var page = Page("ErrorPage", pages.transform);
			// Every overlay calls this once, for its own group.
			return pages.gameObject.AddComponent<ErrorPageController>()
				.Set("_errorPage", page)
				.Set("_errorMessageText", Add<TextMeshProUGUI>("ErrorMessage", page.transform))
				.Set("_errorTryAgainButton", Button("TryAgain", page.transform));
		}

		private static void On(Button button, Action action)
		{
			// The lambda wraps the Action so that any method or lambda can be added as a
			// UnityAction listener.
			button.onClick.AddListener(() => action());
		}
	}
}
