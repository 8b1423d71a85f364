/*
 * A module that sits in a chain linked through Top and Bottom. Only a module with no Top runs its
 * OnTop hooks in Update, FixedUpdate and LastUpdate, while each module runs its Always hooks.
 * PushModule registers a module above this one, and PopModule lets the top module remove itself.
 * Unregistering a module also unregisters the one above it and detaches it from the one below.
 */
using UnityEngine;

namespace Melvezo
{
	public class StackModule : IModule
	{
		public StackModule()
		{
		}

		public StackModule	Top		{ get; private set; }
		public StackModule	Bottom	{ get; private set; }
		public bool			IsStacked
		{
			get { return !ReferenceEquals(Top, null); }
		}

		//------------------------------------------------------------
		//	IModule members
		//------------------------------------------------------------
		void IModule.Update()
		{
			if ( !IsStacked )
			{
				UpdateOnTop();
			}

			UpdateAlways();
		}

		void IModule.FixedUpdate()
		{
			if ( !IsStacked )
			{
				FixedUpdateOnTop();
			}

			FixedUpdateAlways();
		}

		void IModule.LastUpdate()
		{
			if ( !IsStacked )
			{
				LastUpdateOnTop();
			}

			LastUpdateAlways();
		}

		void IModule.OnRegistered()
		{
			OnRegistered();
		}

		void IModule.OnUnregistering()
		{
			if ( IsStacked )
			{
				GameSystem.UnregisterModule(Top);

				Top = null;
			}

			if ( !ReferenceEquals(Bottom, null) )
			{
				Bottom.OnUnstacking();
				Bottom.Top = null;
				Bottom = null;
			}

			OnUnregistering();
		}

		protected T PushModule<T>(T module) where T : StackModule
		{
			// Only one module may sit above this one. Pushing again logs an error and returns null
			// without registering anything.
			if ( IsStacked )
			{
				Debug.LogError("StackModule.PushModule(): Already stacked.");
				return (T)null;
			}

			GameSystem.RegisterModule(module);

			Top = module;
			module.Bottom = this;

			OnStacked();

			return module;
		}

		protected void PopModule()
		{
			if ( ReferenceEquals(Bottom, null) )
			{
				Debug.Log("StackModule.PopModule(): Not stacked.");
				return;
			}

			// Only the top of a chain may pop: it needs a Bottom and no Top of its own.
			if ( IsStacked )
			{
				Debug.Log("StackModule.PopModule(): Not module on top.");
				return;
			}

			// The lower module gets OnUnstacking while it still has this module as its Top.
			Bottom.OnUnstacking();
			Bottom.Top = null;
			Bottom = null;

			GameSystem.UnregisterModule(this);
		}

		protected virtual void UpdateOnTop() { }
		protected virtual void UpdateAlways() { }
		protected virtual void OnRegistered() { }
		protected virtual void OnUnregistering() { }
		protected virtual void OnStacked() { }
		protected virtual void OnUnstacking() { }
		protected virtual void FixedUpdateOnTop() { }
		protected virtual void FixedUpdateAlways() { }
		protected virtual void LastUpdateOnTop() { }
		protected virtual void LastUpdateAlways() { }
	}
}
