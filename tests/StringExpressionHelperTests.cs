/*
 * Checks StringExpressionHelper.GetIntValueFromExpression on one operator per case and on input it
 * rejects.
 */
using System;
using Xunit;
using ZalnoVex.Helpers;

namespace Tests
{
    public class StringExpressionHelperTests
    {
        /// <summary>
        /// Division keeps only the whole part (12/5 gives 2), and a plain number gives itself.
        /// </summary>
        [Theory]
        [InlineData("3+4", 7)]
        [InlineData("10-4", 6)]
        [InlineData("12/5", 2)]
        [InlineData("6*7", 42)]
        [InlineData("5", 5)]
        public void EachOperatorIsWorkedOut(string expression, int value)
        {
            Assert.Equal(value, StringExpressionHelper.GetIntValueFromExpression(expression));
        }

        [Fact]
        public void WhatCannotBeWorkedOutThrows()
        {
            // A leading minus is not read as a negative number, letters fail to parse, and
            // division by zero throws.
            Assert.Throws<FormatException>(() => StringExpressionHelper.GetIntValueFromExpression("-3"));
            Assert.Throws<FormatException>(() => StringExpressionHelper.GetIntValueFromExpression("abc"));
            Assert.Throws<DivideByZeroException>(() => StringExpressionHelper.GetIntValueFromExpression("1/0"));
        }
    }
}
