/*
 * Evaluates a short integer expression with at most one operator, such as "12+3" or "8/2", and
 * returns the result. A string without an operator is parsed as a plain number.
 */
using System;

namespace ZalnoVex.Helpers
{
    public class StringExpressionHelper
    {
        /// <summary>
        /// Operators are tried in the order +, -, /, * and the string is split at the first match
        /// only. So "2+3*4" leaves "3*4" as the right part, and int.Parse throws a FormatException.
        /// </summary>
        public static int GetIntValueFromExpression(string input)
        {
            if (input.Contains("+"))
            {
                int delimiterIndex = input.IndexOf("+");

                int firstValue = int.Parse(input.Substring(0, delimiterIndex));
                int secondValue = int.Parse(input.Substring(delimiterIndex + 1));

                return (firstValue + secondValue);
            }
            else if (input.Contains("-"))
            {
                int delimiterIndex = input.IndexOf("-");

                int firstValue = int.Parse(input.Substring(0, delimiterIndex));
                int secondValue = int.Parse(input.Substring(delimiterIndex + 1));

                return (firstValue - secondValue);
            }
            else if (input.Contains("/"))
            {
                int delimiterIndex = input.IndexOf("/");

                int firstValue = int.Parse(input.Substring(0, delimiterIndex));
                int secondValue = int.Parse(input.Substring(delimiterIndex + 1));

                // Integer division truncates, so "7/2" gives 3, and a right part of 0 throws
                // DivideByZeroException.
                return (firstValue / secondValue);
            }
            else if (input.Contains("*"))
            {
                int delimiterIndex = input.IndexOf("*");

                int firstValue = int.Parse(input.Substring(0, delimiterIndex));
                int secondValue = int.Parse(input.Substring(delimiterIndex + 1));

                return (firstValue * secondValue);
            }

            return int.Parse(input);
        }
    }
}
