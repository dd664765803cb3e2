using UnityEngine;

namespace GalnoRex
{
	/// <summary>
	/// Where the game backend is, the version of this build that the backend's required version is
	/// checked against, and the scene that asks the player to update when the build is too old.
	/// </summary>
	[CreateAssetMenu]
	public class BackendSettings : ScriptableObject
	{
		/// <summary>
		/// The backend's address; its remote config is read from here, and the config tells where the
		/// API and the uploads are.
		/// </summary>
		public string BackendUrl { get { return _backendUrl; } }

		/// <summary>
		/// A missing or malformed version string throws here.
		/// </summary>
		public System.Version AppVersion { get { return new System.Version(_appVersion); } }

		public string UpdateRequiredScene { get { return _updateRequiredScene; } }

		[SerializeField, UrlField]
		private string _backendUrl = null;

		[SerializeField]
		private string _appVersion = null;

		[SerializeField, SceneSelect]
		private string _updateRequiredScene = null;
	}
}
