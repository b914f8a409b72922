// Stand-in for the host's business object base: an ID and plain load/save through the host database.
using System;
using OblaVo.Bacchus.HostStandIn;

namespace OblaVo.Bacchus.BusinessObjects.Common
{
	[Serializable]
	public abstract class BacchusBusinessBase : CSLA.BusinessBase
	{
		public int ID { get; set; }

		protected override void DataPortalUpdate()
		{
			HostStore.Save(this);
			SaveChildren();
		}

		/// <summary>Override to save child collections with the parent's key.</summary>
		protected virtual void SaveChildren()
		{
		}

		/// <summary>Loads the row with the ID; an absent row gives a new object with ID -1.</summary>
		protected static T Fetch<T>(int id) where T : BacchusBusinessBase, new()
		{
			var item = HostStore.LoadOne<T>(id);
			if (item == null)
			{
				return new T { ID = -1 };
			}
			item.MarkLoaded();
			return item;
		}

		protected void MarkLoaded()
		{
			MarkOld();
		}
	}
}
