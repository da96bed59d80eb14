// Stand-in for Assets.Plugins.MathosParser.MathParser, the expression parser that QAssocExpressionParser.Evaluate calls.
// Written from that caller: evaluates arithmetic (+ - * / % ^, unary signs, parentheses, decimals) for real.
using System;
using System.Globalization;

namespace Assets.Plugins.MathosParser
{
    public class MathParser
    {
        private string _text;
        private int _position;

        /// <summary>
        /// All three flags are ignored: unlike Mathos Parser, which with them loads functions such
        /// as sqrt and variables such as pi, this parser knows no names, so any letter in an
        /// expression ends parsing with a FormatException, either from ParseAtom finding no number
        /// or from Parse finding text left over.
        /// </summary>
        public MathParser(bool loadPreDefinedFunctions, bool loadPreDefinedOperators, bool loadPreDefinedVariables)
        {
        }

        public double Parse(string mathExpression)
        {
            if (mathExpression == null)
            {
                throw new ArgumentNullException(nameof(mathExpression));
            }

            _text = mathExpression;
            _position = 0;
            var result = ParseSum();
            SkipSpaces();
            if (_position < _text.Length)
            {
                throw new FormatException("Unexpected '" + _text[_position] + "' at position " + _position + " in \"" + _text + "\"");
            }

            return result;
        }

        private double ParseSum()
        {
            var value = ParseProduct();
            while (true)
            {
                if (Accept('+'))
                {
                    value += ParseProduct();
                }
                else if (Accept('-'))
                {
                    value -= ParseProduct();
                }
                else
                {
                    return value;
                }
            }
        }

        private double ParseProduct()
        {
            var value = ParseUnary();
            while (true)
            {
                if (Accept('*'))
                {
                    value *= ParseUnary();
                }
                else if (Accept('/'))
                {
                    value /= ParseUnary();
                }
                else if (Accept('%'))
                {
                    value %= ParseUnary();
                }
                else
                {
                    return value;
                }
            }
        }

        private double ParseUnary()
        {
            if (Accept('-'))
            {
                return -ParseUnary();
            }

            if (Accept('+'))
            {
                return ParseUnary();
            }

            return ParsePower();
        }

        private double ParsePower()
        {
            var value = ParseAtom();
            if (Accept('^'))
            {
                return Math.Pow(value, ParseUnary());
            }

            return value;
        }

        private double ParseAtom()
        {
            if (Accept('('))
            {
                var inner = ParseSum();
                if (!Accept(')'))
                {
                    throw new FormatException("Missing ')' in \"" + _text + "\"");
                }

                return inner;
            }

            SkipSpaces();
            var start = _position;
            while (_position < _text.Length && (char.IsDigit(_text[_position]) || _text[_position] == '.'))
            {
                _position++;
            }

            if (start == _position)
            {
                throw new FormatException("Number expected at position " + start + " in \"" + _text + "\"");
            }

            return double.Parse(_text.Substring(start, _position - start), CultureInfo.InvariantCulture);
        }

        private bool Accept(char c)
        {
            SkipSpaces();
            if (_position < _text.Length && _text[_position] == c)
            {
                _position++;
                return true;
            }

            return false;
        }

        private void SkipSpaces()
        {
            while (_position < _text.Length && char.IsWhiteSpace(_text[_position]))
            {
                _position++;
            }
        }
    }
}
