// Stand-in for the host's filter conditions: "Type.Property" paths evaluated on the items of a list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using OblaVo.Bacchus.HostStandIn;

namespace OblaVo.Filters.Conditions
{
	public enum Operator
	{
		Equal,
		Equals = Equal,
		Between,
		GreaterThan,
		LessThan,
		IsNotNull,
		Is
	}

	public enum Junction
	{
		And,
		Or
	}

	public abstract class Condition
	{
		public abstract bool IsMatch(object item);
	}

	public class SimpleCondition : Condition
	{
		private readonly string mPath;
		private readonly Operator mOperator;
		private readonly object mValue;
		private readonly object mToValue;

		public SimpleCondition(string path, Operator op) : this(path, op, null, null)
		{
		}

		public SimpleCondition(string path, Operator op, object value) : this(path, op, value, null)
		{
		}

		public SimpleCondition(string path, Operator op, object from, object to)
		{
			mPath = path;
			mOperator = op;
			mValue = from;
			mToValue = to;
		}

		public override bool IsMatch(object item)
		{
			return Match(item, mPath.Split('.'), 1);
		}

		private bool Match(object item, string[] segments, int index)
		{
			if (item == null)
			{
				return false;
			}
			var type = item.GetType();
			var property = HostStore.Property(type, segments[index]) ?? HostStore.Property(type, segments[index] + "sCollection")
				?? HostStore.Property(type, segments[index] + "Collection");
			if (property == null)
			{
				throw new ArgumentException("No " + segments[index] + " on " + type.Name + " for condition " + mPath);
			}
			var value = property.GetValue(item);
			if (index < segments.Length - 1)
			{
				return value is IEnumerable items && !(value is string)
					? items.Cast<object>().Any(i => Match(i, segments, index + 1))
					: Match(value, segments, index + 1);
			}
			switch (mOperator)
			{
				case Operator.IsNotNull:
					return value != null;
				case Operator.Is:
					return true.Equals(value);
				case Operator.Between:
					return Compare(value, mValue, property.PropertyType) >= 0 && Compare(value, mToValue, property.PropertyType) <= 0;
				case Operator.GreaterThan:
					return Compare(value, mValue, property.PropertyType) > 0;
				case Operator.LessThan:
					return Compare(value, mValue, property.PropertyType) < 0;
				default:
					return mValue == null ? value == null : value != null && Compare(value, mValue, property.PropertyType) == 0;
			}
		}

		private static int Compare(object value, object conditionValue, Type type)
		{
			if (value == null || conditionValue == null)
			{
				return value == null ? (conditionValue == null ? 0 : -1) : 1;
			}
			var other = HostStore.ToType(conditionValue, type);
			return value is string text ? string.Compare(text, (string)other, StringComparison.OrdinalIgnoreCase) : Comparer.Default.Compare(value, other);
		}
	}

	public class Conjunction : Condition, IEnumerable
	{
		private readonly List<Condition> mConditions = new List<Condition>();

		public Junction Junction { get; set; }

		public void Add(string path, Operator op, object value)
		{
			Add(new SimpleCondition(path, op, value));
		}

		public void Add(Condition condition)
		{
			mConditions.Add(condition);
		}

		public override bool IsMatch(object item)
		{
			return Junction == Junction.And ? mConditions.All(c => c.IsMatch(item)) : mConditions.Any(c => c.IsMatch(item));
		}

		public IEnumerator GetEnumerator()
		{
			return mConditions.GetEnumerator();
		}
	}
}
