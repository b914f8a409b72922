// Stand-in for the host's audit lookups (user-defined fields, secondary assessments, other subjects): rows of the host database.
using System;
using System.Collections.Generic;
using OblaVo.Bacchus.HostStandIn;
using OblaVo.Filters.Conditions;

namespace OblaVo.Bacchus.BusinessObjects.Audits
{
	[Serializable]
	public class AuditUserDefinedField1 : LookupItemBase<AuditUserDefinedField1>
	{
		public static AuditUserDefinedField1 NewAuditUserDefinedField1() => new AuditUserDefinedField1();
		public static AuditUserDefinedField1 GetAuditUserDefinedField1(int id) => Fetch<AuditUserDefinedField1>(id);
	}

	[Serializable]
	public class AuditUserDefinedField2 : LookupItemBase<AuditUserDefinedField2>
	{
		public static AuditUserDefinedField2 NewAuditUserDefinedField2() => new AuditUserDefinedField2();
		public static AuditUserDefinedField2 GetAuditUserDefinedField2(int id) => Fetch<AuditUserDefinedField2>(id);
	}

	[Serializable]
	public class AuditQuestionSecondaryAssessment : LookupItemBase<AuditQuestionSecondaryAssessment>
	{
		public static AuditQuestionSecondaryAssessment NewAuditQuestionSecondaryAssessment() => new AuditQuestionSecondaryAssessment();
		public static AuditQuestionSecondaryAssessment GetAuditQuestionSecondaryAssessment(int id) => Fetch<AuditQuestionSecondaryAssessment>(id);
	}

	[Serializable]
	public class OtherSubject : LookupItemBase<OtherSubject>
	{
		public static OtherSubject NewOtherSubject() => new OtherSubject();
		public static OtherSubject GetOtherSubject(int id) => Fetch<OtherSubject>(id);
	}

	public class ROAuditUserDefinedField1 : ReferenceRow { }
	public class ROAuditUserDefinedField2 : ReferenceRow { }
	public class ROAuditQuestionSecondaryAssessment : ReferenceRow { }
	public class ROOtherSubject : ReferenceRow { }

	public class AuditUserDefinedField1List : ReadOnlyListBase<AuditUserDefinedField1>
	{
		private AuditUserDefinedField1List(IEnumerable<AuditUserDefinedField1> items) : base(items) { }
		public static AuditUserDefinedField1List GetAuditUserDefinedField1List()
			=> new AuditUserDefinedField1List(HostStore.Load<AuditUserDefinedField1>());
	}

	public class AuditUserDefinedField2List : ReadOnlyListBase<AuditUserDefinedField2>
	{
		private AuditUserDefinedField2List(IEnumerable<AuditUserDefinedField2> items) : base(items) { }
		public static AuditUserDefinedField2List GetAuditUserDefinedField2List()
			=> new AuditUserDefinedField2List(HostStore.Load<AuditUserDefinedField2>());
	}

	public class AuditUserDefinedField1LookupList : ReadOnlyListBase<ROAuditUserDefinedField1>
	{
		private AuditUserDefinedField1LookupList(IEnumerable<ROAuditUserDefinedField1> items) : base(items) { }
		public static AuditUserDefinedField1LookupList GetAuditUserDefinedField1LookupList(Condition condition = null)
			=> new AuditUserDefinedField1LookupList(Query<ROAuditUserDefinedField1>("AuditUserDefinedField1", condition));
	}

	public class AuditUserDefinedField2LookupList : ReadOnlyListBase<ROAuditUserDefinedField2>
	{
		private AuditUserDefinedField2LookupList(IEnumerable<ROAuditUserDefinedField2> items) : base(items) { }
		public static AuditUserDefinedField2LookupList GetAuditUserDefinedField2LookupList(Condition condition = null)
			=> new AuditUserDefinedField2LookupList(Query<ROAuditUserDefinedField2>("AuditUserDefinedField2", condition));
	}

	public class AuditQuestionSecondaryAssessmentLookupList : ReadOnlyListBase<ROAuditQuestionSecondaryAssessment>
	{
		private AuditQuestionSecondaryAssessmentLookupList(IEnumerable<ROAuditQuestionSecondaryAssessment> items) : base(items) { }
		public static AuditQuestionSecondaryAssessmentLookupList GetAuditQuestionSecondaryAssessmentLookupList(Condition condition = null)
			=> new AuditQuestionSecondaryAssessmentLookupList(Query<ROAuditQuestionSecondaryAssessment>("AuditQuestionSecondaryAssessment", condition));
	}

	public class OtherSubjectLookupList : ReadOnlyListBase<ROOtherSubject>
	{
		private OtherSubjectLookupList(IEnumerable<ROOtherSubject> items) : base(items) { }
		public static OtherSubjectLookupList GetOtherSubjectLookupList(Condition condition = null)
			=> new OtherSubjectLookupList(Query<ROOtherSubject>("OtherSubject", condition));
	}
}
