/*
 * Produces successive Colors values, exposes its state as an int and can be cloned.
 */
namespace M3
{
    public interface INewColorGenerator
    {
        Colors GetNextColor();

        int GetCurrentState();

        INewColorGenerator Clone();
    }
}
