// Stand-in for CSLA 1.x's BusinessBase (no registry serves CSLA 1.x): the new/dirty/valid state,
// the broken-rules list and Save that the project's code and the host stand-in rely on.
using System;
using System.Collections.Generic;

namespace CSLA
{
	[Serializable]
	public abstract class BusinessBase
	{
		private readonly BrokenRules mBrokenRules = new BrokenRules();

		public bool IsNew { get; private set; } = true;

		public virtual bool IsDirty { get; private set; } = true;

		public virtual bool IsValid
		{
			get { return mBrokenRules.Count == 0; }
		}

		protected BrokenRules BrokenRules
		{
			get { return mBrokenRules; }
		}

		protected void MarkNew()
		{
			IsNew = true;
			IsDirty = true;
		}

		protected void MarkOld()
		{
			IsNew = false;
			IsDirty = false;
		}

		protected void MarkDirty()
		{
			IsDirty = true;
		}

		/// <summary>Re-evaluates every rule of the object; IsValid and GetAllBrokenRules then tell the result.</summary>
		public void CheckAllRules()
		{
			mBrokenRules.Clear();
			AddBusinessRules();
		}

		/// <summary>Checks the rules and returns those that are broken.</summary>
		public IEnumerable<BrokenRules.Rule> GetAllBrokenRules()
		{
			CheckAllRules();
			return mBrokenRules.Rules;
		}

		/// <summary>Override to assert the object's rules through BrokenRules.Assert.</summary>
		protected virtual void AddBusinessRules()
		{
		}

		/// <summary>Saves a valid object through DataPortalUpdate and returns the saved object.</summary>
		public virtual BusinessBase Save()
		{
			CheckAllRules();
			if (!IsValid)
			{
				throw new InvalidOperationException("Object is not valid and can not be saved");
			}
			if (IsDirty)
			{
				DataPortalUpdate();
				MarkOld();
			}
			return this;
		}

		/// <summary>Writes the object to its store; called by Save.</summary>
		protected virtual void DataPortalUpdate()
		{
		}
	}

	/// <summary>The rules of an object that are broken now.</summary>
	[Serializable]
	public class BrokenRules
	{
		private readonly List<Rule> mRules = new List<Rule>();

		[Serializable]
		public struct Rule
		{
			public Rule(string name, string description)
			{
				Name = name;
				Description = description;
			}

			public string Name { get; }

			public string Description { get; }
		}

		public int Count
		{
			get { return mRules.Count; }
		}

		internal IEnumerable<Rule> Rules
		{
			get { return mRules.ToArray(); }
		}

		/// <summary>Records the rule as broken when isBroken is true, else removes it.</summary>
		public void Assert(string name, string description, bool isBroken)
		{
			mRules.RemoveAll(r => r.Name == name);
			if (isBroken)
			{
				mRules.Add(new Rule(name, description));
			}
		}

		internal void Clear()
		{
			mRules.Clear();
		}
	}
}
