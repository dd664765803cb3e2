// Stand-in for Zenject's contexts. ProjectContext: one per run, built by the host's part with the project's installers,
// on an object kept across scene loads. SceneContext: a component that a scene builder puts in the scene with its
// installers; its Awake (first in the scene, order -9999) makes a container under the project's, installs, and injects
// the scene's MonoBehaviours before their Awake. Each context makes its NonLazy objects, initializes its
// IInitializables, ticks its ITickables/ILateTickables in Update/LateUpdate and disposes its IDisposables when its
// object is destroyed (scene unload, Host.Reset).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
	public abstract class Context : MonoBehaviour
	{
		[SerializeField] private List<MonoInstaller> _installers = new List<MonoInstaller>();
		[SerializeField] private List<ScriptableObjectInstaller> _scriptableObjectInstallers = new List<ScriptableObjectInstaller>();
		private List<IInitializable> _initializables;
		private List<ITickable> _tickables;
		private List<ILateTickable> _lateTickables;
		private List<IDisposable> _disposables;
		private bool _initialized;

		public DiContainer Container { get; private set; }

		/// <summary>MonoInstallers of this context, installed after the ScriptableObjectInstallers.</summary>
		public List<MonoInstaller> Installers => _installers;

		public List<ScriptableObjectInstaller> ScriptableObjectInstallers => _scriptableObjectInstallers;

		/// <summary>Runs the installers (the given ones, then the ScriptableObjectInstallers, then the MonoInstallers),
		/// injects the objects, makes the NonLazy objects and gathers the lifecycle interfaces.</summary>
		internal void Install(DiContainer container, IEnumerable<IInstaller> installers, IEnumerable<MonoBehaviour> toInject)
		{
			Container = container;
			foreach (var installer in installers.Concat(_scriptableObjectInstallers).Concat(_installers))
			{
				if (installer == null || installer is UnityEngine.Object o && o == null)
					throw new ZenjectException("Null installer in " + GetType().Name + " on " + name + ".");
				container.Install(installer);
			}
			foreach (var mb in toInject) container.Inject(mb);
			container.ResolveNonLazy();
			_initializables = container.ResolveLocal<IInitializable>();
			_tickables = container.ResolveLocal<ITickable>();
			_lateTickables = container.ResolveLocal<ILateTickable>();
			_disposables = container.ResolveLocal<IDisposable>();
		}

		internal void Initialize()
		{
			if (_initialized || _initializables == null) return;
			_initialized = true;
			foreach (var i in _initializables) i.Initialize();
		}

		private void Update()
		{
			if (_initialized)
				foreach (var t in _tickables) t.Tick();
		}

		private void LateUpdate()
		{
			if (_initialized)
				foreach (var t in _lateTickables) t.LateTick();
		}

		protected virtual void OnDestroy()
		{
			var disposables = _disposables;
			_disposables = null;
			_initialized = false;
			if (disposables == null) return;
			foreach (var d in disposables)
			{
				try
				{
					d.Dispose();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}

	public sealed class ProjectContext : Context
	{
		private static ProjectContext _instance;

		/// <summary>The live project context, or null before Create and after its object is destroyed.</summary>
		public static ProjectContext Instance => _instance != null ? _instance : null;

		public static bool HasInstance => Instance != null;

		/// <summary>Makes the project context: an object kept with DontDestroyOnLoad, a root container with the
		/// installers' bindings, its NonLazy objects made (components under the context's object) and its
		/// IInitializables initialized. Its ITickables tick from then on, each frame.</summary>
		public static ProjectContext Create(params IInstaller[] installers)
		{
			if (HasInstance) throw new ZenjectException("The ProjectContext already exists; Host.Reset ends it.");
			var go = new GameObject("ProjectContext");
			DontDestroyOnLoad(go);
			var context = go.AddComponent<ProjectContext>();
			_instance = context;
			try
			{
				context.Install(new DiContainer { DefaultParent = go.transform }, installers, Enumerable.Empty<MonoBehaviour>());
				context.Initialize();
			}
			catch
			{
				_instance = null;
				DestroyImmediate(go);
				throw;
			}
			return context;
		}

		protected override void OnDestroy()
		{
			if (ReferenceEquals(_instance, this)) _instance = null;
			base.OnDestroy();
		}
	}

	[DefaultExecutionOrder(-9999)]
	public sealed class SceneContext : Context
	{
		private void Awake()
		{
			var project = ProjectContext.Instance;
			var toInject = gameObject.scene.GetRootGameObjects()
				.SelectMany(g => g.GetComponentsInChildren<MonoBehaviour>(true))
				.Where(mb => !(mb is Context) && !(mb is MonoInstaller))
				.ToList();
			Install(new DiContainer(project != null ? project.Container : null), Enumerable.Empty<IInstaller>(), toInject);
		}

		private void Start()
		{
			Initialize();
		}
	}
}
