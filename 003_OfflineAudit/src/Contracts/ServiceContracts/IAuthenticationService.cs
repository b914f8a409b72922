using System.ServiceModel;

namespace OfflineAudit.Contracts.ServiceContracts
{
	using DataContracts.AuthenticationService;

	/// <summary>
	/// Performs authentication with the quality management system
	/// </summary>
	[ServiceContract]
	public interface IAuthenticationService
	{
		/// <summary>
		/// Gets the connectivity information used when connecting to the quality management system.
		/// </summary>
		/// <returns>the database cooridinates and endpoint for the QPulse Server</returns>
		[OperationContract]
		ConnectivityInfoContract GetConnectivityInfo();

		/// <summary>
		/// Performs authentication on the user given his credentials in the request contract
		/// </summary>
		/// <param name="request">Username and password contract</param>
		/// <returns>
		/// LoginResponseContract containing a session authentication token,
		/// if authentication was successful, a collection of ModuleLevelContract
		/// if the user has access to a subset of modules in QPulse and EdbLoginResult
		/// which provides information on why login succeeded or failed.
		/// </returns>
		[OperationContract]
		LoginResponseContract LoginUser(LoginRequestContract request);

		/// <summary>
		/// changes the user's password to a new password, if the old password is valid.
		/// </summary>
		/// <param name="request">a contract to change the user's password</param>
		/// <returns>a contract that reports result of password change</returns>
		[OperationContract]
		PasswordChangeResponseContract ChangeUserPassword(PasswordChangeRequestContract request);
	}
}
