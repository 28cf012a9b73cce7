/*
 * The two games; code checks for Bl2 and treats anything else as the Pre-Sequel.
 */
namespace BorderlandsMTLibrary.Games
{
    public enum GamesEnum
    {
        Bl2,
        BlTps
    }
}
