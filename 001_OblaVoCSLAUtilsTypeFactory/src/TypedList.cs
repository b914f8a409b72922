using System;
using System.Collections;
using System.ComponentModel;

namespace OblaVo.CommonStructures
{
	/// <summary>
	/// A list of objects of one type whose item properties, for data binding, are the type's properties.
	/// </summary>
	public class TypedList : CollectionBase, ITypedList
	{
		private Type mItemType;

		public TypedList(Type itemType)
		{
			mItemType = itemType;
		}

		public int Add(object item)
		{
			if (!mItemType.IsInstanceOfType(item))
			{
				throw new ArgumentException("The item is not a " + mItemType.Name, "item");
			}
			return InnerList.Add(item);
		}

		public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			return TypeDescriptor.GetProperties(mItemType);
		}

		public string GetListName(PropertyDescriptor[] listAccessors)
		{
			return mItemType.Name;
		}
	}
}
