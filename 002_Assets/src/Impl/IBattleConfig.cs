/*
 * Battle settings, declaring only manaAdd, an int.
 */
namespace Model {

    public interface IBattleConfig {
        int manaAdd { get; }
    }

}
