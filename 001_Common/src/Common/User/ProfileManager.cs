/*
 * Saves objects as JSON files in a per-user folder under Unity's persistent data path, and reads
 * them back. The constructor works out the folder path from the logged-in username and works it
 * out again each time the player-updated signal fires, until Dispose unsubscribes. Reads and
 * writes do nothing while the service reports no login. Reads then return default(T).
 */
using System;
using System.IO;
using Common.Json;
using Melvevia;
using CalvaVan.Utils;
using UnityEngine;
using Zenject;

namespace Common.User
{
   /// <summary>
   /// Manages the file path of the logged in player's profile.
   /// </summary>
   public class ProfileManager : IDisposable
   {
      private readonly MelveviaService _melveviaService;
      private readonly PlayerUpdatedSignal _playerUpdatedSignal;
      private readonly IJsonSerializer _jsonSerializer;
      private readonly IJsonDeserializer _jsonDeserializer;

      private string _safePlayerName;
      private string _profilePath;

      public string ProfilePath { get { return _profilePath; } }

      [Inject]
      public ProfileManager(MelveviaService melveviaService,
                            PlayerUpdatedSignal playerUpdatedSignal,
                            IJsonSerializer jsonSerializer,
                            IJsonDeserializer jsonDeserializer)
      {
         _melveviaService = melveviaService;
         _playerUpdatedSignal = playerUpdatedSignal;
         _jsonSerializer = jsonSerializer;
         _jsonDeserializer = jsonDeserializer;

         // Running this before subscribing gives an already logged-in player a folder without
         // waiting for the signal.
         UpdateState();
         _playerUpdatedSignal.Event += UpdateState;
      }

      public void Dispose()
      {
         _playerUpdatedSignal.Event -= UpdateState;
      }

      public void WriteToProfile<T>(T data, string identifier)
      {
         if (!_melveviaService.IsLoggedIn)
         {
            return;
         }

         // The identifier becomes the file name, e.g. "stats" gives
         // persistentDataPath/users/<escaped name>/stats.
         string destination = Path.Combine(_profilePath, identifier);
         try
         {
            string json = _jsonSerializer.Serialize<T>(data);
            // Overwrites any existing file. A failure is only logged, so callers are not told.
            File.WriteAllText(destination, json);
         }
         catch (Exception ex)
         {
            Debug.LogErrorFormat("Error while writing to profile: {0}", ex);
         }
      }

      public T ReadFromProfile<T>(string identifier)
      {
         if (!_melveviaService.IsLoggedIn)
         {
            return default(T);
         }

         string destination = Path.Combine(_profilePath, identifier);
         // A missing file returns the same default(T) as a failed read, so callers cannot tell the
         // two apart.
         if (!File.Exists(destination))
         {
            return default(T);
         }
         try
         {
            string json = File.ReadAllText(destination);
            return _jsonDeserializer.Deserialize<T>(json);
         }
         catch (Exception ex)
         {
            Debug.LogErrorFormat("Error while reading to profile: {0}", ex);
            return default(T);
         }
      }

      private void UpdateState()
      {
         if (!_melveviaService.IsLoggedIn)
         {
            // When logged out, the previous path is kept.
            return;
         }

         // Escaping keeps the name to a single folder, e.g. "a/b" becomes "a%2Fb".
         _safePlayerName = Uri.EscapeDataString(_melveviaService.Username);
         _profilePath = IOUtils.CombinePaths(Application.persistentDataPath, "users", _safePlayerName);

         // CreateDirectory does nothing when the folder already exists, so repeated signals do no
         // harm.
         Directory.CreateDirectory(_profilePath);
      }
   }
}
