/*
 * Registers Person with the shared ObjectTypeFactory under the name Person and prints what its
 * create, get, type and typed-list calls give. Person's New factories leave IsNew true and its Get
 * factories mark the object old, so the printed IsNew shows which kind produced each object.
 */
using System;
using System.ComponentModel;

using CSLA;
using OblaVo.CSLAUtils.TypeFactory;

namespace TypeFactory
{
	/// <summary>
	/// A small business object with the static New/Get factories the type factory calls.
	/// </summary>
	public class Person : BusinessBase
	{
		public int ID { get; private set; }

		public string Name { get; set; }

		/// <summary>
		/// Private, so Person objects are made only through the static factories.
		/// </summary>
		private Person()
		{
		}

		public static Person NewPerson()
		{
			return new Person { Name = "(new)" };
		}

		public static Person NewPerson(string name)
		{
			return new Person { Name = name };
		}

		public static Person GetPerson()
		{
			return GetPerson(1);
		}

		public static Person GetPerson(int id)
		{
			Person person = new Person { ID = id, Name = "Person " + id };
			// MarkOld clears IsNew and IsDirty, marking the object as fetched; the New factories
			// skip it, so their objects stay new.
			person.MarkOld();
			return person;
		}
	}

	public static class Program
	{
		public static void Main()
		{
			ObjectTypeFactory factory = ObjectTypeFactory.Instance;
			factory.Register("Person", typeof(Person));
			Show("CreateObject(\"Person\")", factory.CreateObject("Person"));
			Show("CreateObject(\"Person\", \"Ann\")", factory.CreateObject("Person", new object[] { "Ann" }));
			Show("GetObject(\"Person\", 7)", factory.GetObject("Person", new object[] { 7 }));
			Show("GetObject(\"Person\")", factory.GetObject("Person", null));
			Console.WriteLine("GetType(\"Person\"): " + factory.GetType("Person"));
			Console.Write("Typed list properties:");
			foreach (PropertyDescriptor property in factory.GetTypedList("Person").GetItemProperties(null))
			{
				Console.Write(" " + property.Name);
			}
			Console.WriteLine();
		}

		private static void Show(string call, BusinessBase result)
		{
			// A null result or any non-Person object prints as null.
			Person person = result as Person;
			Console.WriteLine(call + ": " + (person == null ? "null" : string.Format("ID {0}, Name {1}, IsNew {2}", person.ID, person.Name, person.IsNew)));
		}
	}
}
