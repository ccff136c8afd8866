/*
 * Shows, updates and hides gem results from a collection of colour demands.
 */
using System.Collections.Generic;
using Model;
namespace UI.Battle
{
    public interface IShowGemsResult
    {
        void Show();
        void UpdateBalls(ICollection<UnitColorDemand> colorDemands);
        void Hide();
    }
}
