/*
 * License number rules per jurisdiction, selected by SchemaAttribute. Wisconsin and Florida take
 * the license or customer ID number, trim it, reject it below a minimum length and rewrite its
 * first two characters through Convert. Quebec and Prince Edward Island use Canada's rules
 * unchanged.
 */
using SELVARIA.AamvaPDF417;
using System;

namespace SELVARIA.Schemas
{
    [SchemaAttribute( UsConstants.Jurisdiction.Wisconsin )]
    class Wisconsin : Schema
    {
        public override bool LicenseNumber( IdentityCardPresenter proxy, ref string id )
        {
            id = Trim( proxy.GetAnyValue( UsConstants.LicenseNumber, UsConstants.CustomerIdNumber ) );

            // Under 14 characters the method returns false, with id still holding the trimmed
            // value.
            if ( id.Length < 14 )
            {
                return false;
            }
            id = Convert( id.Substring( 0, 2 ) ) + id.Substring( 2, id.Length - 2 );
            return true;
        }
    }

    [SchemaAttribute( UsConstants.Jurisdiction.Florida )]
    class Florida : Schema
    {
        public override bool LicenseNumber( IdentityCardPresenter proxy, ref string id )
        {
            id = Trim( proxy.GetAnyValue( UsConstants.LicenseNumber, UsConstants.CustomerIdNumber ) );

            // Florida's minimum is 13 characters, e.g. a 13-character number passes and its first
            // two characters go through Convert.
            if ( id.Length < 13 )
            {
                return false;
            }

            id = Convert( id.Substring( 0, 2 ) ) + id.Substring( 2, id.Length - 2 );
            return true;
        }
    }

    [SchemaAttribute(UsConstants.Jurisdiction.Quebec)]
    class Quebec : Canada
    { }

    [SchemaAttribute(UsConstants.Jurisdiction.PrinceEdwardIsland)]
    class PrinceEdwardIsland : Canada
    { }
}
