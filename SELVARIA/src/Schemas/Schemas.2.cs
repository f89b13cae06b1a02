using SELVARIA.AamvaPDF417;

namespace SELVARIA.Schemas
{
    /// <summary>
    /// These jurisdictions add nothing and use the Canada licence-number rules.
    /// </summary>
    [SchemaAttribute(UsConstants.Jurisdiction.Quebec)]
    class Quebec : Canada
    { }

    [SchemaAttribute(UsConstants.Jurisdiction.PrinceEdwardIsland)]
    class PrinceEdwardIsland : Canada
    { }
}
