/*
 * Drives the Login scene through its named UI objects the way a player would, and checks the
 * results on screen and in Run's identity and backend services. It covers failed and successful
 * logins, registration, a PIN reset with a mailed code, username recovery, logout and the handling
 * of refused tokens. Each test starts from a freshly booted game with the Login scene loaded.
 * Errors are read from the ErrorMessage text, and success means reaching the Main scene and an
 * interactable start screen.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.User;
using Example;
using GalnoRex;
using GalnoRex.Signals;
using Melvevia;
using Melvevia.Signals;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Example.PlayerHands;

namespace Game.Tests
{
	/// <summary>The login scene's views, used as a player would: log in, register, reset the PIN, find a lost
	/// username, log out; and the recovery from refused tokens.</summary>
	public class LoginTests : StartTest
	{
		/// <summary>
		/// The terms are marked as accepted before Boot, so the boot already sees them; every test
		/// then starts in the Login scene.
		/// </summary>
		public LoginTests()
		{
			AcceptedTermsBefore();
			Run.Boot();
			RunUntilScene("Login");
		}

		/// <summary>
		/// The StartScreen object can exist before its CanvasGroup turns interactable, so the wait
		/// is on both; the result is false if RunUntil gives up.
		/// </summary>
		private static bool OnStartScreen()
		{
			return Host.RunUntil(() => GameObject.Find("StartScreen") != null && GameObject.Find("StartScreen").GetComponent<CanvasGroup>().interactable);
		}

		/// <summary>
		/// The text is captured inside the wait condition. If the ErrorMessage view never shows,
		/// RunUntil gives up and null is returned.
		/// </summary>
		private static string ErrorShown()
		{
			TMP_Text text = null;
			Host.RunUntil(() => (text = Shown<TMP_Text>("ErrorMessage")) != null);
			return text?.text;
		}

		[Fact]
		public void AWrongPinShowsTheErrorAndTryAgainLeadsBackSoTheRightPinLogsIn()
		{
			Run.Identity.CreateUser("hero1", "1234", "hero1@example.org");
			var refused = new List<string>();
			Run.Container.Resolve<InvalidCredentialsSignal>().Event += refused.Add;

			// A wrong PIN shows the localized invalid-credentials text, and
			// InvalidCredentialsSignal fires exactly once.
			Assert.True(LogIn("hero1", "4321"));
			Assert.Equal(Localizer.Localize("[user.credentials.invalid]"), ErrorShown());
			Assert.Single(refused);

			// TryAgain leads back to the username view, so the username and the PIN are entered
			// again from the start.
			Tap("TryAgain");
			Assert.NotNull(Shown<TMP_InputField>("Username"));
			Type("Username", "hero1");
			Tap("Next");
			EnterPin("1234");
			Tap("LogIn");
			Assert.True(RunUntilScene("Main"));
			Assert.True(OnStartScreen());
		}

		[Fact]
		public void WithoutAConnectionLoggingInShowsNoInternet()
		{
			// The backend is stopped before any login attempt, so the request fails with the
			// no-internet text.
			Run.Backend.Stop();
			Assert.True(LogIn("hero1", "1234"));
			Assert.Equal(Localizer.Localize("[error_no_internet]"), ErrorShown());
		}

		[Fact]
		public void ANewPlayerRegistersAndIsLoggedInWithTheirEmailAndCountry()
		{
			var steps = Shown<Common.Login.RegistrationStepsView>("RegistrationSteps");
			Assert.True(Register("newhero", "new@example.org", "2468"));
			Assert.True(RunUntilScene("Main"));

			// Registration creates the account in the identity service with the entered email and
			// a country of US, and also creates a backend player for the new uuid.
			var user = Run.Identity.Users.Single(u => u.Username == "newhero");
			Assert.Equal("new@example.org", user.Email);
			Assert.Equal("US", user.Country);
			Assert.True(Run.Container.Resolve<MelveviaService>().IsLoggedIn);
			Assert.NotNull(Run.Backend.GetPlayer(user.Uuid));
		}

		[Fact]
		public void ATakenNameShowsThatItIsAlreadyInUse()
		{
			Run.Identity.CreateUser("hero1", "1234", "hero1@example.org");
			Tap("ToRegistration");
			Type("Username", "hero1");
			Tap("Claim");
			Assert.Equal(Localizer.Localize("[identity.already.in.use]"), ErrorShown());
		}

		[Fact]
		public void AfterARegistrationThatFailedTryAgainLetsThePlayerConfirmAgain()
		{
			// The identity service's port is kept so that it can be restarted at the same address
			// after it is stopped.
			var port = new System.Uri(Run.Identity.BaseUrl).Port;
			// Walks the registration from the username through the email and the PIN to the
			// confirm step.
			void ToConfirm(string username)
			{
				Type("Username", username);
				Tap("Claim");
				Type("Email", "new@example.org");
				Tap("Next");
				EnterPin("2468");
				Tap("Next");
			}
			Tap("ToRegistration");
			ToConfirm("newhero");
			// Stopping the identity service before Confirm makes the registration fail, and an
			// error is shown.
			Run.Identity.Stop();
			Tap("Confirm");
			Assert.NotNull(ErrorShown());

			// The service is restarted on its old port. TryAgain goes back to the start of
			// registration, so a second username is entered.
			Run.Identity.Start(port);
			Tap("TryAgain");
			ToConfirm("newhero2");
			Assert.True(Tap("Confirm"));
			Assert.True(RunUntilScene("Main"));
		}

		[Fact]
		public void ThePinIsResetWithTheMailedCodeAndOnlyTheNewPinLogsInThen()
		{
			Run.Identity.CreateUser("hero1", "1234", "hero1@example.org");
			Tap("ToLogin");
			Type("Username", "hero1");
			Tap("ToReset");
			Type("Email", "hero1@example.org");
			Tap("SendMail");
			Assert.True(Host.RunUntil(() => Run.Identity.Mails.Any()));
			// The reset code is taken from the last mail the identity service recorded.
			Type("Code", Run.Identity.Mails.Last().ResetCode);
			Tap("CheckCode");
			EnterPin("9999");
			Tap("SavePin");
			Assert.True(Tap("Done"));

			// After Done, the old PIN 1234 is refused, and only the new PIN 9999 logs in.
			Type("Username", "hero1");
			Tap("Next");
			EnterPin("1234");
			Tap("LogIn");
			Assert.Equal(Localizer.Localize("[user.credentials.invalid]"), ErrorShown());
			Tap("TryAgain");
			Type("Username", "hero1");
			Tap("Next");
			EnterPin("9999");
			Tap("LogIn");
			Assert.True(RunUntilScene("Main"));
		}

		[Fact]
		public void AnUnknownEmailShowsThatItIsNotKnown()
		{
			Tap("ToLogin");
			Tap("ToReset");
			Type("Email", "nobody@example.org");
			Tap("SendMail");
			Assert.Equal(Localizer.Localize("[error_failed_email]"), ErrorShown());
		}

		[Fact]
		public void ALostUsernameIsMailedToItsAddress()
		{
			// Two accounts share one address, so the mail names both; the names are sorted because
			// their order is not fixed.
			Run.Identity.CreateUser("hero1", "1234", "both@example.org");
			Run.Identity.CreateUser("hero2", "1234", "both@example.org");
			Tap("ToLogin");
			Tap("ToLostUsername");
			Type("Email", "both@example.org");
			Tap("SendMail");

			Assert.True(Host.RunUntil(() => Shown<CalvaVan.UI.Page>("LostEmailSentPage") != null));
			Assert.Equal(new[] { "hero1", "hero2" }, Run.Identity.Mails.Last().Usernames.OrderBy(n => n));
		}

		[Fact]
		public void LoggingOutForgetsBothTokensBlocksPlayAndShowsTheLoginSceneAgain()
		{
			Assert.True(Run.LogIn("hero1", "1234"));
			Assert.True(OnStartScreen());
			var loggedOut = 0;
			Run.Container.Resolve<LoggedOutSignal>().Event += () => loggedOut++;

			// Play is clicked right after Logout. The Intro scene must never load, so that click
			// does not start the game.
			SceneKit.Click(GameObject.Find("Logout").GetComponent<UnityEngine.UI.Button>());
			SceneKit.Click(GameObject.Find("Play").GetComponent<UnityEngine.UI.Button>());

			Assert.True(RunUntilScene("Login"));
			Assert.Equal(1, loggedOut);
			Assert.DoesNotContain("Intro", Host.LoadedScenes);
			Assert.False(Run.Container.Resolve<MelveviaService>().HasToken);
		}

		[Fact]
		public void ARefusedTokenDuringLoginRetriesAndAfterLoginLogsOut()
		{
			Assert.True(Run.LogIn("hero1", "1234"));
			Assert.True(OnStartScreen());
			var loggedOut = 0;
			Run.Container.Resolve<LoggedOutSignal>().Event += () => loggedOut++;

			// After login, a refused auth token logs out at once: one LoggedOutSignal and a return
			// to the Login scene.
			Run.Container.Resolve<AuthorizationErrorSignal.Trigger>().Fire(new ErrorResponseVO { code = "error.auth_token_invalid" });
			Assert.Equal(1, loggedOut);
			Assert.True(RunUntilScene("Login"));

			// Login loads are counted because Login is already loaded. NotAuthorizedSignal while
			// logged out must load it once more without a second logout, and logging in afterwards
			// still works.
			var loginScenes = Host.LoadedScenes.Count(s => s == "Login");
			Run.Container.Resolve<NotAuthorizedSignal.Trigger>().Fire("expired");
			Assert.True(Host.RunUntil(() => Host.LoadedScenes.Count(s => s == "Login") > loginScenes));
			Assert.Equal(1, loggedOut);
			Assert.True(Run.LogIn("hero1", "1234"));
			Assert.True(RunUntilScene("Main"));
		}

		[Fact]
		public void ProfileFilesAreKeptPerLoggedInPlayer()
		{
			Assert.True(Run.LogIn("hero1", "1234"));
			Assert.True(OnStartScreen());
			var profiles = Run.Container.Resolve<ProfileManager>();

			// The file is written to DataPath/users/<username>/<name>, and reading it back gives
			// the same list.
			profiles.WriteToProfile(new List<int> { 3, 4 }, "settings");

			Assert.True(File.Exists(Path.Combine(DataPath, "users", "hero1", "settings")));
			Assert.Equal(new List<int> { 3, 4 }, profiles.ReadFromProfile<List<int>>("settings"));
		}
	}
}
