// Stand-in for the host's sign-in and sessions: logins checked against the SecurityUser table.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using OblaVo.Bacchus.BusinessObjects.Common;
using OblaVo.Bacchus.HostStandIn;
using OblaVo.Bacchus.Security.Common;

namespace OblaVo.Bacchus.BusinessObjects.Common
{
	public class BacchusIdentity : IIdentity
	{
		internal BacchusIdentity(SecurityUser user, string connectionName, bool authenticated)
		{
			User = user;
			ConnectionName = connectionName;
			IsAuthenticated = authenticated;
		}

		internal SecurityUser User { get; }

		public string Name
		{
			get { return User?.UserName ?? string.Empty; }
		}

		public string AuthenticationType
		{
			get { return "HostStandIn"; }
		}

		public bool IsAuthenticated { get; private set; }

		public string ConnectionName { get; }

		/// <summary>The signed-in user's person ID.</summary>
		public int UserID
		{
			get { return User?.PersonID ?? -1; }
		}

		/// <summary>Logins left before lock-out; an unknown user has no account to lock.</summary>
		public int LoginFailuresRemaining
		{
			get { return User?.LoginFailuresRemaining ?? int.MaxValue; }
		}

		public void LogOut()
		{
			IsAuthenticated = false;
			if (Thread.CurrentPrincipal?.Identity == this)
			{
				Thread.CurrentPrincipal = new BacchusPrincipal();
			}
		}

		/// <summary>Changes the signed-in user's password after checking the old one.</summary>
		public void ChangePassword(string oldPassword, string newPassword)
		{
			var user = HostStore.LoadOne<SecurityUser>(User?.ID ?? -1);
			if (!IsAuthenticated || user == null || user.Password != oldPassword)
			{
				throw new System.Security.SecurityException("The password could not be changed");
			}
			user.Password = newPassword;
			HostStore.Save(user);
		}
	}

	public class BacchusPrincipal : IPrincipal
	{
		public BacchusPrincipal() : this(new BacchusIdentity(null, null, false))
		{
		}

		private BacchusPrincipal(BacchusIdentity identity)
		{
			Identity = identity;
		}

		public IIdentity Identity { get; }

		public bool IsInRole(string role)
		{
			return false;
		}

		public static void Login(string user, string password, string connectionID, ClientType clientType)
		{
			SignIn(user, password, connectionID);
		}

		/// <summary>Password-less login (the host trusts the Windows account of the caller).</summary>
		public static void Login(string user, string connectionID, ClientType clientType)
		{
			SignIn(user, null, connectionID);
		}

		/// <summary>No directory runs here: the same user table answers LDAP logins.</summary>
		public static void LoginLdap(string user, string password, string connectionID, ClientType clientType)
		{
			SignIn(user, password, connectionID);
		}

		private static void SignIn(string userName, string password, string connectionID)
		{
			HostStore.ConnectionStringFor(connectionID);
			Thread.CurrentPrincipal = new BacchusPrincipal(new BacchusIdentity(null, connectionID, false));
			var user = HostStore.Load<SecurityUser>(null, "UserName = @p0 COLLATE NOCASE", userName).FirstOrDefault();
			Thread.CurrentPrincipal = new BacchusPrincipal(new BacchusIdentity(user, connectionID, false));
			if (user == null || user.LoginFailuresRemaining <= 0)
			{
				throw new System.Security.SecurityException("Login refused for " + userName);
			}
			if (password != null && password != user.Password)
			{
				user.LoginFailuresRemaining--;
				HostStore.Save(user);
				throw new System.Security.SecurityException("Wrong password for " + userName);
			}
			Thread.CurrentPrincipal = new BacchusPrincipal(new BacchusIdentity(user, connectionID, true));
		}
	}

	public static class IdentityUtils
	{
		public static int GetCurrentUserID()
		{
			return ((BacchusIdentity)Thread.CurrentPrincipal.Identity).UserID;
		}
	}
}

namespace OblaVo.Bacchus.HostStandIn
{
	/// <summary>A row of the SecurityUser table.</summary>
	public class SecurityUser
	{
		public int ID { get; set; }
		public string UserName { get; set; }
		public string Password { get; set; }
		public int PersonID { get; set; }
		public int LoginFailuresRemaining { get; set; }
		public string Permissions { get; set; }
	}

	/// <summary>The signed-in user of the current thread, for the stand-in's own use.</summary>
	public static class HostSession
	{
		private static SecurityUser User
		{
			get
			{
				var identity = Thread.CurrentPrincipal?.Identity as BacchusIdentity;
				return identity != null && identity.IsAuthenticated ? identity.User : null;
			}
		}

		/// <summary>The SecurityUser ID, -1 when nobody is signed in.</summary>
		public static int UserID
		{
			get { return User?.ID ?? -1; }
		}

		public static IReadOnlyCollection<SecurableCommandID> Permissions
		{
			get
			{
				return (User?.Permissions ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
					.Select(p => (SecurableCommandID)Enum.Parse(typeof(SecurableCommandID), p.Trim()))
					.ToList();
			}
		}
	}
}
