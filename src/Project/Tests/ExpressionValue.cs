/*
 * Parses test-limit text into ExpressionValue objects and checks entered values against them.
 * ParseExpression is the entry point: text starting with "[" becomes an EVALUATE node whose
 * children are parsed from the '&'/']'-separated units string, and other text goes to
 * CreateExpression, which splits an OP(...) call with ReadDelimited. TryEvaluate then sends a list
 * of entered strings either across the children by position or to the single expression's
 * Evaluate, which applies the operator and records the value in EnteredValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Telerik.WinControls.UI;
using EVRALIX;
using EVRALIX.Project;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.Projects.Tests;

namespace EVRALIX.Project.Tests

{
    public partial class ExpressionValue : IExpression 
    {
        #region Expression Variables
        /// <summary>
        /// Get the Operator for the Expression
        /// </summary>
        public ExpressionOperator Operator { get; set; }

        /// <summary>
        /// Field Used in Expression
        /// </summary>
        public string Field { get; set; }

        /// <summary>
        /// Value1 numeric limit - Can be used for comparisons and evaluating expressions 
        /// </summary>
        public double DLimit1 { get; set; }

        /// <summary>
        /// Value 2 numeric limit - Can be used for comparisons and evaluating expressions and for Ranges when Operator = RANGE
        /// </summary>
        public double DLimit2 { get; set; }

        /// <summary>
        /// Value1 String limit
        /// </summary>
        public string SLimit1 { get; set; }

        /// <summary>
        /// Value 2 String limit
        /// </summary>
        public string SLimit2 { get; set; }

        /// <summary>
        /// Digit count used to round both the entered value and the numeric limits before
        /// comparing; zero or less compares them unrounded.
        /// </summary>
        public int SigDigits { get; set; }

        public string Units { get; set; }
        /// <summary>
        /// Last non-empty value passed to Evaluate; an empty value never overwrites it.
        /// </summary>
        public string EnteredValue { get; private set; }

        /// <summary>
        /// Child expressions of an EVALUATE node, matched by position to the entered values in
        /// TryEvaluate; empty for simple expressions.
        /// </summary>
        public List<ExpressionValue> ArrayValues { get; private set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Private, so instances come only from ParseExpression and CreateExpression; ArrayValues
        /// starts as an empty list so children can be added without a null check.
        /// </summary>
        private ExpressionValue(ExpressionOperator @operator, string field, double dLimit1, double dLimit2, string sLimit1, string sLimit2,
                                int sigDigits, string units)
        {
            Operator = @operator;
            Field = field;
            DLimit1 = dLimit1;
            DLimit2 = dLimit2;
            SLimit1 = sLimit1;
            SLimit2 = sLimit2;
            SigDigits = sigDigits;
            Units = units;
            EnteredValue = string.Empty;
            ArrayValues = new List<ExpressionValue>();
        }
        /// <summary>
        /// Returns null for null or empty text. On the bracketed path the children come from
        /// unitsString, so it must not be null there or Split throws; the other path ignores it.
        /// </summary>
        public static ExpressionValue ParseExpression(string expressionString, string unitsString)
        {
            if (string.IsNullOrEmpty(expressionString)) return null;

            // The bracket test uses the trimmed text, but the length check and Substring(9) below
            // use the untrimmed string, so leading spaces count toward the nine characters.
            if (expressionString.Trim().StartsWith("["))
            {
                string[] values;
                int ind;

                StringBuilder expressionAll;

                // Up to nine characters leaves no field name after the prefix, so the field is
                // built from the children, and with no parsable child the whole result is null.
                if (expressionString.Length <= 9)
                {
                    ExpressionValue opExpression = new ExpressionValue(ExpressionOperator.EVALUATE, string.Empty, 0, 0, string.Empty, string.Empty, 0, string.Empty);
                    values = unitsString.Split(new char[] { '&', ']' });
                    ind = 0;
                    for (; ind < values.Length; ind++)
                    {
                        ExpressionValue nextExpression = ParseExpression(values[ind], string.Empty);
                        if (nextExpression != null)
                        {
                            opExpression.ArrayValues.Add(nextExpression);
                        }
                    }
                    if (opExpression.ArrayValues.Count > 0)
                    {
                        // For children with fields A and B the field becomes "ALL
                        // [Field[AField[B"; nothing is added between or after the entries.
                        expressionAll = new StringBuilder("ALL [");
                        foreach (ExpressionValue e in opExpression.ArrayValues)
                        {
                            expressionAll.Append("Field[" + e.Field);
                        }

                        opExpression.Field = expressionAll.ToString();
                        return opExpression;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    // Everything after the first nine characters becomes the field, and this node
                    // is returned even when no child parses.
                    ExpressionValue opExpression = new ExpressionValue(ExpressionOperator.EVALUATE, expressionString.Substring(9), 0, 0, string.Empty, string.Empty, 0, string.Empty);
                    values = unitsString.Split(new char[] { '&', ']' }, StringSplitOptions.RemoveEmptyEntries);
                    ind = 0;
                    for (; ind < values.Length; ind++)
                    {
                        ExpressionValue nextExpression = ParseExpression(values[ind], string.Empty);
                        if (nextExpression != null)
                        {
                            opExpression.ArrayValues.Add(nextExpression);
                        }
                    }
                    return opExpression;
                }
            }
            return CreateExpression(expressionString);
        }

        /// <summary>
        /// Builds a simple expression from text of the form OP(field,limit1,limit2,sigDigits,units),
        /// OP being an operator key such as EQ, RANGE or STRING_COMP. Missing parameters stay 0 or
        /// empty; text limits are kept without their quotes. Text with no known operator gives null.
        /// </summary>
        private static ExpressionValue CreateExpression(string expressionString)
        {
            string text = expressionString.Trim();
            int open = text.IndexOf('('), close = text.LastIndexOf(')');
            ExpressionOperator op;
            // open <= 0 rejects text with no '(' or nothing before it, and close < open rejects a
            // missing ')'. Enum.TryParse ignores case and also accepts numeric text; IsDefined
            // then rejects numbers that name no member.
            if (open <= 0 || close < open || !Enum.TryParse(text.Substring(0, open).Trim(), true, out op) || !Enum.IsDefined(typeof(ExpressionOperator), op))
                return null;
            StringBuilder token = new StringBuilder();
            string[] p = new string[5];
            int index = open + 1;
            // Always reads five parameters; once the text runs out ReadDelimited returns empty
            // strings. RANGE(Volt, 1.5, 2.5, 3, V) gives Volt, 1.5, 2.5, 3 and V.
            for (int i = 0; i < p.Length; i++)
                p[i] = ReadDelimited(token, text, ref index, close - 1).Trim().Trim('"', '\'');
            System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
            double d1, d2;
            int sig;
            // The invariant culture makes '.' the decimal separator; a non-numeric limit leaves
            // the double at 0 while its text stays in SLimit1 or SLimit2.
            double.TryParse(p[1], System.Globalization.NumberStyles.Float, inv, out d1);
            double.TryParse(p[2], System.Globalization.NumberStyles.Float, inv, out d2);
            int.TryParse(p[3], System.Globalization.NumberStyles.Integer, inv, out sig);
            return new ExpressionValue(op, p[0], d1, d2, p[1], p[2], sig, p[4]);
        }

        /// <summary>
        /// Reads one comma-delimited token from indexInBase up to indexMax into the reused builder
        /// and moves indexInBase past the consumed comma. A token opening with a double or single
        /// quote runs to the matching quote, so commas inside it are kept; text before the quote is
        /// dropped, text after the closing quote up to the next comma is skipped, and the quotes
        /// stay in the result.
        /// </summary>
        public static string ReadDelimited(StringBuilder value, string parameters, ref int indexInBase, int indexMax)
        {
            value.Clear();

            if (indexInBase > indexMax)
            {
                return string.Empty;
            }

            bool processingValue = false;
            char closingScope = '"';
            char c;
            int index = indexInBase;

            for (; index <= indexMax; index++)
            {
                c = parameters[index];
                if (processingValue)
                {
                    if (c == closingScope)
                    {
                        value.Append(c);
                        // With no comma left, indexInBase ends beyond indexMax, so every later
                        // call returns empty.
                        for (; index <= indexMax && parameters[index] != ','; index++)
                        {
                        }
                        indexInBase = index + 1;
                        return value.ToString();
                    }
                    value.Append(c);
                }
                else
                {
                    if (c == ',')
                    {
                        indexInBase = index + 1;
                        return value.ToString();
                    }
                    if (c == '"' || c == '\'')
                    {
                        processingValue = true;
                        closingScope = c;
                        value.Clear();
                    }
                    value.Append(c);
                }
            }
            // No comma found: the rest of the range is the token. An unclosed quote also ends
            // here, returning everything from the quote on.
            indexInBase = indexMax + 1;
            return value.ToString();
        }
        #endregion
        #region Evaluation Methods
        /// <summary>
        /// An EVALUATE node needs exactly one value per child; with any other count, or an empty
        /// list for a simple node, it returns true with isUnknown left true. value must not be
        /// null.
        /// </summary>
        public bool TryEvaluate(List<string> value, out bool isUnknown)
        {
            bool result = false;
            isUnknown = true;
            if (Operator == ExpressionOperator.EVALUATE)
            {
                if (value.Count == ArrayValues.Count)
                {
                    int numValues = ArrayValues.Count;
                    for (int i = 0; i < numValues; i++)
                    {
                        // The child's return value is its pass result and result receives the
                        // child's isUnknown flag, so the loop stops at the first failing child;
                        // otherwise isUnknown ends true only if every child saw an empty value.
                        if (!ArrayValues[i].Evaluate(value[i], out result))
                        {
                            isUnknown = false;
                            return false;
                        }
                        else if (!result)
                        {
                            isUnknown = false;
                        }
                    }

                    return true;
                }
                return true;
            }
            else
            {
                if (value.Count > 0)
                {
                    return Evaluate(value[0], out isUnknown);
                }
                else
                {
                    return true;
                }
            }

        }

        /// <summary>
        /// Null or empty input passes with isUnknown true and leaves EnteredValue unchanged. Any
        /// other value is stored and judged by Operator; NotSpecified, EVALUATE and unlisted
        /// operators give false.
        /// </summary>
        bool Evaluate(string value, out bool isUnknown)
        {
            isUnknown = true;
            if (string.IsNullOrEmpty(value))
            {
                return true;
            }
            isUnknown = false;

            EnteredValue = value;
            ExpressionOperator op = Operator;

            double tmp = 0;

            switch (op)
            {
                case ExpressionOperator.NotSpecified:
                    return false;
                case ExpressionOperator.EQ:
                case ExpressionOperator.LT:
                case ExpressionOperator.GT:
                case ExpressionOperator.LE:
                case ExpressionOperator.GE:
                case ExpressionOperator.NE:
                case ExpressionOperator.EXISTS:
                case ExpressionOperator.RANGE:
                case ExpressionOperator.NOM_TOL:
                case ExpressionOperator.NOM_PER:

                    // Uses the current culture, unlike the limits in CreateExpression, and a
                    // non-numeric value is compared as 0.
                    Double.TryParse(value, out tmp);

                    double limit1;
                    double limit2;
                    if (SigDigits > 0)
                    {
                        tmp = Utilities.MathUtilities.RoundToSignificantDigits(tmp, SigDigits);
                        limit1 = Utilities.MathUtilities.RoundToSignificantDigits(DLimit1, SigDigits);
                        limit2 = Utilities.MathUtilities.RoundToSignificantDigits(DLimit2, SigDigits);
                    }
                    else
                    {
                        limit1 = DLimit1;
                        limit2 = DLimit2;
                    }

                    switch (op)
                    {
                        case ExpressionOperator.EQ:
                            return (tmp == limit1);
                        case ExpressionOperator.LT:
                            return tmp < limit1;
                        case ExpressionOperator.GT:
                            return tmp > limit1;
                        case ExpressionOperator.LE:
                            return tmp <= limit1;
                        case ExpressionOperator.GE:
                            return tmp >= limit1;
                        case ExpressionOperator.NE:
                            return (!(tmp == limit1));
                        // Inclusive at both ends: limits 1.5 and 2.5 pass 1.5 and 2.5 and fail
                        // 2.51.
                        case ExpressionOperator.RANGE:
                            if (limit1 <= tmp)
                            {
                                return limit2 >= tmp;
                            }
                            else
                            {
                                return false;
                            }
                        // limit1 is the nominal and limit2 the tolerance: 5 and 0.2 accept 4.8
                        // through 5.2 inclusive.
                        case ExpressionOperator.NOM_TOL:
                            if (limit1 - limit2 <= tmp)
                            {
                                return (limit1 + limit2) >= tmp;
                            }
                            else
                            {
                                return false;
                            }

                        // limit2 is a fraction of the nominal: 10 and 0.05 give delta 0.5,
                        // accepting 9.5 through 10.5; Math.Abs keeps the band ordered for a
                        // negative nominal.
                        case ExpressionOperator.NOM_PER:
                            double delta = Math.Abs(limit1 * limit2);

                            if (limit1 - delta <= tmp)
                            {
                                return (limit1 + delta) >= tmp;
                            }
                            else
                            {
                                return false;
                            }
                        // Empty input has already returned, so every value reaching here passes,
                        // numeric or not.
                        case ExpressionOperator.EXISTS:
                            return !string.IsNullOrEmpty(value);
                        default:
                            return false;

                    }

                case ExpressionOperator.EVALUATE:
                    return false;

                // DLimit2 masks bits to ignore: limit 5 (101) with mask 2 (010) passes 7 and 5,
                // which both OR to 7, and fails 4, which ORs to 6. Convert.ToInt32 rounds the
                // limits to the nearest integer and throws OverflowException outside the int
                // range; a non-integer value parses as 0.
                case ExpressionOperator.BIN_COMP:

                    int valueInt;
                    int.TryParse(value, out valueInt);
                    
                    int limitInt1 = Convert.ToInt32(DLimit1);
                    int limitInt2 = Convert.ToInt32(DLimit2);

                    return ((valueInt | limitInt2) == (limitInt1 | limitInt2));

                case ExpressionOperator.STRING_COMP:
                    // Exact, case-sensitive comparison with the raw text of the second parameter.
                    return string.Equals(SLimit1, value);
                case ExpressionOperator.PASS_FAIL:
                    // Any number above zero passes; zero, negatives and non-numeric text fail.
                    double passFailValue;
                    Double.TryParse(value, out passFailValue);
                    return passFailValue > 0;

                default:
                    return false;

            }
        }
       
        #endregion Evaluation Methods
       
    }
}
