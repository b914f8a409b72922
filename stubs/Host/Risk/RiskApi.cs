// Stand-in for the host's risk API (risks, hazard registers, asset registers), answered from the host database.
using System.Collections.Generic;
using System.Linq;
using OblaVo.Bacchus.HostStandIn;

namespace Bacchus.BusinessObjects.Risk
{
	public class Risk
	{
		public int Id { get; set; }
		public string Title { get; set; }
	}

	public class HazardRegister
	{
		public int HazardRegisterId { get; set; }
		public string Name { get; set; }
	}

	public class AssetRegister
	{
		public int AssetRegisterId { get; set; }
		public string Name { get; set; }
	}

	public class ApiConnectionProvider
	{
		/// <summary>True when the host database answers.</summary>
		public bool ApiOnline
		{
			get
			{
				try
				{
					using (HostStore.Open())
					{
						return true;
					}
				}
				catch
				{
					return false;
				}
			}
		}
	}

	public abstract class ApiRequest<T> where T : new()
	{
		private readonly string mKey;

		protected ApiRequest(string key)
		{
			mKey = key;
		}

		public ApiConnectionProvider ConnectionProvider { get; } = new ApiConnectionProvider();

		public T GetObjectById(int id)
		{
			return HostStore.Load<T>(null, mKey + " = @p0", id).Single();
		}

		public List<T> GetAll()
		{
			return HostStore.Load<T>();
		}
	}

	public class RiskRequest : ApiRequest<Risk>
	{
		public RiskRequest() : base("Id")
		{
		}
	}

	public class HazardRegisterRequest : ApiRequest<HazardRegister>
	{
		public HazardRegisterRequest() : base("HazardRegisterId")
		{
		}
	}

	public class AssetRegisterRequest : ApiRequest<AssetRegister>
	{
		public AssetRegisterRequest() : base("AssetRegisterId")
		{
		}
	}
}
