using SELVARIA.AamvaPDF417;

namespace SELVARIA.Schemas
{
    /// <summary>
    /// These jurisdictions add nothing and use the Canada licence-number rules.
    /// </summary>
    [SchemaAttributeAttribute(UsConstants.Jurisdiction.Quebec)]
    class Quebec : Canada
    { }

    [SchemaAttributeAttribute(UsConstants.Jurisdiction.PrinceEdwardIsland)]
    class PrinceEdwardIsland : Canada
    { }
}
