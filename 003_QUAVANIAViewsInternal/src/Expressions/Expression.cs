/*
 * Parses expression text into a tree of evaluation nodes by recursive descent and evaluates that
 * tree against a caller's context. The Value setter drops any parsed tree, and each Eval method
 * parses on first use, so the text is parsed once per assignment. _pos is the only parsing state,
 * and Parse resets it. Precedence comes from OperatorNode priorities: ParseCondition sits above
 * ParseBinary, which calls itself with a lower ceiling for tighter operators and reaches
 * ParseUnary and ParseOperand for single terms.
 */
namespace QUAVANIA.Views.Internal.Expressions
{
    using System;
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// A text expression such as "Normal &amp;&amp; (EndTime&lt;=#1/31/2024#)" or
    /// "$activity + ' : ' + Name", parsed into evaluation nodes and evaluated against a context.
    /// Operands: numbers, 'strings' (with \n, \t, \' and \\ escapes), #dates# (invariant
    /// culture), true/false, variables (property names, $globals); {operand:format} formats a
    /// value. Operators: ! - (unary), ^, * / %, + -, &lt; &lt;= &gt; &gt;=, == !=, &amp;&amp;,
    /// ||, and cond ? a : b. Parsing errors throw FormatException.
    /// </summary>
    internal class Expression
    {
        /// <summary>
        /// _root stays null for text that is empty or only blanks; _parsed tells that case apart
        /// from text not yet parsed.
        /// </summary>
        private string _value = "";
        private IEvaluationNode _root;
        private bool _parsed;
        private int _pos;

        public Expression()
        {
        }

        public Expression(string value)
        {
            Value = value;
        }

        /// <summary>
        /// The text of the expression; setting it requires a new Parse.
        /// </summary>
        public string Value
        {
            get { return _value; }
            set
            {
                _value = (value != null) ? value : "";
                _root = null;
                _parsed = false;
            }
        }

        /// <summary>
        /// _root is assigned only after the whole text is consumed, and _parsed is set only when
        /// nothing throws. A failed parse therefore leaves the expression unparsed, and the next
        /// Eval parses and throws again.
        /// </summary>
        public void Parse()
        {
            _pos = 0;
            _root = null;
            SkipBlanks();
            if (_pos < _value.Length)
            {
                IEvaluationNode root = ParseCondition();
                SkipBlanks();
                if (_pos < _value.Length)
                {
                    // Text left after a complete expression, as in 'a b', is an error rather than
                    // being ignored.
                    throw Error("unexpected '" + _value[_pos] + "'");
                }
                _root = root;
            }
            _parsed = true;
        }

        /// <summary>
        /// The value of the expression; null for an empty expression.
        /// </summary>
        public object Eval(IEvaluationContext context)
        {
            if (!_parsed)
            {
                Parse();
            }
            if (_root == null)
            {
                return null;
            }
            IEvaluationNode resultNode;
            // resultNode is discarded here; EvalString passes it on to the context's ConvertTo.
            return _root.Eval(context, out resultNode);
        }

        /// <summary>
        /// The value as a boolean; an empty expression is true.
        /// </summary>
        public bool EvalBoolean(IEvaluationContext context)
        {
            if (!_parsed)
            {
                Parse();
            }
            if (_root == null)
            {
                return true;
            }
            object value = Eval(context);
            // A null value counts as false. Numbers convert as nonzero, and strings must read true
            // or false, otherwise Convert itself throws FormatException.
            if (value == null)
            {
                return false;
            }
            try
            {
                return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            }
            catch (InvalidCastException)
            {
                // Values that have no boolean conversion, such as a DateTime, throw
                // InvalidCastException, which is reported as FormatException naming the text.
                throw new FormatException("The expression '" + _value + "' does not give a boolean");
            }
        }

