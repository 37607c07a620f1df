// The general script the task grid includes (TaskGridControl: ~/scripts/Utils.js); the grid's own
// client is its embedded taskgrid.js.
