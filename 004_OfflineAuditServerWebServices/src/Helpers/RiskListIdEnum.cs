/*
 * Gives six risk-list kinds fixed integer identifiers that run consecutively, one apart, from
 * AssetRegister to RiskControl.
 */
namespace OfflineAudit.Server.WebServices.Helpers
{
    using System;
    [Flags]
    public enum RiskListIdEnum
    {
		// ReSharper disable InconsistentNaming
        AssetRegister = 2147480099,
        HazardRegister = 2147480100,
        Risk = 2147480101,
        Threat = 2147480102,
        Consequence = 2147480103,
        RiskControl = 2147480104,
		// ReSharper restore InconsistentNaming
    }
}
