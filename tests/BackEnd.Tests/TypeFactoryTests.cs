/*
 * Tests a shared singleton factory that maps a registered name to a type, builds or fetches
 * instances by calling that type's static methods chosen by argument types, and describes the
 * type's properties as an ITypedList. Because the factory is static, registrations made in one
 * test remain for every later test.
 */
using System;
using System.ComponentModel;
using System.Linq;

using CSLA;
using OblaVo.CSLAUtils.TypeFactory;
using Xunit;

namespace BackEnd.Tests
{
	public class Widget : BusinessBase
	{
		public int ID { get; private set; }

		public string Name { get; set; }

		private Widget()
		{
		}

		public static Widget NewWidget()
		{
			return new Widget();
		}

		public static Widget NewWidget(string name)
		{
			return new Widget { Name = name };
		}

		public static Widget GetWidget(int id)
		{
			return new Widget { ID = id };
		}
	}

	public class TypeFactoryTests
	{
		private static readonly ObjectTypeFactory Factory = ObjectTypeFactory.Instance;

		public TypeFactoryTests()
		{
			// xUnit builds a new class instance per test, so this runs repeatedly and depends on
			// duplicate registration being ignored.
			Factory.Register("Widget", typeof(Widget));
		}

		[Fact]
		public void RegisterThenGetTypeGivesTheType()
		{
			Assert.Same(typeof(Widget), Factory.GetType("Widget"));
		}

		[Fact]
		public void CreateObjectCallsNewWithTheArgumentTypes()
		{
			Assert.Null(((Widget)Factory.CreateObject("Widget")).Name);
			// One string argument selects the NewWidget(string) overload.
			Assert.Equal("Ann", ((Widget)Factory.CreateObject("Widget", new object[] { "Ann" })).Name);
		}

		[Fact]
		public void GetObjectCallsGet()
		{
			Assert.Equal(7, ((Widget)Factory.GetObject("Widget", new object[] { 7 })).ID);
		}

		[Fact]
		public void GetTypedListHasTheTypesProperties()
		{
			ITypedList list = Factory.GetTypedList("Widget");
			string[] names = list.GetItemProperties(null).Cast<PropertyDescriptor>().Select(p => p.Name).ToArray();
			Assert.Contains("ID", names);
			Assert.Contains("Name", names);
			Assert.Equal("Widget", list.GetListName(null));
		}

		[Fact]
		public void UnregisteredNameOrMissingFactoryMethodGivesNull()
		{
			Assert.Null(Factory.GetType("Nobody"));
			Assert.Null(Factory.CreateObject("Nobody"));
			Assert.Null(Factory.GetTypedList("Nobody"));
			// No arguments matches no GetWidget overload.
			Assert.Null(Factory.GetObject("Widget", null));
			// An int does not match NewWidget(string).
			Assert.Null(Factory.CreateObject("Widget", new object[] { 1 }));
		}

		[Fact]
		public void FirstRegistrationWins()
		{
			Factory.Register("Widget", typeof(string));
			Assert.Same(typeof(Widget), Factory.GetType("Widget"));
		}

		[Fact]
		public void NullArgumentThrows()
		{
			// A null element gives no type to match against, so the call is expected to throw
			// rather than return null.
			Assert.Throws<NullReferenceException>(() => Factory.CreateObject("Widget", new object[] { null }));
			Assert.Throws<ArgumentNullException>(() => Factory.GetType(null));
		}
	}
}
