// Stand-in for the host's read-only lookup lists: rows of a table filtered by a condition.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using OblaVo.Filters.Conditions;

namespace OblaVo.Bacchus.HostStandIn
{
	public abstract class ReadOnlyListBase<T> : IEnumerable<T>
	{
		private readonly List<T> mItems;

		protected ReadOnlyListBase(IEnumerable<T> items)
		{
			mItems = items.ToList();
		}

		public int Count
		{
			get { return mItems.Count; }
		}

		public T this[int index]
		{
			get { return mItems[index]; }
		}

		public IEnumerator<T> GetEnumerator()
		{
			return mItems.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		protected static List<TItem> Query<TItem>(string table, Condition condition) where TItem : new()
		{
			var items = HostStore.Load<TItem>(table);
			var path = typeof(TItem).GetProperty("CalculatedPath");
			var id = typeof(TItem).GetProperty("ID");
			var parentID = typeof(TItem).GetProperty("ParentID");
			var name = typeof(TItem).GetProperty("Name");
			if (path?.GetSetMethod() != null && id != null && parentID != null && name != null)
			{
				var byID = items.ToDictionary(i => (int)id.GetValue(i));
				foreach (var item in items)
				{
					var names = new List<string>();
					for (var node = item; node != null && names.Count <= items.Count; byID.TryGetValue((int)parentID.GetValue(node), out node))
					{
						names.Insert(0, (string)name.GetValue(node));
					}
					path.SetValue(item, string.Join("\\", names));
				}
			}
			return condition == null ? items : items.Where(i => condition.IsMatch(i)).ToList();
		}
	}
}
