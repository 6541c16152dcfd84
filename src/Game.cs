/// <summary>
/// Holds saved game values (rows, current and high score, ball and coin counts) plus a nested
/// record of per-row obstacle arrays and y position.
/// </summary>
public class Game {
    public int numberOfRows;
    public int savedCurrentScore;
    public int savedHighScore;
    public int savedNumberOfBalls;
    public int savedNumberOfCoins;

    public class Test {
        public int currentYPositionNumber;
        public int[] IsObstacleActive;
        public int[] ObstaclesObject;
        public int[] ObstaclesTypeOfObject;
        public int[] ValueOfObstacle;
    }
}
