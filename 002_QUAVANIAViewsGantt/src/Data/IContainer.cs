namespace QUAVANIA.Views.Gantt.Data
{
}
