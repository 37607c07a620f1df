using System;
using System.Linq;

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// Represents predefined filtering rule for Boolean values.
    /// </summary>
    public class RuleBoolNode : FilteringNode
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="RuleBoolNode"/> class.
        /// </summary>
        public RuleBoolNode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="RuleBoolNode"/> class.
        /// </summary>
        /// <param name="rule">The rule for filtering Boolean values.</param>
        public RuleBoolNode(BooleanFilterRules rule)
        {
            this.Rule = rule;
        }

        /// <summary>
        /// 	Gets or sets the rule for filtering Boolean values.
        /// </summary>
        [System.ComponentModel.DefaultValue(BooleanFilterRules.All)]
        [LocalizedDescription("LD_P_ConditionRule")]
        public BooleanFilterRules Rule
        {
            // The rule is stored in positional slot 0; the getter falls back to All when nothing
            // has been set.
            get { return (BooleanFilterRules)base.GetValue(0, BooleanFilterRules.All); }
            set { base.SetValue(0, value); }
        }

        /// <summary>
        /// 	Gets the filtering rule as SQL Where-Clause.
        /// </summary>
        /// <param name="columnKey">The key of the column that is being filtered.</param>
        /// <returns>
        /// 	The SQL Where-Clause corresponding to the rule.
        /// </returns>
        public override string GetFilterRuleString(string columnKey)
        {
            // The column key is encoded before any branch, so every clause this method returns
            // uses the encoded name.
            columnKey = SQLEncodeColumnName(columnKey);
            switch (this.Rule)
            {
                // All yields an empty clause, which means no condition is applied to the column.
                case BooleanFilterRules.All:
                    return "";
                case BooleanFilterRules.True:
                    return columnKey + "=true";
                case BooleanFilterRules.False:
                    return columnKey + "=false";
            }

            // Any rule value not listed above also produces an empty clause instead of throwing.
            return "";
        }

        /// <summary>
        /// 	Gets the property count.
        /// </summary>
        protected override int PropCount
        {
            get { return 1; }
        }

        /// <summary>
        /// 	Saves the current view state of the element.
        /// </summary>
        /// <returns>
        /// 	The object that represents the current view state.
        /// </returns>
        protected override object SaveViewState()
        {
            // The state list order is base state first and then Rule; LoadViewState reads the same
            // positions, so both must change together.
            return new System.Collections.ArrayList() { 
                base.SaveViewState(), 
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
            // A null entry leaves Rule at its current value rather than resetting it to All.
            if (states[1] != null)
                Rule = (BooleanFilterRules)states[1];
        }

    }
}
