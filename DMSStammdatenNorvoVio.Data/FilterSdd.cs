/*
 * Supplies XML filter wrappers with a {0} placeholder for String.Format: the outer
 * FilterExpression, and boolean groups that join their contents with AND or OR.
 */
namespace DMSStammdatenNorvoVio.Data
{
    public static class FilterSdd
    {
        public static string FilterExpression
        {
            get { return @"<FilterExpression>{0}</FilterExpression>"; }
        }

        public static string BooleanExpressionAnd
        {
            get
            {
                return @"<BooleanExpression operator=""AND"">{0}</BooleanExpression>";
            }
        }

        public static string BooleanExpressionOr
        {
            get
            {
                // Same shape as the AND group, for filters where any contained comparison may
                // match.
                return @"<BooleanExpression operator=""OR"">{0}</BooleanExpression>";
            }
        }
    }
}
