// Currency rates of the sum-in-currency control (SumValControl includes it): sumValControl.js converts
// no sum by rate, so it holds none.
