using System;
using System.Linq;
using System.Web;

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// Represents predefined filtering rule for string values.
    /// </summary>
    public class RuleTextNode : FilteringNode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RuleTextNode"/> class.
        /// </summary>
        public RuleTextNode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RuleTextNode"/> class.
        /// </summary>
        /// <param name="rule">The rule for filtering string values.</param>
        /// <param name="value">The value that is used to filter the data.</param>
        public RuleTextNode(TextFilterRules rule, string value)
        {
            this.Rule = rule;
            this.Value = value;
        }

        /// <summary>
        /// 	Gets or sets the rule for filtering string values.
        /// </summary>
        [LocalizedDescription("LD_P_ConditionRule")]
        [System.ComponentModel.DefaultValue(TextFilterRules.All)]
        public TextFilterRules Rule
        {
            get { return (TextFilterRules)base.GetValue(0, TextFilterRules.All); }
            set { base.SetValue(0, value); }
        }

        /// <summary>
        /// 	Gets or sets the string value that is used to filter the data.
        /// </summary>
        /// <value>The value that is used to filter the data.</value>
        [System.ComponentModel.DefaultValue("")]
        [LocalizedDescription("LD_P_ConditionValue")]
        public string Value
        {
            // A null or empty Value turns off every rule, because GetFilterRuleString checks for
            // emptiness first.
            get { return base.GetValue(1, string.Empty); }
            set { base.SetValue(1, value); }
        }

        /// <summary>
        /// 	Gets the filtering rule as SQL Where-Clause.
        /// </summary>
        /// <param name="columnKey">The key of the column that is being filtered.</param>
        /// <returns>
        /// The SQL Where-Clause corresponding to the rule.
        /// </returns>
        public override string GetFilterRuleString(string columnKey)
        {
            // When the applyEmptyFilters option is false then we can have this rule 
            // not have a value.
            if (string.IsNullOrEmpty(this.Value))
                return "";

            columnKey = SQLEncodeColumnName(columnKey);

            switch (this.Rule)
            {
                case TextFilterRules.All:
                    return "";
                case TextFilterRules.BeginsWith:
                    // The LIKE rules escape their input through SQLEncode, so wildcard characters
                    // in the value are matched literally.
                    return columnKey + " LIKE '" + SQLEncode(this.Value) + "%'";
                case TextFilterRules.Contains:
                    return columnKey + " LIKE '%" + SQLEncode(this.Value) + "%'";
                case TextFilterRules.DoesNotContain:
                    return columnKey + " NOT LIKE '%" + SQLEncode(this.Value) + "%'";
                case TextFilterRules.DoesNotEqual:
                    // Equals and DoesNotEqual only HTML-decode the value and double its single
                    // quotes, because outside LIKE the characters [, ], % and * have no special
                    // meaning.
                    return columnKey + "<>'" + HttpUtility.HtmlDecode(this.Value).Replace("'", "''") + "'";
                case TextFilterRules.EndsWith:
                    return columnKey + " LIKE '%" + SQLEncode(this.Value) + "'";
                case TextFilterRules.Equals:
                    return columnKey + "='" + HttpUtility.HtmlDecode(this.Value).Replace("'", "''") + "'";
            }
            return "";
        }

        private string SQLEncode(string text)
        {
            // HTML entities from the client are decoded before escaping, so for example &amp;#39;
            // becomes a quote and is then doubled below.
            text = System.Web.HttpUtility.HtmlDecode(text);
            // Brackets are escaped before % and * are wrapped in brackets. Reversing that order
            // would escape the brackets this method adds itself. For example, "a]%" becomes
            // "a[]][%]".
            if (text.Contains("[") || text.Contains("]"))
            {
                string newValue = string.Empty;
                for (int i = 0; i < text.Length; i++)
                {
                    if (text[i] == '[')
                    {
                        newValue = newValue + "[[]";
                    }
                    else if (text[i] == ']')
                    {
                        newValue = newValue + "[]]";
                    }
                    else
                    {
                        newValue = newValue + text[i];
                    }
                }
                text = newValue;
            }
            // Single quotes are doubled so that the value cannot close the quoted literal early.
            text = text.Replace("'", "''");
            text = text.Replace("%", "[%]");
            text = text.Replace("*", "[*]");
            return text;
        }


        /// <summary>
        /// 	Gets the property count.
        /// </summary>
        protected override int PropCount
        {
            get { return 2; }
        }

        /// <summary>
        /// 	Saves the current view state of the element.
        /// </summary>
        /// <returns>
        /// 	The object that represents the current view state.
        /// </returns>
        protected override object SaveViewState()
        {
            // The state list order is base state, Value, then Rule, matching the indexes read in
            // LoadViewState.
            return new System.Collections.ArrayList() { 
                base.SaveViewState(), 
                Value,
                Rule 
            };
        }

        /// <summary>
        /// 	Loads the element’s previously saved view state.
        /// </summary>
        /// <param name="state">
        /// 	An object that represents the element’s view state that was previously saved.
        /// </param>
        protected override void LoadViewState(object state)
        {
            System.Collections.ArrayList states = (System.Collections.ArrayList)state;
            base.LoadViewState(states[0]);
            if (states[1] != null)
                Value = (string)states[1];
            if (states[2] != null)
                Rule = (TextFilterRules)states[2];
        }

    }
}
