/*
 * Supplies XML filter fragments for querying articles, each with a {0} placeholder to fill with
 * String.Format. A comparison fragment is filled with a value, several can be placed inside
 * BooleanExpression to join them with AND, and the result is wrapped by FilterExpression. The
 * properties return the same literal on every call and hold no state.
 */
using System;

namespace DMSStammdatenNorvoVio.Data
{
    public static class FilterArticle
    {
        public static string FilterExpression
        {
            // Outermost wrapper; {0} takes a single comparison or a BooleanExpression.
            get { return @"<FilterExpression>{0}</FilterExpression>"; }
        }

        public static string BooleanExpression
        {
            get
            {
                // {0} takes the concatenated comparison fragments that must all hold.
                return @"<BooleanExpression operator=""AND"">{0}</BooleanExpression>";
            }
        }

        public static string ComparisonExpressionArticleID
        {
            get
            {
                // Matches the "@Id" field against a Guid literal. {0} sits inside an attribute
                // value, so the inserted text must already be valid there.
                return @"<ComparisonExpression operator=""Equals"">
                                <LeftOperand>
                                  <Field name=""@Id""/>
                                </LeftOperand>
                                <RightOperand>
                                  <Literal type=""Guid"" value=""{0}""/>
                                </RightOperand>
                              </ComparisonExpression>";
            }
        }

        public static string ComparisonExpressionArticleNumber
        {
            get
            {
                // Matches the "Artikelnr" field against a string literal given in {0}.
                return @"<ComparisonExpression operator=""Equals"">
                            <LeftOperand>
                              <Field name=""Artikelnr""/>
                            </LeftOperand>
                            <RightOperand>
                              <Literal type=""String"" value=""{0}""/>
                            </RightOperand>
                          </ComparisonExpression>";
            }
        }

        public static string ComparisonExpressionArticleName
        {
            get
            {
                // Matches the "Bezeichnung" field against a string literal given in {0}.
                return @"<ComparisonExpression operator=""Equals"">
                            <LeftOperand>
                              <Field name=""Bezeichnung""/>
                            </LeftOperand>
                            <RightOperand>
                              <Literal type=""String"" value=""{0}""/>
                            </RightOperand>
                          </ComparisonExpression>";
            }
        }

        public static string ComparisonExpressionArticleSynchTime
        {
            get
            {
                // Selects entries whose "@AlterationDate" is greater than the DateTime given in
                // {0}. Its operator is written "GREATER".
                return @"<ComparisonExpression operator=""GREATER"">
                                    <LeftOperand>
                                     <Field name=""@AlterationDate""/>
                                    </LeftOperand>
                                    <RightOperand>
                                      <Literal type=""DateTime"" value=""{0}""/>
                                    </RightOperand>
                             </ComparisonExpression>";

            }
        }

        public static string ComparisonExpressionFirm
        {
            get
            {
                // Matches the "@SddId" field against a Guid given in {0}. Its operator is spelled
                // "EQUALS", not "Equals".
                return @"<ComparisonExpression operator=""EQUALS"">
                            <LeftOperand>
                             <Field name=""@SddId""/>
                            </LeftOperand>
                            <RightOperand>
                              <Literal type=""Guid"" value=""{0}""/>
                            </RightOperand>
                     </ComparisonExpression>";
            }
        }
    }
}
