/*
 * Class attribute that EntitySystem reads when building a type's sheet. It turns listing on or off
 * and names extra types to list the entity under.
 */
using System;

namespace Melvezo
{

[AttributeUsage(AttributeTargets.Class)]
public class EntityListingAttribute : Attribute
{
    public Type[] ListingAsTypes;
    public bool UseListing;

    public EntityListingAttribute(params Type[] listingAsTypes)
    {
        ListingAsTypes = listingAsTypes;
        UseListing = true;
    }

    public EntityListingAttribute(bool useListing)
    {
        ListingAsTypes = Type.EmptyTypes;
        UseListing = useListing;
    }
}

}
