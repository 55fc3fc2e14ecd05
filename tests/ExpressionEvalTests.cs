using System;
using ExpressionEvaluation;
using Xunit;

namespace Tests
{
    public class ExpressionEvalTests
    {
        private static string Eval(string expression)
        {
            return new ExpressionEval(expression).Evaluate().ToString();
        }

        [Theory]
        [InlineData("3 > 2", "True")]
        [InlineData("True == True", "True")]
        [InlineData("2 + 3 * 4", "14")]
        [InlineData("(2 + 3) * 4 <= 19", "False")]
        [InlineData("!(1 == 2) && (False || 5 != 4)", "True")]
        [InlineData("'a' + 'b' == 'ab'", "True")]
        [InlineData("-7 % 3", "-1")]
        public void ConditionsAndValuesEvaluate(string expression, string expected)
        {
            Assert.Equal(expected, Eval(expression));
        }

        [Theory]
        [InlineData("hello")]
        [InlineData("3 >")]
        [InlineData("(1 + 2")]
        [InlineData("True + 1")]
        public void TextThatIsNoExpressionThrows(string expression)
        {
            Assert.ThrowsAny<Exception>(() => new ExpressionEval(expression).Evaluate());
        }
    }
}
