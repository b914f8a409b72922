// Stand-in for CSLA 1.x's Core.BusinessListBase (no registry serves CSLA 1.x): a list of child
// business objects.
using System;
using System.Collections;

namespace CSLA.Core
{
	[Serializable]
	public abstract class BusinessListBase : CollectionBase
	{
		public int IndexOf(object item)
		{
			return InnerList.IndexOf(item);
		}

		public bool Contains(object item)
		{
			return InnerList.Contains(item);
		}

		protected int AddItem(object item)
		{
			return InnerList.Add(item);
		}
	}
}
