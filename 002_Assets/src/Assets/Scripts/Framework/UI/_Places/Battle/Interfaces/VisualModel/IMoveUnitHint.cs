/*
 * Shows one of two hints while a unit is being moved.
 */
namespace UI.Battle.VisualModel
{
    public interface IMoveUnitHint
    {
        void ShowMainHint();
        void ShowChooseNewPlaceHint();
    }
}
