/*
 * Names the fields of an index document. The query builder writes a member's ToString() text as a
 * field prefix, and result transformation reads fields by these members.
 */
namespace GlobalIndex.Library
{
    public enum GlobalIndexFields
    {
        UniqueId,
        NIEId,
        NIEClassName,
        Reference,
        Description,
        CreationDate,
        Type,
        State,
        CompanyCode,
        Package,
        Data,
        Scope,
        Markets,
        UserCodes,
        GlobalIndexSearchType,
        SystemId,
        UserResponsible
    }
}
