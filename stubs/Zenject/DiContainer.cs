// Stand-in for Zenject's DiContainer (the 4.x API the game calls): bindings by contract type, looked up in the parent
// container when none is local; construction (constructor, then [Inject] fields and properties, then [Inject]
// methods, base classes first); singles; components on new GameObjects or in prefab copies, injected before their
// Awake; factories, signals, triggers and installs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
	public class DiContainer
	{
		private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly Dictionary<Type, MemberInfo[]> InjectedMembers = new Dictionary<Type, MemberInfo[]>();
		/// <summary>Types whose constructor arguments are being resolved, outermost first (to report cycles).</summary>
		private static readonly List<Type> Building = new List<Type>();

		private readonly List<Binding> _bindings = new List<Binding>();
		private readonly Dictionary<(Type, object), object> _singles = new Dictionary<(Type, object), object>();

		public DiContainer() : this(null) { }

		public DiContainer(DiContainer parent) { ParentContainer = parent; }

		public DiContainer ParentContainer { get; }

		/// <summary>Where components made on GameObjects go: under the project context's object (kept on scene loads),
		/// or at the root of the current scene when null.</summary>
		internal Transform DefaultParent;

		public ConcreteBinder<TContract> Bind<TContract>() { return new ConcreteBinder<TContract>(Add(typeof(TContract))); }

		public ConcreteBinder<T> BindAllInterfacesAndSelf<T>()
		{
			return new ConcreteBinder<T>(Add(new[] { typeof(T) }.Concat(typeof(T).GetInterfaces()).ToArray()));
		}

		/// <summary>Binds the instance to its static type T. The instance is not injected.</summary>
		public Binder BindInstance<T>(T instance) { return Bind<T>().FromInstance(instance); }

		public Binder BindSignal<TSignal>() where TSignal : ISignal { return Bind<TSignal>().AsSingle(); }

		/// <summary>The trigger fires the signal of its declaring type, resolved from this container (or a parent).</summary>
		public Binder BindTrigger<TTrigger>() where TTrigger : ITrigger { return Bind<TTrigger>().AsSingle(); }

		/// <summary>Binds TFactory as a single whose Create makes a TValue the way the returned binder says (a new object
		/// by default, FromPrefab a prefab copy), giving the parameter to the constructor parameter or [Inject] member
		/// that takes its type.</summary>
		public Binder BindFactory<TParam1, TValue, TFactory>() where TFactory : Factory<TParam1, TValue>
		{
			var made = new Binding(this, new[] { typeof(TValue) });
			Bind<TFactory>().AsSingle().Binding.OnCreated =
				f => ((Factory<TParam1, TValue>)f).Maker = p => (TValue)GetInstance(made, new ExtraArgs(typeof(TParam1), p));
			return new Binder(made);
		}

		/// <summary>Removes this container's bindings of the contract.</summary>
		public void Unbind<TContract>()
		{
			foreach (var b in _bindings.Where(x => x.Contracts.Contains(typeof(TContract))).ToList())
			{
				b.Contracts = b.Contracts.Where(c => c != typeof(TContract)).ToArray();
				if (b.Contracts.Length == 0) _bindings.Remove(b);
			}
		}

		public void Install<TInstaller>() where TInstaller : Installer { Install(Instantiate<TInstaller>()); }

		internal void Install(IInstaller installer)
		{
			Inject(installer);
			installer.InstallBindings();
		}

		private Binding Add(params Type[] contracts)
		{
			var b = new Binding(this, contracts);
			_bindings.Add(b);
			return b;
		}

		public T Resolve<T>() { return (T)Resolve(typeof(T)); }

		public object Resolve(Type contract) { return Resolve(contract, null, null); }

		/// <summary>Fills the [Inject] fields, properties and methods of an existing object.</summary>
		public void Inject(object target) { InjectMembers(target, null); }

		/// <summary>Injects every MonoBehaviour of the object and its children, active or not.</summary>
		public void InjectGameObject(GameObject gameObject)
		{
			foreach (var mb in gameObject.GetComponentsInChildren<MonoBehaviour>(true)) Inject(mb);
		}

		/// <summary>A new object of a plain class, built and injected.</summary>
		public T Instantiate<T>() { return (T)Build(typeof(T), null, null); }

		/// <summary>A copy of the prefab whose MonoBehaviours are injected before their Awake.</summary>
		public GameObject InstantiatePrefab(Object prefab)
		{
			GameObject copy = null;
			Object.Clone(prefab, DefaultParent, false, null, clone =>
			{
				copy = clone;
				InjectGameObject(clone);
			});
			return copy;
		}

		private object Resolve(Type contract, Type injectedInto, ExtraArgs args)
		{
			if (args != null && args.TryTake(contract, out var arg)) return arg;
			if (contract == typeof(DiContainer)) return this;
			for (var c = this; c != null; c = c.ParentContainer)
			{
				var found = c._bindings.Where(b => b.Matches(contract, injectedInto)).ToList();
				if (found.Count > 1) throw new ZenjectException("Found " + found.Count + " bindings for " + Name(contract) + NeededBy(injectedInto) + ".");
				if (found.Count == 1) return c.GetInstance(found[0], null);
			}
			throw new ZenjectException("Unable to resolve " + Name(contract) + NeededBy(injectedInto) + ".");
		}

		private static string NeededBy(Type type) { return type == null ? "" : " needed by " + Name(type); }

		/// <summary>The object of a binding of this container: its instance, its single, or a new one.</summary>
		private object GetInstance(Binding b, ExtraArgs args)
		{
			if (b.HasInstance) return b.Instance;
			if (b.Single && _singles.TryGetValue(b.SingleKey, out var single)) return single;
			Action<object> keep = o =>
			{
				if (b.Single) _singles[b.SingleKey] = o;
			};
			var made = b.Prefab != null ? FromPrefab(b, args, keep)
				: b.NewGameObject ? OnNewGameObject(b, args, keep)
				: Build(b.Concrete, args, keep);
			b.OnCreated?.Invoke(made);
			return made;
		}

		/// <summary>Constructor injection, then member injection. A single is kept before its members are injected, so
		/// members may refer back to it; constructor parameters may not.</summary>
		private object Build(Type type, ExtraArgs args, Action<object> keep)
		{
			if (type.IsAbstract || type.IsInterface)
				throw new ZenjectException("Cannot instantiate " + Name(type) + ": bind it To a concrete type.");
			if (typeof(Component).IsAssignableFrom(type))
				throw new ZenjectException(Name(type) + " is a component: bind it FromGameObject, FromPrefab or FromInstance.");
			object made;
			if (typeof(ScriptableObject).IsAssignableFrom(type)) made = ScriptableObject.CreateInstance(type);
			else
			{
				if (Building.Contains(type))
					throw new ZenjectException("Circular dependency between constructors: "
						+ string.Join(" -> ", Building.SkipWhile(t => t != type).Append(type).Select(Name)) + ".");
				Building.Add(type);
				try
				{
					var ctor = ConstructorOf(type);
					made = Call(ctor, null, ctor.GetParameters().Select(p => Resolve(p.ParameterType, type, args)).ToArray());
				}
				finally
				{
					Building.RemoveAt(Building.Count - 1);
				}
			}
			keep?.Invoke(made);
			InjectMembers(made, args);
			return made;
		}

		/// <summary>The [Inject] constructor, else the public one with the most parameters.</summary>
		private static ConstructorInfo ConstructorOf(Type type)
		{
			var all = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			var marked = all.Where(c => c.IsDefined(typeof(InjectAttribute))).ToArray();
			if (marked.Length > 1) throw new ZenjectException(Name(type) + " has more than one [Inject] constructor.");
			var pool = marked.Length == 1 ? marked : all.Any(c => c.IsPublic) ? all.Where(c => c.IsPublic).ToArray() : all;
			var chosen = pool.OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
			if (chosen == null) throw new ZenjectException(Name(type) + " has no constructor.");
			return chosen;
		}

		private object OnNewGameObject(Binding b, ExtraArgs args, Action<object> keep)
		{
			CheckComponent(b);
			using (PlayerLoop.Defer())
			{
				var go = new GameObject(b.GameObjectName ?? b.Concrete.Name);
				if (DefaultParent != null) go.transform.SetParent(DefaultParent, false);
				var component = go.AddComponent(b.Concrete);
				keep(component);
				InjectMembers(component, args);
				return component;
			}
		}

		private object FromPrefab(Binding b, ExtraArgs args, Action<object> keep)
		{
			CheckComponent(b);
			Component main = null;
			Object.Clone(b.Prefab, DefaultParent, false, null, clone =>
			{
				if (b.GameObjectName != null) clone.name = b.GameObjectName;
				main = clone.GetComponentsInChildren<Component>(true).FirstOrDefault(b.Concrete.IsInstanceOfType);
				if (ReferenceEquals(main, null)) throw new ZenjectException("Prefab " + b.Prefab.name + " has no " + Name(b.Concrete) + ".");
				keep(main);
				foreach (var mb in clone.GetComponentsInChildren<MonoBehaviour>(true)) InjectMembers(mb, ReferenceEquals(mb, main) ? args : null);
			});
			return main;
		}

		private static void CheckComponent(Binding b)
		{
			if (!typeof(Component).IsAssignableFrom(b.Concrete))
				throw new ZenjectException(Name(b.Concrete) + " is not a component: FromGameObject and FromPrefab make components.");
		}

		private void InjectMembers(object target, ExtraArgs args)
		{
			var type = target.GetType();
			foreach (var member in MembersOf(type))
				switch (member)
				{
					case FieldInfo f:
						f.SetValue(target, Resolve(f.FieldType, type, args));
						break;
					case PropertyInfo p:
						p.SetValue(target, Resolve(p.PropertyType, type, args));
						break;
					case MethodInfo m:
						Call(m, target, m.GetParameters().Select(x => Resolve(x.ParameterType, type, args)).ToArray());
						break;
				}
		}

		/// <summary>[Inject] fields and properties, base classes first, then [Inject] methods, base classes first.</summary>
		private static MemberInfo[] MembersOf(Type type)
		{
			if (InjectedMembers.TryGetValue(type, out var members)) return members;
			var chain = new List<Type>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
			return InjectedMembers[type] = chain
				.SelectMany(t => t.GetFields(Declared).Cast<MemberInfo>().Concat(t.GetProperties(Declared)))
				.Concat(chain.SelectMany(t => t.GetMethods(Declared)))
				.Where(m => m.IsDefined(typeof(InjectAttribute), false))
				.ToArray();
		}

		/// <summary>Calls a constructor or method; an exception it throws comes out as itself.</summary>
		private static object Call(MethodBase method, object target, object[] values)
		{
			try
			{
				return method is ConstructorInfo ctor ? ctor.Invoke(values) : method.Invoke(target, values);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		/// <summary>Makes the objects of the NonLazy bindings of this container.</summary>
		internal void ResolveNonLazy()
		{
			foreach (var b in _bindings.Where(x => x.NonLazy).ToList()) GetInstance(b, null);
		}

		/// <summary>The objects of this container's own bindings to T (a lifecycle interface), each once, in binding order.</summary>
		internal List<T> ResolveLocal<T>()
		{
			var list = new List<T>();
			foreach (var b in _bindings.Where(x => x.Contracts.Contains(typeof(T))).ToList())
			{
				var o = (T)GetInstance(b, null);
				if (!list.Any(x => ReferenceEquals(x, o))) list.Add(o);
			}
			return list;
		}

		internal static string Name(Type type)
		{
			var name = type.Name.Split('`')[0];
			if (type.IsGenericType && !type.IsNested) name += "<" + string.Join(", ", type.GetGenericArguments().Select(Name)) + ">";
			return type.IsNested ? Name(type.DeclaringType) + "." + name : name;
		}

		/// <summary>Values given to one creation (a factory's parameter): each goes to the first parameter or member
		/// that takes its type.</summary>
		internal sealed class ExtraArgs
		{
			private readonly List<KeyValuePair<Type, object>> _left = new List<KeyValuePair<Type, object>>();

			public ExtraArgs(Type type, object value) { _left.Add(new KeyValuePair<Type, object>(type, value)); }

			public bool TryTake(Type wanted, out object value)
			{
				int i = _left.FindIndex(a => wanted.IsAssignableFrom(a.Key));
				value = i >= 0 ? _left[i].Value : null;
				if (i >= 0) _left.RemoveAt(i);
				return i >= 0;
			}
		}
	}
}
