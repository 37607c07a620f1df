/*
 * Declares the handler signature for leveling progress events, taking a source and
 * LevelingProgressEventArgs.
 */
namespace QUAVANIA.Views.Gantt.Data
{
    public delegate void LevelingProgressEventHandler( object source, LevelingProgressEventArgs e );
}
