// Stand-in for the host's occurrence source arguments (the XML source link of an occurrence incident),
// the risk assessment interface, the published modules and the host's XML serialisation helper.
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using OblaVo.Bacchus.BusinessObjects.Occurrences;

namespace Bacchus.BusinessObjects.OccurrencesCommon
{
	public interface IRiskAssessmentCommon
	{
		int RiskAssessmentMatrixID { get; }
		int SelectedCellID { get; }
	}

	public class IncidentSourceArgs
	{
		public IncidentSourceArgs()
		{
		}

		public IncidentSourceArgs(PublishedModule module, int sourceID)
		{
			Module = module;
			SourceID = sourceID;
		}

		public PublishedModule Module { get; set; }
		public int SourceID { get; set; }
		public string IncidentDetails { get; set; }
		public string IncidentTypeName { get; set; }
		public SourceInfoList SourceInfo { get; } = new SourceInfoList();
	}

	public class SourceInfoItem
	{
		public string Key { get; set; }
		public string Value { get; set; }
	}

	public class SourceInfoList : List<SourceInfoItem>
	{
		public void Add(string key, string value)
		{
			Add(new SourceInfoItem { Key = key, Value = value });
		}
	}
}

namespace OblaVo.Bacchus.BusinessObjects.Occurrences
{
	public enum PublishedModule
	{
		AuditModule = 1
	}
}

namespace OblaVo.CommonStructures
{
	public static class XmlSerializationHelper
	{
		public static string SerializeObject(object item)
		{
			using (var writer = new StringWriter())
			{
				new XmlSerializer(item.GetType()).Serialize(writer, item);
				return writer.ToString();
			}
		}

		public static T DeserializeObject<T>(string xml)
		{
			using (var reader = new StringReader(xml))
			{
				return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
			}
		}
	}
}