        /// <summary>
        /// The value as text, converted by the context; an empty expression gives "".
        /// </summary>
        public string EvalString(IEvaluationContext context)
        {
            if (!_parsed)
            {
                Parse();
            }
            if (_root == null)
            {
                return "";
            }
            IEvaluationNode resultNode;
            object value = _root.Eval(context, out resultNode);
            if (value == null)
            {
                return "";
            }
            if (value is string)
            {
                return (string)value;
            }
            // Non-string values are converted by the context, which is also given the node that
            // produced the value.
            return (string)context.ConvertTo(value, typeof(string), resultNode);
        }

        public override string ToString()
        {
            return _value;
        }

        #region Parser

        private FormatException Error(string message)
        {
            // The position in the message is the zero-based index in the text where parsing
            // stopped.
            return new FormatException("Cannot parse expression '" + _value + "' at " + _pos + " : " + message);
        }

        private void SkipBlanks()
        {
            while (_pos < _value.Length && char.IsWhiteSpace(_value[_pos]))
            {
                _pos++;
            }
        }

        private bool Accept(string token)
        {
            SkipBlanks();
            // CompareOrdinal compares at most token.Length characters, so a shorter remainder near
            // the end does not match and nothing is consumed.
            if (string.CompareOrdinal(_value, _pos, token, 0, token.Length) == 0)
            {
                _pos += token.Length;
                return true;
            }
            return false;
        }

        private void Expect(string token)
        {
            if (!Accept(token))
            {
                throw Error("'" + token + "' expected");
            }
        }

        // cond ? a : b, the loosest form; it nests to the right.
        private IEvaluationNode ParseCondition()
        {
            // Binary operators with priority up to 14 are parsed before ? is looked for. Both
            // branches are full conditions, so 'a ? b : c ? d : e' parses as a ? b : (c ? d : e).
            IEvaluationNode condition = ParseBinary(14);
            if (Accept("?"))
            {
                ConditionNode node = new ConditionNode();
                node.SetCondition(condition);
                node.SetTrue(ParseCondition());
                Expect(":");
                node.SetFalse(ParseCondition());
                return node;
            }
            return condition;
        }

        /// <summary>
        /// The binary operator at the current position, longest spelling first, or null.
        /// </summary>
        private OperatorNode.OperatorFunction PeekOperator(out string name)
        {
            SkipBlanks();
            // Two-character spellings come first so that '<=' is not read as '<' followed by '='.
            string[] names = { "&&", "||", "==", "!=", "<=", ">=", "<", ">", "+", "-", "*", "/", "%", "^" };
            foreach (string n in names)
            {
                if (string.CompareOrdinal(_value, _pos, n, 0, n.Length) == 0)
                {
                    name = n;
                    return OperatorNode.Find(n);
                }
            }
            name = null;
            return null;
        }

        // Operators whose priority is at most maxPriority (a lower number binds tighter), left
        // to right.
        private IEvaluationNode ParseBinary(int maxPriority)
        {
            IEvaluationNode left = ParseUnary();
            while (true)
            {
                string name;
                OperatorNode.OperatorFunction function = PeekOperator(out name);
                // PeekOperator does not move _pos. The operator is consumed only once it is known
                // to belong at this level, so an outer call can take it instead.
                if (function == null || function.priority > maxPriority)
                {
                    return left;
                }
                _pos += name.Length;
                // The right side accepts only tighter operators, which groups equal priorities to
                // the left. Example: in 'a - b - c' the right side of the first '-' stops at the
                // second, so the tree is (a - b) - c.
                IEvaluationNode right = ParseBinary(function.priority - 1);
                OperatorNode node = new OperatorNode(function);
                node.SetLeft(left);
                node.SetRight(right);
                left = node;
            }
        }

        private IEvaluationNode ParseUnary()
        {
            SkipBlanks();
            // '!=' at an operand position is not a negation; it falls through to ParseOperand,
            // which rejects it.
            if (_pos < _value.Length && (_value[_pos] == '!' || _value[_pos] == '-')
                && !(_value[_pos] == '!' && _pos + 1 < _value.Length && _value[_pos + 1] == '='))
            {
                string name = _value[_pos].ToString();
                _pos++;
                OperatorNode node = new OperatorNode(OperatorNode.Find(name));
                node.SetUnaryLeft();
                // The operand is another unary term, so '--x' negates twice. A prefix also binds
                // tighter than any binary operator: '-a ^ b' is (-a) ^ b.
                node.SetRight(ParseUnary());
                return node;
            }
            return ParseOperand();
        }

