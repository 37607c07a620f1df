/*
 * Distinguishes two resource kinds: Work, which is 0 and the default, and Material, which is 1.
 */
namespace QUAVANIA.Views.Gantt.Data
{
    public enum ResourceType
    {
        Work,
        Material
    }
}
