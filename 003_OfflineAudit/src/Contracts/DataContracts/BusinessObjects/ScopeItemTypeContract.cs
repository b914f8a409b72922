using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.BusinessObjects
{
	/// <summary>
	/// Represents the type of Scope object.
	/// </summary>
	[DataContract]
	public enum ScopeItemTypeContract
	{
		/// <summary>
		/// No object. This an invalid state for processing and should be fixed.
		/// </summary>
		[EnumMember]
		None,
		
		/// <summary>
		/// The scope item is an area of standard.
		/// </summary>
		[EnumMember]
		AreaOfStandard,
		
		/// <summary>
		/// The scope item is a department.
		/// </summary>
		[EnumMember]
		Department,

		/// <summary>
		/// The scope item is a document
		/// </summary>
		[EnumMember]
		Document,
		
		/// <summary>
		/// The scope item is an other subject.
		/// </summary>
		[EnumMember]
		OtherSubject,

		/// <summary>
		/// The scope item is a process
		/// </summary>
		[EnumMember]
		Process,

		/// <summary>
		/// The scope item is a supplier
		/// </summary>
		[EnumMember]
		Supplier,

		/// <summary>
		/// The scope item is a product or service.
		/// </summary>
		[EnumMember]
		ProductService,

		[EnumMember]
		Risk,

		[EnumMember]
		HazardRegister,

		[EnumMember]
		AssetRegister
	}
}
