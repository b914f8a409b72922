using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;

using CSLA;
using OblaVo.CommonStructures;

namespace OblaVo.CSLAUtils.TypeFactory
{
	/// <summary>
	/// Generic Type factory class.
	/// To register a type, provided the fact that factory is a singleton instance,
	/// one has do:
	/// OblaVo.CSLAUtils.TypeFactory.ObjectTypeFactory.Instance.Register("Person", typeof(Person));
	/// </summary>
	public sealed class ObjectTypeFactory 
	{
		private Hashtable mObjectDefinitions;

		public static readonly ObjectTypeFactory Instance = new ObjectTypeFactory();
		
		private ObjectTypeFactory() 
		{
			mObjectDefinitions = new Hashtable();
		}

		/// <summary>
		/// Register a type by it's name.
		/// </summary>
		/// <param name="name">Name by which people shall call you.</param>
		/// <param name="type">Type to register.</param>
		public void Register(string name, Type type)
		{
			// The first registration of a name wins; a later one with the same name is silently
			// ignored.
			lock (mObjectDefinitions.SyncRoot)
			{
				if (!mObjectDefinitions.Contains(name))
				{
					mObjectDefinitions.Add(name, type);
				}
			}
		}

		/// <summary>
		/// Create object by registered name, with no additional information.
		/// </summary>
		/// <param name="name">Type name to instanciate.</param>
		/// <returns>An instance of the type registered under the name</returns>
		public BusinessBase CreateObject(string name)
		{
			return CreateObject(name, null);
		}
		/// <summary>
		/// Create object by registered name, with additional information.
		/// </summary>
		/// <param name="name">Type name to instanciate.</param>
		/// <param name="additionalInfo">Any additional information to pass to creation strategy.</param>
		/// <returns>An instance of the type registered under the name</returns>
		public BusinessBase CreateObject(string name, object[] additionalInfo)
		{
			return InvokeMethod("New", name, additionalInfo);
		}

		/// <summary>
		/// Get object by registered name, with additional information. 
		/// Get method is suppose to be used to get a business object from database.
		/// </summary>
		/// <param name="name">Type name to instanciate.</param>
		/// <param name="additionalInfo">Any additional information to pass to creation strategy.</param>
		/// <returns>An instance of the type registered under the name</returns>
		public BusinessBase GetObject(string name, object[] additionalInfo)
		{
			return InvokeMethod("Get", name, additionalInfo);
		}

		/// <summary>
		/// Retrieve's the registered type.
		/// </summary>
		/// <param name="name">Name of the type to retrieve.</param>
		/// <returns>The registered type, or null if none is registered under the name.</returns>
		public Type GetType(string name)
		{
			Type type = null;
			lock (mObjectDefinitions.SyncRoot)
			{
				type = mObjectDefinitions[name] as Type;
			}
			return type;
		}

		/// <summary>
		/// Invokes a method by name with additional informations
		/// Used by CreateObject and GetObject.
		/// </summary>
		private BusinessBase InvokeMethod(string methodNamePrefix, string typeName, object[] additionalInfo)
		{
			Type type = GetType(typeName);
			if (type != null)
			{
				// Builds the static method name by joining the prefix and the type's short name,
				// e.g. "New" with type Person gives "NewPerson" and "Get" gives "GetPerson".
				string methodName = string.Format("{0}{1}", methodNamePrefix, type.Name);
				Type[] types = new Type[]{};
				if (additionalInfo != null)
				{
					types = new Type[additionalInfo.Length];
					for (int i=0; i<additionalInfo.Length; i++)
					{
						// Each argument's runtime type picks the overload, so a null element
						// throws here and an argument must match the parameter type exactly.
						types[i] = additionalInfo[i].GetType();
					}
				}
				
				MethodInfo mi = type.GetMethod(methodName, types);
				
				if (mi != null)
				{
					// Passing null as the target limits this to static methods; a result that is
					// not a BusinessBase comes back as null.
					return mi.Invoke(null, additionalInfo) as BusinessBase;
				}
			}
			// Returns null both when the name is not registered and when no matching factory
			// method exists.
			return null;
		}

		public ITypedList GetTypedList(string typeName)
		{
			Type type = GetType(typeName);
			if (type == null)
			{
				return null;
			}

			try
			{
				// create an instance of the object
				object obj = Activator.CreateInstance(type, true);
				TypedList tl = new TypedList(type);
				tl.Add(obj);
				return tl;
			}
			catch(TargetInvocationException)
			{
				return null;
			}
		}
	}
}
