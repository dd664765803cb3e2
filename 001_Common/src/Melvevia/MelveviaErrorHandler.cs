/*
 * Turns a failed REST response into signals. The JSON body becomes a list of errors, and each
 * error with a known code fires its own signal. Every error also fires the generic error signal.
 * If the body deserializes to null, or anything in the try throws, one generic error with the code
 * "unknown.error" carries the response's error message instead. The map from codes to actions is
 * built once, from the injected triggers.
 */
using System;
using System.Collections.Generic;
using Common.Json;
using Melvevia.Response;
using RestSharp;

namespace Melvevia
{
   /// <summary>
   /// This class is responsible for deserializing an error response from melvevia
   /// and firing off signals based off of what error is received.
   /// </summary>
   public sealed class MelveviaErrorHandler
   {
      private readonly IJsonDeserializer _jsonDeserialize;
      private readonly Signals.GenericErrorSignal.Trigger _genericErrorTrigger;
      private Dictionary<string, Action<ErrorVO.Error>> _errorMap;

      public MelveviaErrorHandler(IJsonDeserializer jsonDeserialize,
                                Signals.NotAuthorizedSignal.Trigger notAuthorizedTrigger,
                                Signals.IdentityAlreadyInUseSignal.Trigger identityAlreadyInUse,
                                Signals.InvalidCredentialsSignal.Trigger invalidCredentials,
                                Signals.IdentityValidationFailedSignal.Trigger failedValidation,
                                Signals.IdentityNotFoundSignal.Trigger identityNotFound,
                                Signals.GenericErrorSignal.Trigger genericErrorTrigger)
      {
         _jsonDeserialize = jsonDeserialize;
         _genericErrorTrigger = genericErrorTrigger;
         // The keys are exact error codes. Any other code reaches only the generic signal. The
         // identity-in-use entry ignores the server's message and sends fixed text.
         _errorMap = new Dictionary<string, Action<ErrorVO.Error>>
                     {
                        {
                           "identity.already.in.use",
                           (e) => identityAlreadyInUse.Fire("This name has already been taken. Please try a different name.")
                        },
                        {
                           "validation.failed",
                           (e) => failedValidation.Fire(e.message)
                        },
                        {
                           "user.credentials.invalid",
                           (e) => invalidCredentials.Fire(e.message)
                        },
                        {
                           "user.not.authorized",
                           (e) => notAuthorizedTrigger.Fire(e.message)
                        },
                        {
                           "identity.not.found",
                           (e) => identityNotFound.Fire(e.message)
                        }
                     };
      }

      public void HandleError(IRestResponse response)
      {
         try
         {
            ErrorVO error = _jsonDeserialize.Deserialize<ErrorVO>(response.Content);
            if (error != null)
            {
               // Each entry is handled on its own, so a body with two errors fires up to two
               // specific signals and two generic ones.
               foreach (ErrorVO.Error e in error.errors)
               {
                  TriggerErrorSignal(e);
               }
            }
            else
            {
               FireGenericError(response.ErrorMessage);
            }
         }
         catch (Exception ex)
         {
            // An exception, even one thrown by a signal handler inside the loop, stops the
            // remaining errors. It then adds one generic error that joins the transport message
            // and the exception text.
            FireGenericError(response.ErrorMessage + " " + ex.Message);
         }
      }

      private void TriggerErrorSignal(ErrorVO.Error error)
      {
         if (_errorMap.ContainsKey(error.error))
         {
            _errorMap[error.error].Invoke(error);
         }

         // This runs after any specific signal too, so generic listeners see every error.
         FireGenericError(error);
      }

      private void FireGenericError(string message)
      {
         FireGenericError(new ErrorVO.Error
         {
            message = message,
            error = "unknown.error"
         });
      }

      private void FireGenericError(ErrorVO.Error error)
      {
         _genericErrorTrigger.Fire(error);
      }
   }
}
