using System.Reflection;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// The attribute test of the SQL command builders: a property marked InvisibleRiepilogo is not a
    /// column (as in BuildSqlCommand).
    /// </summary>
    public partial class DataExchangeBaseController
    {
        private static bool IsIgnoredAttributeOne(CustomAttributeData attribute) => attribute.AttributeType == typeof(InvisibleRiepilogoAttribute);
        private static bool IsIgnoredAttributeTwo(CustomAttributeData attribute) => IsIgnoredAttributeOne(attribute);
        private static bool IsIgnoredAttributeThree(CustomAttributeData attribute) => IsIgnoredAttributeOne(attribute);
        private static bool IsIgnoredAttributeFour(CustomAttributeData attribute) => IsIgnoredAttributeOne(attribute);
    }
}
