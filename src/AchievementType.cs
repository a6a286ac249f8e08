/// <summary>
/// Achievement condition ids reported by a run: slots of the saved progress list. Distance, BoxGet
/// and ScoreTotal keep the best value (AchievementManager keeps 5, 7 and 8 as a maximum), the others
/// add up; 2, 3, 4 and 11 are login days, pets, roles and bosses.
/// </summary>
public class AchievementType
{
    public const int DistanceTotal = 1;
    public const int Distance = 5;
    public const int ItemUse = 6;
    public const int BoxGet = 7;
    public const int ScoreTotal = 8;
    public const int Day = 9;
    public const int Gold = 10;
}
