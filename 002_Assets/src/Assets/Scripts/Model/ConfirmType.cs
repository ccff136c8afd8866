/*
 * The choices a confirmation can ask for: rows, columns or units that are mine, the enemy's or
 * any, plus None.
 */
namespace Model
{
    public enum ConfirmType
    {
        None,
        boardRowChooseMy,
        boardRowChooseEnemy,
        columnChooseMy,
        columnChooseEnemy,
        unitChooseMy,
        unitChooseAll,
        unitChooseEnemy,
        unitChooseEnemyOrHero,
        unitChooseMyAdd,
        unitAdd
    }
}
