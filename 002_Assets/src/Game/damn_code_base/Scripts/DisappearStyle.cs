/*
 * Ways an element can disappear, with Normal as the zero value.
 */
namespace M3.Components
{
    public enum DisappearStyle
    {
        Normal,
        TrainingArena,
        Tutorial
    }
}
