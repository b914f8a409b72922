// Stand-in for host namespaces that 004 imports but uses nothing from: one internal type makes each exist.
namespace OblaVo.CommonInterfaces
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace OblaVo.Extensions
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace OblaVo.CommonStructures
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace OblaVo.Bacchus.BusinessObjects.Administration
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace OblaVo.Bacchus.BusinessObjects.Assets
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace OblaVo.Bacchus.BusinessObjects.Hazards
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace OblaVo.Bacchus.BusinessObjects.Organisations
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace OblaVo.Bacchus.BusinessObjects.Risk.Hazard
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace OblaVo.Bacchus.BusinessObjects.Risk.Risk
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace OblaVo.Bacchus.BusinessObjects.Core
{
	internal static class NamespacePlaceholder
	{
	}
}
