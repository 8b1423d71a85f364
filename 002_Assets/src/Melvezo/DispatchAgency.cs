/*
 * Keeps a registry of dispatch agents that wrap arbitrary objects, each reachable by a generated
 * id, by the object itself and optionally by a unique name. Register builds an agent with cached
 * per-type class info and adds it to the lookup maps, Unregister removes it and disposes it, and
 * the DispatchTo overloads look up the agent and pass it the message and filter.
 */
using System;
using System.Collections.Generic;


namespace Melvezo
{
	public class DispatchAgency
	{	
		/// <summary>
		/// Every registered agent is in this map, so its size is Count; the object and name maps
		/// index the same agents.
		/// </summary>
		private Dictionary<IdKey, DispatchAgent> idToAgent = new Dictionary<IdKey, DispatchAgent>();

		private Dictionary<object, DispatchAgent> rawToAgent = new Dictionary<object, DispatchAgent>();

		private Dictionary<string, DispatchAgent> nameToAgent = new Dictionary<string, DispatchAgent>();

		private IdKeyGenerator keyGen = new IdKeyGenerator(0);

		/// <summary>
		/// Class info cached by concrete type, so DispatcherRegistry is asked at most once per type
		/// until Cleanup.
		/// </summary>
		private Dictionary<Type, DispatcherRegistry.ClassInfo> classInfoes = new Dictionary<Type,DispatcherRegistry.ClassInfo>();

		public DispatchAgency()
		{
		}

		public int Count
		{
			get { return this.idToAgent.Count; }
		}

		public void Initialize()
		{
		}

		public void Cleanup()
		{
			this.nameToAgent.Clear();
			this.rawToAgent.Clear();
			this.idToAgent.Clear();
			this.classInfoes.Clear();
		}

		public IDispatchAgent Register(object obj, string name=null)
		{
			// duplication check
			if (!name.IsNullOrEmpty() && this.Find(name) != null)
			{
				UnityEngine.Debug.LogError("DispatchAgency.Register(): Name already registered: " + name);
				return null;
			}

			if (this.Find(obj) != null)
			{
				UnityEngine.Debug.LogError("DispatchAgency.Register(): Already registered object: " + obj.GetType());
				return null;
			}

			var classInfo = this.GetClassInfo(obj.GetType());

			// register
			var id = this.keyGen.Generate();
			var agent = new DispatchAgent(obj, id, name, classInfo);

			this.idToAgent.Add(id, agent);
			this.rawToAgent.Add(obj, agent);
			// Unnamed agents go only into the id and object maps, so Find(string) cannot reach
			// them.
			if (!name.IsNullOrEmpty())
			{
				this.nameToAgent.Add(name, agent);
			}

			return agent;
		}

		public bool Unregister(IDispatchAgent agent)
		{
			if (!agent.IsValid)
			{
				UnityEngine.Debug.LogError("DispatchAgency.Unregister(): Invalid agent.");
				return false;
			}

			var dagent = agent as DispatchAgent;
			if (dagent == null)
			{
				UnityEngine.Debug.LogError("DispatchAgency.Unregister(): Unknown agent type: " + agent.GetType());
				return false;
			}

			// Each removal must succeed, and for an unnamed agent only the id and object maps are
			// checked; the agent is disposed only when all succeed.
			bool result = true;
			if (!dagent.Name.IsNullOrEmpty())
			{
				result &= this.nameToAgent.Remove(dagent.Name);
			}
			result &= this.idToAgent.Remove(dagent.Id);
			result &= this.rawToAgent.Remove(dagent.Raw);

			if (!result)
			{
				UnityEngine.Debug.LogError("DispatchAgency.Unregister(): Not registered: " + dagent.Raw.GetType());
				return false;
			}

			dagent.Dispose();
			return true;
		}

		public IDispatchAgent Find(IdKey id)
		{
			return this.idToAgent.GetOrDefault(id);
		}

		public IDispatchAgent Find(object raw)
		{
			return this.rawToAgent.GetOrDefault(raw);
		}

		public IDispatchAgent Find(string name)
		{
			return this.nameToAgent.GetOrDefault(name);
		}

		public bool DispatchTo(IdKey id, MessageBase msg, object filter)
		{
			var agent = this.Find(id);
			// An unknown id, object or name gives false without dispatching; otherwise the agent's
			// own Dispatch result is returned.
			if (agent == null)
			{
				return false;
			}

			return agent.Dispatch(msg, filter);
		}

		public bool DispatchTo(object raw, MessageBase msg, object filter)
		{
			var agent = this.Find(raw);
			if (agent == null)
			{
				return false;
			}

			return agent.Dispatch(msg, filter);
		}

		public bool DispatchTo(string name, MessageBase msg, object filter)
		{
			var agent = this.Find(name);
			if (agent == null)
			{
				return false;
			}

			return agent.Dispatch(msg, filter);
		}

		private DispatcherRegistry.ClassInfo GetClassInfo(Type t)
		{
			var info = this.classInfoes.GetOrDefault(t);
			if (info == null)
			{
				info = DispatcherRegistry.GetClassInfo(t);
				this.classInfoes.Add(t, info);
			}
			return info;
		}
	}
}
