/*
 * Turns a deserialized backend error and its REST response into one of three signals, or into a
 * logged warning. An HTTP 401 status goes to the authorization trigger whatever the error code is.
 * Otherwise the error code string picks the path. Cool-down codes fire the cooldown trigger with
 * an id and a seconds count parsed from the error message; for three of these codes the id is read
 * from the original request's parameters. Unrecognised codes, and cool-downs whose id cannot be
 * found, fire the generic backend error trigger with a formatted description of the response.
 */
using System.Linq;
using GalnoRex.Signals;
using Zenject;

namespace GalnoRex
{

	public class BackendErrorHandler
	{
		private readonly BackendErrorSignal.Trigger _backendErrorTrigger;
		private readonly AuthorizationErrorSignal.Trigger _authorizationErrorTrigger;
		private CooldownErrorSignal.Trigger _cooldownErrorTrigger;

		/// <summary>
		/// Error handler definition flow:
		/// Another class is responsible for parsing the result from the server and deserialize the result.
		/// This class will handle the result and convert it to signals
		/// </summary>
		[Inject]
		public BackendErrorHandler(
			BackendErrorSignal.Trigger backendErrorTrigger,
			AuthorizationErrorSignal.Trigger authorizationErrorTrigger,
			CooldownErrorSignal.Trigger cooldownErrorTrigger
			)
		{
			_backendErrorTrigger = backendErrorTrigger;
			_authorizationErrorTrigger = authorizationErrorTrigger;
			_cooldownErrorTrigger = cooldownErrorTrigger;
		}

		public void HandleError(ErrorResponseVO error, RestSharp.IRestResponse response)
		{
			if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
			{
				_authorizationErrorTrigger.Fire(error);
			}
			else
			{
				// Matching is exact and case-sensitive on the code string, and any code not listed
				// falls to the default branch.
				switch (error.code)
				{
					case "error.melvevia_general":
					case "error.shard_not_found":
					case "error.player_not_found_on_shard":
					case "error.auth_token_not_found":
					case "error.auth_token_invalid":
					case "error.signature_invalid":
						case "error.http.unauthorized":
						_authorizationErrorTrigger.Fire(error);
						break;
					case "error.player_verification_failed":
					case "error.trophy_already_unlocked":
					case "error.sword_already_unlocked":
					case "error.achievement_already_unlocked":
					case "error.http.bad_request":
						UnityEngine.Debug.LogWarningFormat(
							"[WARNING] '{0}' Message: '{1}'", 
							error.code, 
							error.message);
						break;
					case "error.ad_credits_cool_down":
						// These two codes pass fixed ids instead of reading one from the request.
						HandleCooldownError(1u, error.message);
						break;
					case "error.ad_sword_cool_down":
						HandleCooldownError(2u, error.message);
						break;
					case "error.community_game_cool_down":
					case "error.content_item_cool_down":
					case "error.daily_reward_cool_down":
						// For these codes the id comes from the request. For example, a request
						// carrying a parameter named in ParamIds.AllParams with value 7 yields a
						// cooldown for id 7.
						uint? id = GetIdParamId(response);
						if (id.HasValue)
						{
							HandleCooldownError(id.Value, error.message);
						}
						else
						{
							_backendErrorTrigger.Fire(error, BackendUtils.ToFormattedError(response), response);
						}
						break;
					default:
						_backendErrorTrigger.Fire(error, BackendUtils.ToFormattedError(response), response);
						break;
				}
			}
		}

		/// <summary>
		/// Returns the value of the first request parameter whose name appears in
		/// ParamIds.AllParams, or null when no parameter matches.
		/// </summary>
		private uint? GetIdParamId(RestSharp.IRestResponse response)
		{
			uint? result = null;
			RestSharp.Parameter idParam = response.Request.Parameters.FirstOrDefault(p => ParamIds.AllParams.Contains(p.Name));
			if (idParam != null)
			{
				result = (uint)idParam.Value;
			} 
			return result;
		}

		private void HandleCooldownError(uint id, string cooldown)
		{
			int cooldownSec = 0;
            // A message that is not an integer, such as "soon", leaves cooldownSec at 0, so the
            // signal still fires, with zero seconds.
            int.TryParse(cooldown, out cooldownSec);
            _cooldownErrorTrigger.Fire(id, cooldownSec);
		}
	}
}
