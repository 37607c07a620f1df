using System.Linq;

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// Represents predefined filtering rule for numeric values.
    /// </summary>
    public class RuleNumberNode : FilteringNode
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="RuleNumberNode"/> class.
        /// </summary>
        public RuleNumberNode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="RuleNumberNode"/> class.
        /// </summary>
        /// <param name="rule">The rule for filtering numeric values.</param>
        /// <param name="value">The value that is used to filter the data.</param>
        public RuleNumberNode(NumericFilterRules rule, double value)
        {
            this.Rule = rule;
            this.Value = value;
        }

        /// <summary>
        /// 	Gets or sets the rule for filtering numeric values.
        /// </summary>
        [System.ComponentModel.DefaultValue(NumericFilterRules.All)]
        [LocalizedDescription("LD_P_ConditionRule")]
        public NumericFilterRules Rule
        {
            get { return (NumericFilterRules)base.GetValue(0, NumericFilterRules.All); }
            set { base.SetValue(0, value); }
        }

        /// <summary>
        /// Gets the numeric value that is used to filter the data.
        /// </summary>
        /// <value>The value that is used to filter the data.</value>
        [LocalizedDescription("LD_P_ConditionValue")]
        [System.ComponentModel.DefaultValue(double.NaN)]
        public double Value
        {
            // NaN marks "no value entered", so the default must remain NaN for the empty check in
            // GetFilterRuleString to work.
            get { return base.GetValue(1, double.NaN); }
            set { base.SetValue(1, value); }
        }

        /// <summary>
        ///	Gets the filtering rule as SQL Where-Clause.
        /// </summary>
        /// <param name="columnKey">The key of the column that is being filtered.</param>
        /// <returns>
        /// The SQL Where-Clause corresponding to the rule.
        /// </returns>
        public override string GetFilterRuleString(string columnKey)
        {
			// When the applyEmptyFilters option is false then we can have this rule 
			// not have a value.
			if (double.IsNaN(this.Value) )
				return "";

            string op = "";
            switch (this.Rule)
            {
                case NumericFilterRules.All:
                    return "";
                case NumericFilterRules.DoesNotEqual:
                    op = "<>";
                    break;
                case NumericFilterRules.Equals:
                    op = "=";
                    break;
                case NumericFilterRules.GreaterThan:
                    op = ">";
                    break;
                case NumericFilterRules.GreaterThanOrEqualTo:
                    op = ">=";
                    break;
                case NumericFilterRules.LessThan:
                    op = "<";
                    break;
                case NumericFilterRules.LessThanOrEqualTo:
                    op = "<=";
                    break;
            }
            columnKey = SQLEncodeColumnName(columnKey);
            // The number is formatted with the invariant culture, so the decimal separator is
            // always a period.
            return columnKey + op + this.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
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
            // The state list order is base state, Value, then Rule, and it must match the indexes
            // read in LoadViewState.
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
                Value = (double)states[1];
            if (states[2] != null)
                Rule = (NumericFilterRules)states[2];
        }

    }
}
