using System;
using System.Globalization;

namespace ExpressionEvaluation
{
  /// <summary>
  /// Evaluates the conditions and values of the tour logic: numbers, True and False, quoted
  /// strings, + - * / %, comparisons (== != &lt; &gt; &lt;= &gt;=), ! &amp;&amp; || and parentheses.
  /// Evaluate returns a bool, a double or a string, and throws on text that is no expression.
  /// </summary>
  public class ExpressionEval
  {
    private readonly string _expression;
    private int _pos;

    public ExpressionEval(string expression)
    {
      _expression = expression ?? string.Empty;
    }

    public object Evaluate()
    {
      _pos = 0;
      object result = ParseOr();
      SkipSpaces();
      if (_pos < _expression.Length)
      {
        throw new FormatException("Unexpected '" + _expression.Substring(_pos) + "' in expression: " + _expression);
      }
      return result;
    }

    private object ParseOr()
    {
      object left = ParseAnd();
      while (Accept("||"))
      {
        object right = ParseAnd();
        left = ToBool(left) || ToBool(right);
      }
      return left;
    }

    private object ParseAnd()
    {
      object left = ParseEquality();
      while (Accept("&&"))
      {
        object right = ParseEquality();
        left = ToBool(left) && ToBool(right);
      }
      return left;
    }

    private object ParseEquality()
    {
      object left = ParseRelational();
      while (true)
      {
        if (Accept("=="))
        {
          left = AreEqual(left, ParseRelational());
        }
        else if (Accept("!="))
        {
          left = !AreEqual(left, ParseRelational());
        }
        else
        {
          return left;
        }
      }
    }

    private object ParseRelational()
    {
      object left = ParseAdditive();
      while (true)
      {
        if (Accept("<="))
        {
          left = ToNumber(left) <= ToNumber(ParseAdditive());
        }
        else if (Accept(">="))
        {
          left = ToNumber(left) >= ToNumber(ParseAdditive());
        }
        else if (Accept("<"))
        {
          left = ToNumber(left) < ToNumber(ParseAdditive());
        }
        else if (Accept(">"))
        {
          left = ToNumber(left) > ToNumber(ParseAdditive());
        }
        else
        {
          return left;
        }
      }
    }

    private object ParseAdditive()
    {
      object left = ParseMultiplicative();
      while (true)
      {
        if (Accept("+"))
        {
          object right = ParseMultiplicative();
          if (left is string || right is string)
          {
            left = ToText(left) + ToText(right);
          }
          else
          {
            left = ToNumber(left) + ToNumber(right);
          }
        }
        else if (Accept("-"))
        {
          left = ToNumber(left) - ToNumber(ParseMultiplicative());
        }
        else
        {
          return left;
        }
      }
    }

    private object ParseMultiplicative()
    {
      object left = ParseUnary();
      while (true)
      {
        if (Accept("*"))
        {
          left = ToNumber(left) * ToNumber(ParseUnary());
        }
        else if (Accept("/"))
        {
          left = ToNumber(left) / ToNumber(ParseUnary());
        }
        else if (Accept("%"))
        {
          left = ToNumber(left) % ToNumber(ParseUnary());
        }
        else
        {
          return left;
        }
      }
    }

    private object ParseUnary()
    {
      if (Accept("!"))
      {
        return !ToBool(ParseUnary());
      }
      if (Accept("-"))
      {
        return -ToNumber(ParseUnary());
      }
      if (Accept("+"))
      {
        return ToNumber(ParseUnary());
      }
      return ParsePrimary();
    }

    private object ParsePrimary()
    {
      SkipSpaces();
      if (_pos >= _expression.Length)
      {
        throw new FormatException("Unexpected end of expression: " + _expression);
      }
      char c = _expression[_pos];
      if (c == '(')
      {
        _pos++;
        object inner = ParseOr();
        if (!Accept(")"))
        {
          throw new FormatException("Missing ')' in expression: " + _expression);
        }
        return inner;
      }
      if (c == '"' || c == '\'')
      {
        int end = _expression.IndexOf(c, _pos + 1);
        if (end < 0)
        {
          throw new FormatException("Unclosed string in expression: " + _expression);
        }
        string text = _expression.Substring(_pos + 1, end - _pos - 1);
        _pos = end + 1;
        return text;
      }
      if (char.IsDigit(c) || c == '.')
      {
        int start = _pos;
        while (_pos < _expression.Length && (char.IsDigit(_expression[_pos]) || _expression[_pos] == '.'))
        {
          _pos++;
        }
        return double.Parse(_expression.Substring(start, _pos - start), CultureInfo.InvariantCulture);
      }
      if (char.IsLetter(c))
      {
        int start = _pos;
        while (_pos < _expression.Length && char.IsLetterOrDigit(_expression[_pos]))
        {
          _pos++;
        }
        string word = _expression.Substring(start, _pos - start);
        if (string.Equals(word, "true", StringComparison.OrdinalIgnoreCase))
        {
          return true;
        }
        if (string.Equals(word, "false", StringComparison.OrdinalIgnoreCase))
        {
          return false;
        }
        throw new FormatException("Unknown name '" + word + "' in expression: " + _expression);
      }
      throw new FormatException("Unexpected '" + c + "' in expression: " + _expression);
    }

    private bool Accept(string token)
    {
      SkipSpaces();
      if (string.CompareOrdinal(_expression, _pos, token, 0, token.Length) == 0)
      {
        _pos += token.Length;
        return true;
      }
      return false;
    }

    private void SkipSpaces()
    {
      while (_pos < _expression.Length && char.IsWhiteSpace(_expression[_pos]))
      {
        _pos++;
      }
    }

    private static bool AreEqual(object a, object b)
    {
      if (a is double && b is double)
      {
        return (double)a == (double)b;
      }
      if (a is bool && b is bool)
      {
        return (bool)a == (bool)b;
      }
      return string.Equals(ToText(a), ToText(b), StringComparison.Ordinal);
    }

    private static bool ToBool(object value)
    {
      if (value is bool)
      {
        return (bool)value;
      }
      throw new FormatException("'" + value + "' is not True or False");
    }

    private static double ToNumber(object value)
    {
      if (value is double)
      {
        return (double)value;
      }
      throw new FormatException("'" + value + "' is not a number");
    }

    private static string ToText(object value)
    {
      return value is double ? ((double)value).ToString(CultureInfo.InvariantCulture) : value.ToString();
    }
  }
}
