// Stand-in for the host's application server client: connections from the program's configuration, a licence
// that always refuses.
using System;
using System.Collections;
using System.Configuration;
using OblaVo.Bacchus.BusinessObjects.Common;
using OblaVo.Bacchus.BusinessObjects.Security;
using OblaVo.Bacchus.HostStandIn;

namespace OblaVo.Bacchus.BusinessObjects.Common
{
	public enum AuthenticationMode
	{
		QPulse,
		Ldap,
		QPulseOrLdap
	}

	public class ConnectionInfo
	{
		public string ConnectionID { get; set; }

		public AuthenticationMode AuthenticationMode { get; set; }
	}

	public class LoginAvailabilityInfo
	{
		/// <summary>Always true: the licence stand-in refuses.</summary>
		public bool LicenceExpired
		{
			get { return true; }
		}

		public Hashtable AvailableConnections { get; } = new Hashtable();

		public static LoginAvailabilityInfo GetLoginAvailabilityInfo()
		{
			var info = new LoginAvailabilityInfo();
			foreach (var name in HostStore.ConnectionNames)
			{
				var mode = ConfigurationManager.AppSettings["AuthenticationMode." + name];
				info.AvailableConnections[name] = new ConnectionInfo
				{
					ConnectionID = name,
					AuthenticationMode = mode == null ? AuthenticationMode.QPulse : (AuthenticationMode)Enum.Parse(typeof(AuthenticationMode), mode)
				};
			}
			return info;
		}
	}
}

namespace OblaVo.Bacchus.ServiceClient
{
	public class ApplicationServerClientProxy
	{
		public class Connection
		{
			public string ConnectionString { get; set; }
		}

		public class LicenceDetails
		{
			public string Licencee { get; set; }
		}

		public static ApplicationServerClientProxy DefaultInstance()
		{
			return new ApplicationServerClientProxy();
		}

		public Connection GetConnection(string connectionName)
		{
			return new Connection { ConnectionString = HostStore.ConnectionStringFor(connectionName) };
		}

		/// <summary>Always false: the licence stand-in refuses.</summary>
		public bool IsFeatureEnabled(BooleanKeyType feature)
		{
			return false;
		}

		public LicenceDetails GetCurrentLicenceDetails()
		{
			return new LicenceDetails { Licencee = ConfigurationManager.AppSettings["LicenceHolder"] ?? string.Empty };
		}
	}
}
