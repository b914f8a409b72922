// Stand-in for the host's editable lookup items and their read-only rows: a name in a ParentID tree.
using System;
using System.Collections.Generic;
using OblaVo.Bacchus.BusinessObjects.Common;

namespace OblaVo.Bacchus.HostStandIn
{
	/// <summary>Base of the editable lookup business objects (table named like the type).</summary>
	[Serializable]
	public abstract class LookupItemBase<T> : BacchusBusinessBase, IReferenceItem where T : LookupItemBase<T>, new()
	{
		public string Name { get; set; }

		public int ParentID { get; set; } = -1;

		/// <summary>The names from the root down to this item, joined with '\'.</summary>
		public string CalculatedPath
		{
			get
			{
				var names = new List<string> { Name };
				for (var parent = HostStore.LoadOne<T>(ParentID); parent != null && names.Count < 100; parent = HostStore.LoadOne<T>(parent.ParentID))
				{
					names.Insert(0, parent.Name);
				}
				return string.Join("\\", names);
			}
		}

		public new T Save()
		{
			return (T)base.Save();
		}

		protected override void AddBusinessRules()
		{
			BrokenRules.Assert("NameRequired", "Name is required", string.IsNullOrWhiteSpace(Name));
		}
	}

	/// <summary>Base of the read-only lookup rows.</summary>
	public abstract class ReferenceRow : IReferenceItem
	{
		public int ID { get; set; }

		public string Name { get; set; }

		public int ParentID { get; set; } = -1;

		public string CalculatedPath { get; set; }
	}
}
