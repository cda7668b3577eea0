namespace SnakeGame
{
    public class Config
    {
        /// <summary>
        /// body steps a second at the difficulty
        /// </summary>
        public static int getSpeed()
        {
            return 50 / Game.fLoopArray[Game.difficulty];
        }

        public static int getSellSnakePrice(int length)
        {
            return length * 10;
        }
    }
}
