// Stand-in for Zenject's fluent binding API (Bind<T>().To<C>().FromGameObject().WithGameObjectName(..).AsSingle()
// .NonLazy().WhenInjectedInto<T>() and the rest the game calls): each chain fills one Binding of a DiContainer.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
	/// <summary>What a container knows of one binding: the contracts it answers and how it makes its object.</summary>
	internal sealed class Binding
	{
		public readonly DiContainer Container;
		public Type[] Contracts;
		public Type Concrete;
		public bool HasInstance;
		public object Instance;
		public bool NewGameObject;
		public Object Prefab;
		public string GameObjectName;
		public bool Single;
		public bool NonLazy;
		public Type WhenInjectedInto;
		/// <summary>Runs once on each object the binding makes (a factory gets its maker here).</summary>
		public Action<object> OnCreated;

		public Binding(DiContainer container, Type[] contracts)
		{
			Container = container;
			Contracts = contracts;
			Concrete = contracts[0];
		}

		/// <summary>Singles are shared by every binding of the container that makes the same concrete type the same
		/// way, as in Zenject 4 (Bind&lt;A&gt;().To&lt;C&gt;().AsSingle() and Bind&lt;B&gt;().To&lt;C&gt;().AsSingle() give one C).</summary>
		public (Type, object) SingleKey => (Concrete, (object)Prefab ?? (NewGameObject ? "GameObject" : null));

		public bool Matches(Type contract, Type injectedInto)
		{
			return Contracts.Contains(contract)
				&& (WhenInjectedInto == null || injectedInto != null && WhenInjectedInto.IsAssignableFrom(injectedInto));
		}
	}

	public class Binder
	{
		internal readonly Binding Binding;

		internal Binder(Binding binding) { Binding = binding; }

		public Binder FromInstance(object instance)
		{
			if (instance == null || instance is Object o && o == null)
				throw new ZenjectException("Null instance given for " + DiContainer.Name(Binding.Contracts[0]) + ".");
			var wrong = Binding.Contracts.FirstOrDefault(c => !c.IsInstanceOfType(instance));
			if (wrong != null)
				throw new ZenjectException("Instance of " + DiContainer.Name(instance.GetType()) + " is not a " + DiContainer.Name(wrong) + ".");
			Binding.HasInstance = true;
			Binding.Instance = instance;
			Binding.Concrete = instance.GetType();
			return this;
		}

		/// <summary>A new GameObject (named by WithGameObjectName, else after the type) with the component added.</summary>
		public Binder FromGameObject()
		{
			Binding.NewGameObject = true;
			return this;
		}

		/// <summary>A copy of the prefab (a GameObject or a component of one), injected before its Awake.</summary>
		public Binder FromPrefab(Object prefab)
		{
			if (prefab == null) throw new ZenjectException("Null prefab given for " + DiContainer.Name(Binding.Contracts[0]) + ".");
			Binding.Prefab = prefab;
			return this;
		}

		public Binder WithGameObjectName(string name)
		{
			Binding.GameObjectName = name;
			return this;
		}

		public Binder AsSingle()
		{
			Binding.Single = true;
			return this;
		}

		public Binder AsTransient()
		{
			Binding.Single = false;
			return this;
		}

		/// <summary>The object is made when the context starts, even if nothing asks for it.</summary>
		public Binder NonLazy()
		{
			Binding.NonLazy = true;
			return this;
		}

		/// <summary>The binding answers only when the object being injected is a T.</summary>
		public Binder WhenInjectedInto<T>()
		{
			Binding.WhenInjectedInto = typeof(T);
			return this;
		}
	}

	public sealed class ConcreteBinder<TContract> : Binder
	{
		internal ConcreteBinder(Binding binding) : base(binding) { }

		public Binder To<TConcrete>() where TConcrete : TContract
		{
			Binding.Concrete = typeof(TConcrete);
			return this;
		}

		public Binder ToSelf()
		{
			Binding.Concrete = typeof(TContract);
			return this;
		}
	}
}
