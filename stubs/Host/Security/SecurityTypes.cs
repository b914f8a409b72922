// Stand-in for the host's security types: securable commands, client types and authorisation.
using System.Linq;
using OblaVo.Bacchus.BusinessObjects.Common;
using OblaVo.Bacchus.HostStandIn;

namespace OblaVo.Bacchus.BusinessObjects.Common
{
	public enum SecurableCommandID
	{
		AuditsModuleAccess,
		FullAuditWrite,
		FullAuditRead,
		OfflineAuditExport,
		DocumentCanChangeTags,
		DocumentCanChangeContractTags,
		DocumentCanChangePublicTags,
		DocumentCanChangeConfidentialTags
	}
}

namespace OblaVo.Bacchus.Security.Common
{
	public enum ClientType
	{
		WebServices
	}

	public interface ISecurable
	{
		bool HasSecurableCommand(SecurableCommandID command);
	}

	public class ServicedCustomisationInfo
	{
		public string Label { get; set; }
	}
}

namespace OblaVo.Bacchus.BusinessObjects.Security
{
	public enum BooleanKeyType
	{
		OfflineAudit
	}
}

namespace OblaVo.Bacchus.Common.Security
{
	public class AuthorisationManager
	{
		public static AuthorisationManager Instance { get; } = new AuthorisationManager();

		/// <summary>Whether the signed-in user holds the command (the stand-in has no per-object rights).</summary>
		public bool IsAllowed(SecurableCommandID command, object securedObject)
		{
			return HostSession.Permissions.Contains(command);
		}
	}
}