        private IEvaluationNode ParseOperand()
        {
            SkipBlanks();
            if (_pos >= _value.Length)
            {
                throw Error("operand expected");
            }
            char c = _value[_pos];
            if (c == '(')
            {
                _pos++;
                IEvaluationNode inner = ParseCondition();
                Expect(")");
                return new Parenthesis(inner);
            }
            if (c == '{')
            {
                _pos++;
                IEvaluationNode inner = ParseCondition();
                string format = null;
                SkipBlanks();
                if (_pos < _value.Length && _value[_pos] == ':')
                {
                    // The format runs from after ':' to the first '}', so it cannot itself contain
                    // '}'. Example: '{StartTime:d}' gives the format 'd'.
                    int end = _value.IndexOf('}', _pos);
                    if (end == -1)
                    {
                        throw Error("'}' expected");
                    }
                    format = _value.Substring(_pos + 1, end - _pos - 1);
                    _pos = end;
                }
                Expect("}");
                return new StringFormatNode(inner, format);
            }
            if (c == '\'' || c == '"')
            {
                return new ConstantNode(ParseString(c));
            }
            if (c == '#')
            {
                // Text between the two '#' is trimmed and read with the invariant culture, so
                // '#1/31/2024#' is month first whatever the user's culture.
                int end = _value.IndexOf('#', _pos + 1);
                if (end == -1)
                {
                    throw Error("'#' expected");
                }
                string text = _value.Substring(_pos + 1, end - _pos - 1).Trim();
                DateTime date;
                if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                {
                    throw Error("'" + text + "' is not a date");
                }
                _pos = end + 1;
                return new ConstantNode(date);
            }
            if (char.IsDigit(c) || (c == '.' && _pos + 1 < _value.Length && char.IsDigit(_value[_pos + 1])))
            {
                int start = _pos;
                // The scan takes any run of digits and dots, so '1.2.3' reaches double.Parse,
                // which throws FormatException. A leading dot, as in '.5', is allowed.
                while (_pos < _value.Length && (char.IsDigit(_value[_pos]) || _value[_pos] == '.'))
                {
                    _pos++;
                }
                return new NumberNode(double.Parse(_value.Substring(start, _pos - start), CultureInfo.InvariantCulture));
            }
            if (char.IsLetter(c) || c == '_' || c == '$')
            {
                int start = _pos;
                _pos++;
                // Dots belong to the name, so 'Parent.Name' is one VariableNode. Only the exact
                // words true and false become constants.
                while (_pos < _value.Length && (char.IsLetterOrDigit(_value[_pos]) || _value[_pos] == '_' || _value[_pos] == '.'))
                {
                    _pos++;
                }
                string name = _value.Substring(start, _pos - start);
                if (name == "true" || name == "false")
                {
                    return new ConstantNode(name == "true");
                }
                return new VariableNode(name);
            }
            throw Error("unexpected '" + c + "'");
        }

        private string ParseString(char quote)
        {
            StringBuilder sb = new StringBuilder();
            _pos++;
            while (_pos < _value.Length)
            {
                char c = _value[_pos++];
                if (c == quote)
                {
                    return sb.ToString();
                }
                // Only n, t and r have special meanings; any other escaped character, such as a
                // quote or a backslash, is taken literally. A backslash as the last character is
                // kept, and the missing end is then reported.
                if (c == '\\' && _pos < _value.Length)
                {
                    char e = _value[_pos++];
                    switch (e)
                    {
                        case 'n': sb.Append('\n'); break;
                        case 't': sb.Append('\t'); break;
                        case 'r': sb.Append('\r'); break;
                        default: sb.Append(e); break;
                    }
                    continue;
                }
                sb.Append(c);
            }
            // Reached when the text ends before the closing quote.
            throw Error("end of string expected");
        }

        #endregion
    }
}
