using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuthenticationService
{
	/// <summary>
	/// A more refined enumeration for LoginFailureReasons indicating which failure reasons the
	/// client can expect from the login process.
	/// </summary>
	[DataContract]
	public enum LoginResponseCodeContract
	{
		/// <summary>
		/// Indicates QPulse authenticated the username and password combination, but Audit permissions revoked
		/// </summary>
		[EnumMember]
		NoAccessToAuditModule = 0,

		/// <summary>
		/// Indicates QPulse authenticated the username and password combination, but Corrective Action permissions revoked
		/// </summary>
		[EnumMember]
		NoAccessToCaPaModule = 1,

		/// <summary>
		/// Indicates QPulse authenticated the username and password combination, but Document permissions revoked
		/// </summary>
		[EnumMember]
		NoAccessToDocumentModule = 2,

		/// <summary>
		/// Indicates the username is was not specified
		/// </summary>
		[EnumMember]
		UsernameNotSpecified = 3,

		/// <summary>
		/// Indicates the password is was not specified
		/// </summary>
		[EnumMember]
		PasswordNotSpecified = 4,

		/// <summary>
		/// Indicates the database is was not specified
		/// </summary>
		[EnumMember]
		DatabaseNotSpecified = 5,

		/// <summary>
		/// Indicates the username or password is incorrect
		/// </summary>
		[EnumMember]
		UsernameOrPasswordIncorrect = 6,

		/// <summary>
		/// Indicates that the EDB has locked out the user due to excessive login attempts.
		/// </summary>
		[EnumMember]
		UserIsLockedOut = 7,

		/// <summary>
		/// Indicates there was a QPulse Server error
		/// </summary>
		[EnumMember]
		QPulseServerError = 8,

		/// <summary>
		/// Indicates the password has expired
		/// </summary>
		[EnumMember]
		PasswordExpired = 9,

		/// <summary>
		/// Indicates the database is either in a bad state or cannot be found.
		/// </summary>
		[EnumMember]
		DatabaseInvalid = 10,
	}
}
