// Stand-in for the host's attachment items and file storage types.
using System;
using OblaVo.Bacchus.HostStandIn;

namespace OblaVo.Bacchus.BusinessObjects.Common
{
	public enum FileStorageType
	{
		Database,
		Document
	}

	/// <summary>One file (or URL) of an attachment.</summary>
	[Serializable]
	public class AttachmentItem : BacchusBusinessBase
	{
		public string DisplayFileName { get; set; }

		public string AbsolutePath { get; set; }

		public byte[] FileData { get; set; }

		public long FileSize { get; set; }

		public bool IsEmbedded { get; set; }

		public bool IsURL { get; set; }

		public bool IsIndex { get; set; }

		public DateTime ModifiedDateTime { get; set; }
	}
}
